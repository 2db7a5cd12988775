/*
 * Models one location page, filled from JSON by Newtonsoft.Json. It holds the address,
 * coordinates, contact numbers, descriptive text, amenity and feature lists, opening hours, a
 * video thumbnail and an image collection. Opening hours are declared twice: as plain string lists
 * and as WarehouseHours objects keyed by day labels. NearestShowroom has the same link shape as
 * the banner call-to-action type. Locations derives from BaseModel, but every member here is a
 * plain auto-property.
 */
using DorraLio.Common;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraLio.BO
{
    public class Locations:BaseModel
    {
        public string url { get; set; }
        public string key { get; set; }
        public string streetAddress { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zipcode { get; set; }
        public string primaryPhone { get; set; }
        public string fax { get; set; }
        /// <summary>
        /// These are non-nullable doubles, so a payload without coordinates leaves both at 0 rather
        /// than null.
        /// </summary>
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string title { get; set; }
        public string headline { get; set; }
        public string description { get; set; }
        public IList<CustomKeyPairValue> amenities { get; set; }
        public IList<CustomKeyPairValue> features { get; set; }
        public NearestShowroom nearestShowroom { get; set; }
        public string nearestShowroomText { get; set; }
        public string holidayMessage { get; set; }
        public bool forceDisplayHolidayHours { get; set; }
        public IList<string> showroomHours { get; set; }
        public IList<string> slabWarehouseHours { get; set; }
        public IList<string> tileOrderDeskHours { get; set; }
        public IList<string> holidayHours { get; set; }
        public bool showVideo { get; set; }
        public VideoImageThumbnail videoImageThumbnail { get; set; }
        public string videoId { get; set; }
        public bool requestAppointmentShowSection { get; set; }
        public string requestAppointmentLink { get; set; }
        public string requestAppointmentLinkText { get; set; }

        // added for serialisation
        public WarehouseHours serializableShowroomHours { get; set; }
        public WarehouseHours serializableSlabWarehouseHours { get; set; }
        public WarehouseHours serializableTileOrderDeskHours { get; set; }
        public WarehouseHours serializableHolidayHours { get; set; }


        public MediaCollection images { get; set; }

        public string locationType { get; set; }
        public string locationId { get; set; }

    }

    public class MediaCollection
    {
        /// <summary>
        /// This wrapper matches a JSON object whose mediaItems array holds the gallery photos.
        /// </summary>
        public IList<GalleryPhoto> mediaItems { get; set; }
    }


    public class NearestShowroom
    {
        public string anchor { get; set; }

        /// <summary>
        /// class is a C# keyword, so this attribute binds the JSON key class onto classes, as it
        /// does on the thumbnail type below.
        /// </summary>
        [JsonProperty(PropertyName = "class")]
        public string classes { get; set; }
        public string text { get; set; }
        public string query { get; set; }
        public string title { get; set; }
        public string url { get; set; }
        public string target { get; set; }
        public string targetId { get; set; }
        public int type { get; set; }
        public string style { get; set; }
    }

    public class VideoImageThumbnail
    {
        public string alt { get; set; }

        [JsonProperty(PropertyName = "class")]
        public string classes { get; set; }
        public string src { get; set; }
        public string mediaId { get; set; }
        public string title { get; set; }
        public Language language { get; set; }
        public bool mediaExists { get; set; }
    }

    public class WarehouseHours
    {
        /// <summary>
        /// Each JSON key includes its trailing colon, so the payload must use exactly mon-fri:,
        /// sat:, saturday: or sun:. Because sat and saturday are separate properties, whichever key
        /// is present fills only its own property.
        /// </summary>
        [JsonProperty(PropertyName = "mon-fri:")]
        public string montofri { get; set; }

        [JsonProperty(PropertyName = "sat:")]
        public string sat { get; set; }

        [JsonProperty(PropertyName = "saturday:")]
        public string saturday { get; set; }

        [JsonProperty("sun:")]
        public string sun { get; set; }
    }
}
