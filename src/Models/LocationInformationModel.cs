/*
 * Carries everything the showroom detail screen binds to: identity and address, map position,
 * photos and an optional video, showroom, slab warehouse, tile order desk and holiday hours,
 * amenities, the nearest showroom, and the commands behind its actions. The model has no logic of
 * its own, and each property stores its value through BaseModel's SetProperty. No ShouldDisplay
 * flag is derived from the data, so whoever fills the model must set both the data and the
 * matching flag. Only amenities starts non-null, as an empty list; every other reference begins
 * null and the structs begin at their defaults.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DorraLio.BO;
using DorraLio.Common;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DorraLio.Models
{
    /// <summary>
    /// A showroom's page: photos and video, address, phone, hours, amenities, nearest showroom and the actions on it.
    /// </summary>
    public class LocationInformationModel : BaseModel
    {
        // the showroom
        private string _locationId, _locationType, _title, _headline, _description;
        /// <summary>
        /// LocationFullAddress is a separate field, not built from street, city, state and zip, so
        /// changing one of the parts leaves it as it was.
        /// </summary>
        private string _streetAddress, _city, _state, _zipcode, _LocationFullAddress;
        private string _primaryPhone, _fax;
        /// <summary>
        /// MarkerPosition and latitude/longitude are kept apart with no syncing: setting latitude
        /// does not move the marker, and a Position left unset is the struct default of latitude 0,
        /// longitude 0.
        /// </summary>
        private Position _MarkerPosition;
        private double _latitude, _longitude;
        /// <summary>
        /// A plain bool, false until set, and not computed from whether the fields above hold data.
        /// </summary>
        private bool _ShouldDisplayLocationInfo;

        // photos and video
        private MediaCollection _images;
        /// <summary>
        /// Like the other ShouldDisplay flags, this is false by default and independent of images,
        /// so the model allows images to be null while the flag is true, or the reverse.
        /// </summary>
        private bool _ShouldDisplayImages;
        /// <summary>
        /// showVideo and videoId are stored independently; the model does not check that an id
        /// exists when showVideo is true.
        /// </summary>
        private bool _showVideo;
        private string _videoId;
        private VideoImageThumbnail _videoImageThumbnail;

        // photo carousel and its indicator
        private Grid _IndicatorGRID;
        /// <summary>
        /// The carousel indicator state matches the other gallery models: a Grid view instance held
        /// in the model and int counters stored with no bound against the number of images.
        /// </summary>
        private int _indicatorPosition;
        private int _PreviousPosition;
        private int _CurrentPosition;
        private int _carouselImagePosition;

        // hours
        private WarehouseHours _serializableShowroomHours, _serializableSlabWarehouseHours, _serializableTileOrderDeskHours, _serializableHolidayHours;
        /// <summary>
        /// Only stored here; the model itself does not combine it with ShouldDisplayHolidayHours.
        /// </summary>
        private bool _forceDisplayHolidayHours;
        private string _holidayMessage;
        private bool _ShouldDisplayShowroomHours, _ShouldDisplayWarehouseHours, _ShouldDisplayTileOrderdeskHours;
        /// <summary>
        /// ShouldDisplayOperationalHrs is a flag of its own, not an OR of the three hour flags
        /// above it.
        /// </summary>
        private bool _ShouldDisplayHolidayHours, _ShouldDisplayHolidayMessage, _ShouldDisplayOperationalHrs;

        // amenities and the nearest showroom
        private IList<CustomKeyPairValue> _amenities = new List<CustomKeyPairValue>();
        private bool _ShouldDisplayAmenities;
        private NearestShowroom _nearestShowroom;
        private string _nearestShowroomText;
        private bool _ShouldDisplayNearestShowroom;

        // actions
        private ICommand _Video_Tapped_Cmd, _CloseScreenCommand, _DialPhoneCommand, _MapNavigationCommand;
        /// <summary>
        /// The commands are null until assigned; the model holds them but runs none of them.
        /// </summary>
        private ICommand _NearestShowroomCommand, _ShareLocationCommand, _CarouselPositionChangedCommand;

        public string locationId { get => _locationId; set => SetProperty(ref _locationId, value); }
        public string locationType { get => _locationType; set => SetProperty(ref _locationType, value); }
        public string title { get => _title; set => SetProperty(ref _title, value); }
        public string headline { get => _headline; set => SetProperty(ref _headline, value); }
        public string description { get => _description; set => SetProperty(ref _description, value); }
        public string streetAddress { get => _streetAddress; set => SetProperty(ref _streetAddress, value); }
        public string city { get => _city; set => SetProperty(ref _city, value); }
        public string state { get => _state; set => SetProperty(ref _state, value); }
        public string zipcode { get => _zipcode; set => SetProperty(ref _zipcode, value); }
        public string LocationFullAddress { get => _LocationFullAddress; set => SetProperty(ref _LocationFullAddress, value); }
        public string primaryPhone { get => _primaryPhone; set => SetProperty(ref _primaryPhone, value); }
        public string fax { get => _fax; set => SetProperty(ref _fax, value); }
        public Position MarkerPosition { get => _MarkerPosition; set => SetProperty(ref _MarkerPosition, value); }
        public double latitude { get => _latitude; set => SetProperty(ref _latitude, value); }
        public double longitude { get => _longitude; set => SetProperty(ref _longitude, value); }
        public bool ShouldDisplayLocationInfo { get => _ShouldDisplayLocationInfo; set => SetProperty(ref _ShouldDisplayLocationInfo, value); }

        public MediaCollection images { get => _images; set => SetProperty(ref _images, value); }
        public bool ShouldDisplayImages { get => _ShouldDisplayImages; set => SetProperty(ref _ShouldDisplayImages, value); }
        public bool showVideo { get => _showVideo; set => SetProperty(ref _showVideo, value); }
        public string videoId { get => _videoId; set => SetProperty(ref _videoId, value); }
        public VideoImageThumbnail videoImageThumbnail { get => _videoImageThumbnail; set => SetProperty(ref _videoImageThumbnail, value); }

        public Grid IndicatorGRID { get => _IndicatorGRID; set => SetProperty(ref _IndicatorGRID, value); }
        public int IndicatorPosition { get => _indicatorPosition; set => SetProperty(ref _indicatorPosition, value); }
        public int PreviousPosition { get => _PreviousPosition; set => SetProperty(ref _PreviousPosition, value); }
        public int CurrentPosition { get => _CurrentPosition; set => SetProperty(ref _CurrentPosition, value); }
        public int CarouselImagePosition { get => _carouselImagePosition; set => SetProperty(ref _carouselImagePosition, value); }

        /// <summary>
        /// Four separate WarehouseHours slots, one for each kind of hours. Each is null until set
        /// and is paired with its own ShouldDisplay flag, and holiday hours also pair with
        /// forceDisplayHolidayHours and the free-text holidayMessage.
        /// </summary>
        public WarehouseHours serializableShowroomHours { get => _serializableShowroomHours; set => SetProperty(ref _serializableShowroomHours, value); }
        public WarehouseHours serializableSlabWarehouseHours { get => _serializableSlabWarehouseHours; set => SetProperty(ref _serializableSlabWarehouseHours, value); }
        public WarehouseHours serializableTileOrderDeskHours { get => _serializableTileOrderDeskHours; set => SetProperty(ref _serializableTileOrderDeskHours, value); }
        public WarehouseHours serializableHolidayHours { get => _serializableHolidayHours; set => SetProperty(ref _serializableHolidayHours, value); }
        public bool forceDisplayHolidayHours { get => _forceDisplayHolidayHours; set => SetProperty(ref _forceDisplayHolidayHours, value); }
        public string holidayMessage { get => _holidayMessage; set => SetProperty(ref _holidayMessage, value); }
        public bool ShouldDisplayShowroomHours { get => _ShouldDisplayShowroomHours; set => SetProperty(ref _ShouldDisplayShowroomHours, value); }
        public bool ShouldDisplayWarehouseHours { get => _ShouldDisplayWarehouseHours; set => SetProperty(ref _ShouldDisplayWarehouseHours, value); }
        public bool ShouldDisplayTileOrderdeskHours { get => _ShouldDisplayTileOrderdeskHours; set => SetProperty(ref _ShouldDisplayTileOrderdeskHours, value); }
        public bool ShouldDisplayHolidayHours { get => _ShouldDisplayHolidayHours; set => SetProperty(ref _ShouldDisplayHolidayHours, value); }
        public bool ShouldDisplayHolidayMessage { get => _ShouldDisplayHolidayMessage; set => SetProperty(ref _ShouldDisplayHolidayMessage, value); }
        public bool ShouldDisplayOperationalHrs { get => _ShouldDisplayOperationalHrs; set => SetProperty(ref _ShouldDisplayOperationalHrs, value); }

        /// <summary>
        /// Starts as an empty list, so a binding finds no rows rather than null; the setter still
        /// accepts null or any IList.
        /// </summary>
        public IList<CustomKeyPairValue> amenities { get => _amenities; set => SetProperty(ref _amenities, value); }
        public bool ShouldDisplayAmenities { get => _ShouldDisplayAmenities; set => SetProperty(ref _ShouldDisplayAmenities, value); }
        /// <summary>
        /// Null until set; nearestShowroomText and ShouldDisplayNearestShowroom are stored
        /// independently of it.
        /// </summary>
        public NearestShowroom nearestShowroom { get => _nearestShowroom; set => SetProperty(ref _nearestShowroom, value); }
        public string nearestShowroomText { get => _nearestShowroomText; set => SetProperty(ref _nearestShowroomText, value); }
        public bool ShouldDisplayNearestShowroom { get => _ShouldDisplayNearestShowroom; set => SetProperty(ref _ShouldDisplayNearestShowroom, value); }

        public ICommand Video_Tapped_Cmd { get => _Video_Tapped_Cmd; set => SetProperty(ref _Video_Tapped_Cmd, value); }
        public ICommand CloseScreenCommand { get => _CloseScreenCommand; set => SetProperty(ref _CloseScreenCommand, value); }
        public ICommand DialPhoneCommand { get => _DialPhoneCommand; set => SetProperty(ref _DialPhoneCommand, value); }
        public ICommand MapNavigationCommand { get => _MapNavigationCommand; set => SetProperty(ref _MapNavigationCommand, value); }
        public ICommand NearestShowroomCommand { get => _NearestShowroomCommand; set => SetProperty(ref _NearestShowroomCommand, value); }
        public ICommand ShareLocationCommand { get => _ShareLocationCommand; set => SetProperty(ref _ShareLocationCommand, value); }
        public ICommand CarouselPositionChangedCommand { get => _CarouselPositionChangedCommand; set => SetProperty(ref _CarouselPositionChangedCommand, value); }
    }
}
