/*
 * Describes one showroom for the Locations tab, used alike as a map pin, a list row and the
 * selected pin's card. Its properties store through SetProperty. Only DistanceFromLocation does
 * more: whenever the distance actually changes, it also reports ShowDistanceFromLocation, because
 * that property is computed and has no setter of its own.
 */
using System.Windows.Input;
using DorraLio.Common;
using Xamarin.Forms.Maps;

namespace DorraLio.Models
{
    /// <summary>
    /// A showroom as the Locations tab shows it: a map pin, a list row and the selected pin's card.
    /// </summary>
    public class YardMarkerModel : BaseModel
    {
        private string _LocationID, _LocationType, _LocationTitle, _LocationImage;
        /// <summary>
        /// LocationFullAddress is its own field, not built from the address, city, state and zip
        /// beside it.
        /// </summary>
        private string _LocationAddress, _LocationCity, _LocationState, _LocationZip, _LocationFullAddress;
        private string _LocationContact;
        /// <summary>
        /// Position is a struct, so an unset pin sits at latitude 0, longitude 0.
        /// </summary>
        private Position _MarkerPosition;
        private double _DistanceFromLocation;
        private ICommand _ContactNoTapped, _LocationTapped;

        public string LocationID { get => _LocationID; set => SetProperty(ref _LocationID, value); }
        public string LocationType { get => _LocationType; set => SetProperty(ref _LocationType, value); }
        public string LocationTitle { get => _LocationTitle; set => SetProperty(ref _LocationTitle, value); }
        public string LocationImage { get => _LocationImage; set => SetProperty(ref _LocationImage, value); }
        public string LocationAddress { get => _LocationAddress; set => SetProperty(ref _LocationAddress, value); }
        public string LocationCity { get => _LocationCity; set => SetProperty(ref _LocationCity, value); }
        public string LocationState { get => _LocationState; set => SetProperty(ref _LocationState, value); }
        public string LocationZip { get => _LocationZip; set => SetProperty(ref _LocationZip, value); }
        public string LocationFullAddress { get => _LocationFullAddress; set => SetProperty(ref _LocationFullAddress, value); }
        public string LocationContact { get => _LocationContact; set => SetProperty(ref _LocationContact, value); }
        public Position MarkerPosition { get => _MarkerPosition; set => SetProperty(ref _MarkerPosition, value); }

        /// <summary>
        /// Miles from the current (or searched) location; 0 when that location is unknown.
        /// </summary>
        public double DistanceFromLocation
        {
            get => _DistanceFromLocation;
            set
            {
                // ShowDistanceFromLocation is announced only when SetProperty returns true.
                // Without this call, a view bound to it would keep its old visibility after the
                // distance goes from 0 to 2.4, or from 2.4 back to 0. A negative distance also
                // leaves it false.
                if (SetProperty(ref _DistanceFromLocation, value))
                    OnPropertyChanged(nameof(ShowDistanceFromLocation));
            }
        }

        /// <summary>
        /// The distance is shown only when it is known.
        /// </summary>
        public bool ShowDistanceFromLocation => DistanceFromLocation > 0;

        /// <summary>
        /// Each marker holds its own pair of tap commands, and both are null until assigned.
        /// </summary>
        public ICommand ContactNoTapped { get => _ContactNoTapped; set => SetProperty(ref _ContactNoTapped, value); }
        public ICommand LocationTapped { get => _LocationTapped; set => SetProperty(ref _LocationTapped, value); }
    }
}
