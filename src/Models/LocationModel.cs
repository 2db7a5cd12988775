/*
 * Backs the Locations tab: the state tabs, the showrooms shown as pins and list rows, the map
 * centre and searched place, the map/list toggle, the selected pin's card and the empty-search
 * message. Its properties only store values through SetProperty. The two collections start empty,
 * and SelectedMarkerLocation starts as a blank YardMarkerModel.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DorraLio.Common;
using Xamarin.Forms.Maps;

namespace DorraLio.Models
{
    /// <summary>
    /// The Locations tab: the state tabs, the showrooms on the map or in the list, the selected pin and the search.
    /// </summary>
    public class LocationModel : BaseModel
    {
        // state tabs and the showrooms listed / pinned
        private ObservableCollection<YardStatesModel> _YardStates = new ObservableCollection<YardStatesModel>();
        /// <summary>
        /// Replacing this collection through the setter swaps every showroom at once; adding to or
        /// removing from it relies on the collection's own change events.
        /// </summary>
        private ObservableCollection<YardMarkerModel> _YardLocations = new ObservableCollection<YardMarkerModel>();

        // map: its centre and the searched place
        private Position _MapCenter;
        private Position _SearchLocation;

        // map or list, the selected pin's card, the empty search message
        private bool _IsListView;
        private bool _DisplaySelectedLocation;
        /// <summary>
        /// This starts as an empty YardMarkerModel rather than null, so card bindings resolve to
        /// its null strings and zero distance instead of a missing object. DisplaySelectedLocation
        /// is a separate flag, false by default.
        /// </summary>
        private YardMarkerModel _SelectedMarkerLocation = new YardMarkerModel();
        private bool _IsEmptySearch;
        private string _EmptySearchText;
        private string _SearchText;

        private ICommand _ListToggleCommand;
        private ICommand _CurrentLocationCommand;

        public ObservableCollection<YardStatesModel> YardStates { get => _YardStates; set => SetProperty(ref _YardStates, value); }
        public ObservableCollection<YardMarkerModel> YardLocations { get => _YardLocations; set => SetProperty(ref _YardLocations, value); }

        /// <summary>
        /// MapCenter and SearchLocation are Position structs, so both read latitude 0, longitude 0
        /// until assigned.
        /// </summary>
        public Position MapCenter { get => _MapCenter; set => SetProperty(ref _MapCenter, value); }
        public Position SearchLocation { get => _SearchLocation; set => SetProperty(ref _SearchLocation, value); }

        public bool IsListView { get => _IsListView; set => SetProperty(ref _IsListView, value); }
        public bool DisplaySelectedLocation { get => _DisplaySelectedLocation; set => SetProperty(ref _DisplaySelectedLocation, value); }
        public YardMarkerModel SelectedMarkerLocation { get => _SelectedMarkerLocation; set => SetProperty(ref _SelectedMarkerLocation, value); }
        public bool IsEmptySearch { get => _IsEmptySearch; set => SetProperty(ref _IsEmptySearch, value); }
        public string EmptySearchText { get => _EmptySearchText; set => SetProperty(ref _EmptySearchText, value); }
        public string SearchText { get => _SearchText; set => SetProperty(ref _SearchText, value); }

        public ICommand ListToggleCommand { get => _ListToggleCommand; set => SetProperty(ref _ListToggleCommand, value); }
        public ICommand CurrentLocationCommand { get => _CurrentLocationCommand; set => SetProperty(ref _CurrentLocationCommand, value); }
    }
}
