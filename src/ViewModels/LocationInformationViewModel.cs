/*
 * Builds the state for one location's detail page from a Locations record: it copies its fields,
 * derives the ShouldDisplay flags and creates commands for closing, dialing, map directions,
 * opening the nearest showroom, sharing and playing a video. The constructor calls BindDetails,
 * which runs HTMLToText on the title and may put a video thumbnail item at the front of the image
 * list. findIndicatorPosition then maps the carousel's current item onto a strip of at most five
 * indicator slots. It runs once at bind time and again each time CarouselPositionChangedCommand
 * fires. Exceptions are caught and passed to ExceptionHandling.writeExceptionData rather than
 * rethrown, so a bind that fails midway leaves only the properties set before the failure.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.Models;
using DorraLio.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DorraLio.ViewModels
{
    public class LocationInformationViewModel : LocationInformationModel
    {
        /// <summary>
        /// BindDetails catches its own exceptions, so this catch only logs anything thrown outside
        /// its try block; navigation and locationMaster live on only inside the command closures
        /// that BindDetails creates.
        /// </summary>
        public LocationInformationViewModel(Locations locations, INavigation navigation, List<Locations> locationMaster)
        {
            try
            {
                BindDetails(locations, navigation, locationMaster);
            }
            catch (Exception ex) { ExceptionHandling.writeExceptionData(ex.ToString()); }
        }
        /// <summary>
        /// Reduces an HTML fragment to plain text in a fixed order: collapse whitespace, drop head
        /// and script blocks, decode a short list of entities, add newlines before br and p tags,
        /// then strip every remaining tag. Example: "A&amp;amp;B&lt;br&gt;C" becomes
        /// "A&amp;B&lt;br&gt;C", then "A&amp;B\n&lt;br&gt;C", then "A&amp;B" newline "C". A null
        /// argument throws at the first Replace, and BindDetails's catch logs it.
        /// </summary>
        public string  HTMLToText(string HTMLCode)
        {
            // Source newlines and tabs become spaces first, so the only line breaks in the result
            // are the ones added before br and p tags below.
            HTMLCode = HTMLCode.Replace("\n", " ");
            HTMLCode = HTMLCode.Replace("\t", " ");
            // Remove multiple white spaces from HTML
            HTMLCode = Regex.Replace(HTMLCode, @"\s+", " ");
            // Remove HEAD tag
            HTMLCode = Regex.Replace(HTMLCode, "<head.*?</head>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Remove any JavaScript
            HTMLCode = Regex.Replace(HTMLCode, "<script.*?</script>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);


            System.Text.StringBuilder sbHTML = new System.Text.StringBuilder(HTMLCode);
            // There are various characters which need to be dealt with in HTML.
            string[] forbidden = { @"&nbsp;", @"&amp;", @"&quot;", @"&lt;", @"&gt;", @"&reg;", @"&copy;", @"&bull;", @"&trade;", @"&#39;", @"&#038;", @"&#8211;" };
            // permitted[i] replaces forbidden[i], so the two arrays must keep the same length and
            // order; entities not listed here are left as written.
            string[] permitted = { " ", "&", "\"", "<", ">", "®", "©", "•", "™", "'", "&", "–" };

            for (int i = 0; i < forbidden.Length; i++)
                sbHTML.Replace(forbidden[i], permitted[i]);

            // Convert <br>s to new lines.
            sbHTML.Replace("<br>", "\n<br>");
            // This matches br tags followed by a space, such as "<br />"; "<br/>" matches neither
            // this nor the bare "<br>" pattern and gets no newline.
            sbHTML.Replace("<br ", "\n<br ");
            // Only p tags with attributes match; a bare "<p>" is stripped without a newline.
            sbHTML.Replace("<p ", "\n<p ");

            // Strip all tags. Will mangle broken code but work with good code.
            return Regex.Replace(sbHTML.ToString(), @"<[^>]*>", "");
        }
        /// <summary>
        /// Order matters here: videoId must be set before the image list check, each hours block's
        /// flag before that block is normalised, and all five hours and holiday flags before
        /// ShouldDisplayOperationalHrs. The navigation and locationMaster arguments are captured by
        /// the command closures.
        /// </summary>
        public void BindDetails(Locations locations, INavigation navigation, List<Locations> locationMaster)
        {
            try
            {
                Video_Tapped_Cmd = new Command(Video_Tapped_Cmd_Pressed);
                locationId = locations.locationId;
                locationType = locations.locationType;
                MarkerPosition = new Xamarin.Forms.Maps.Position(locations.latitude, locations.longitude);
                title = HTMLToText(locations.title);
                streetAddress = locations.streetAddress;
                // Blank or whitespace-only phone and fax values become empty strings, so bindings
                // get "" rather than null.
                primaryPhone = string.IsNullOrWhiteSpace(locations.primaryPhone) ? string.Empty : locations.primaryPhone;
                state = locations.state;
                zipcode = locations.zipcode;
                city = locations.city;
                // Parts are joined with single spaces and only the ends are trimmed, so a missing
                // middle part leaves a double space: street "1 Main", city null, state "TX", zip
                // "75001" gives "1 Main  TX 75001".
                LocationFullAddress = (locations.streetAddress + " " + locations.city + " " + locations.state + " " + locations.zipcode).Trim();
                fax = string.IsNullOrWhiteSpace(locations.fax) ? string.Empty : locations.fax;
                showVideo = locations.showVideo;

                // Video fields are copied only when showVideo is set and an id is present;
                // otherwise videoId and the thumbnail are not assigned here.
                if (showVideo && !string.IsNullOrWhiteSpace(locations.videoId))
                {
                    videoId = locations.videoId;
                    videoImageThumbnail = locations.videoImageThumbnail;
                }

                images = locations.images;
                // The isVideo check on the first item stops a second video item being inserted
                // when the list already starts with one.
                if (!string.IsNullOrWhiteSpace(videoId) && images != null && videoImageThumbnail != null && (images.mediaItems.Count == 0 || !images.mediaItems[0].isVideo))
                {
                    // The thumbnail path is stored as given in mediaUrl and prefixed with
                    // App.site_url for imageUrl.
                    images.mediaItems.Insert(0, new GalleryPhoto { mediaTitle = videoImageThumbnail.title, mediaUrl = videoImageThumbnail.src, imageUrl = App.site_url + videoImageThumbnail.src, isVideo = true });
                }
                // Requires both the images object and its mediaItems list to exist and hold at
                // least one item.
                ShouldDisplayImages = locations.images != null && (locations.images.mediaItems != null && locations.images.mediaItems.Count > 0);

                forceDisplayHolidayHours = locations.forceDisplayHolidayHours;
                serializableHolidayHours = locations.serializableHolidayHours;
                holidayMessage = string.IsNullOrWhiteSpace(locations.holidayMessage) ? string.Empty : locations.holidayMessage;
                // Holiday hours appear only when the record forces them and at least one of
                // montofri, sat, saturday or sun has text; a forced holiday message is flagged
                // separately on the next line.
                ShouldDisplayHolidayHours = locations.forceDisplayHolidayHours && serializableHolidayHours != null && (!string.IsNullOrWhiteSpace(serializableHolidayHours.montofri) || !string.IsNullOrWhiteSpace(serializableHolidayHours.sat) || !string.IsNullOrWhiteSpace(serializableHolidayHours.saturday) || !string.IsNullOrWhiteSpace(serializableHolidayHours.sun));
                ShouldDisplayHolidayMessage = locations.forceDisplayHolidayHours && !string.IsNullOrWhiteSpace(locations.holidayMessage);
                if (ShouldDisplayHolidayHours)
                {
                    serializableHolidayHours.montofri = string.IsNullOrWhiteSpace(serializableHolidayHours.montofri) ? string.Empty : serializableHolidayHours.montofri;
                    // sat falls back to saturday when blank, so either field can supply Saturday
                    // hours: sat " " with saturday "9-1" gives sat "9-1". saturday is normalised
                    // only after this, so sat reads its original value.
                    serializableHolidayHours.sat = string.IsNullOrWhiteSpace(serializableHolidayHours.sat) ? (string.IsNullOrWhiteSpace(serializableHolidayHours.saturday) ? string.Empty : serializableHolidayHours.saturday) : serializableHolidayHours.sat;
                    serializableHolidayHours.saturday = string.IsNullOrWhiteSpace(serializableHolidayHours.saturday) ? string.Empty : serializableHolidayHours.saturday;
                    serializableHolidayHours.sun = string.IsNullOrWhiteSpace(serializableHolidayHours.sun) ? string.Empty : serializableHolidayHours.sun;
                }
                serializableShowroomHours = locations.serializableShowroomHours;
                // Same four-field test as holiday hours but without a force flag, so showroom
                // hours show whenever any day field has text.
                ShouldDisplayShowroomHours = locations.serializableShowroomHours != null && (!string.IsNullOrWhiteSpace(serializableShowroomHours.montofri) || !string.IsNullOrWhiteSpace(serializableShowroomHours.sat) || !string.IsNullOrWhiteSpace(serializableShowroomHours.saturday) || !string.IsNullOrWhiteSpace(serializableShowroomHours.sun));
                if (ShouldDisplayShowroomHours)
                {
                    serializableShowroomHours.montofri = string.IsNullOrWhiteSpace(serializableShowroomHours.montofri) ? string.Empty : serializableShowroomHours.montofri;
                    serializableShowroomHours.sat = string.IsNullOrWhiteSpace(serializableShowroomHours.sat) ? (string.IsNullOrWhiteSpace(serializableShowroomHours.saturday) ? string.Empty : serializableShowroomHours.saturday) : serializableShowroomHours.sat;
                    serializableShowroomHours.saturday = string.IsNullOrWhiteSpace(serializableShowroomHours.saturday) ? string.Empty : serializableShowroomHours.saturday;
                    serializableShowroomHours.sun = string.IsNullOrWhiteSpace(serializableShowroomHours.sun) ? string.Empty : serializableShowroomHours.sun;
                }
                serializableSlabWarehouseHours = locations.serializableSlabWarehouseHours;
                // Warehouse and tile order desk hours below follow the same test and the same
                // sat-from-saturday fallback as showroom hours.
                ShouldDisplayWarehouseHours = locations.serializableSlabWarehouseHours != null && (!string.IsNullOrWhiteSpace(serializableSlabWarehouseHours.montofri) || !string.IsNullOrWhiteSpace(serializableSlabWarehouseHours.sat) || !string.IsNullOrWhiteSpace(serializableSlabWarehouseHours.saturday) || !string.IsNullOrWhiteSpace(serializableSlabWarehouseHours.sun));
                if (ShouldDisplayWarehouseHours)
                {
                    serializableSlabWarehouseHours.montofri = string.IsNullOrWhiteSpace(serializableSlabWarehouseHours.montofri) ? string.Empty : serializableSlabWarehouseHours.montofri;
                    serializableSlabWarehouseHours.sat = string.IsNullOrWhiteSpace(serializableSlabWarehouseHours.sat) ? (string.IsNullOrWhiteSpace(serializableSlabWarehouseHours.saturday) ? string.Empty : serializableSlabWarehouseHours.saturday) : serializableSlabWarehouseHours.sat;
                    serializableSlabWarehouseHours.saturday = string.IsNullOrWhiteSpace(serializableSlabWarehouseHours.saturday) ? string.Empty : serializableSlabWarehouseHours.saturday;
                    serializableSlabWarehouseHours.sun = string.IsNullOrWhiteSpace(serializableSlabWarehouseHours.sun) ? string.Empty : serializableSlabWarehouseHours.sun;
                }
                serializableTileOrderDeskHours = locations.serializableTileOrderDeskHours;
                ShouldDisplayTileOrderdeskHours = locations.serializableTileOrderDeskHours != null && (!string.IsNullOrWhiteSpace(serializableTileOrderDeskHours.montofri) || !string.IsNullOrWhiteSpace(serializableTileOrderDeskHours.sat) || !string.IsNullOrWhiteSpace(serializableTileOrderDeskHours.saturday) || !string.IsNullOrWhiteSpace(serializableTileOrderDeskHours.sun));
                if (ShouldDisplayTileOrderdeskHours)
                {
                    serializableTileOrderDeskHours.montofri = string.IsNullOrWhiteSpace(serializableTileOrderDeskHours.montofri) ? string.Empty : serializableTileOrderDeskHours.montofri;
                    serializableTileOrderDeskHours.sat = string.IsNullOrWhiteSpace(serializableTileOrderDeskHours.sat) ? (string.IsNullOrWhiteSpace(serializableTileOrderDeskHours.saturday) ? string.Empty : serializableTileOrderDeskHours.saturday) : serializableTileOrderDeskHours.sat;
                    serializableTileOrderDeskHours.saturday = string.IsNullOrWhiteSpace(serializableTileOrderDeskHours.saturday) ? string.Empty : serializableTileOrderDeskHours.saturday;
                    serializableTileOrderDeskHours.sun = string.IsNullOrWhiteSpace(serializableTileOrderDeskHours.sun) ? string.Empty : serializableTileOrderDeskHours.sun;
                }
                // The operational hours section shows if any hours block or the holiday message is
                // shown.
                ShouldDisplayOperationalHrs = ShouldDisplayTileOrderdeskHours || ShouldDisplayWarehouseHours || ShouldDisplayShowroomHours || ShouldDisplayHolidayHours || ShouldDisplayHolidayMessage;
                nearestShowroom = locations.nearestShowroom;
                nearestShowroomText = locations.nearestShowroomText;
                ShouldDisplayNearestShowroom = locations.nearestShowroom != null;
                latitude = locations.latitude;
                longitude = locations.longitude;
                amenities = locations.amenities;
                ShouldDisplayAmenities = locations.amenities != null && locations.amenities.Count > 0;
                // Without amenities the property is set to an empty list, so bindings see an empty
                // collection rather than null.
                if (!ShouldDisplayAmenities)
                {
                    amenities = new List<CustomKeyPairValue>();
                }
                headline = locations.headline;
                description = locations.description;
                // Both headline and description must have text; either alone hides the section.
                ShouldDisplayLocationInfo = !string.IsNullOrWhiteSpace(locations.headline) && !string.IsNullOrWhiteSpace(locations.description);
                CloseScreenCommand = new Command(() =>
                {
                    try
                    {
                        navigation.PopAsync();
                    }
                    catch (Exception ex) { ExceptionHandling.writeExceptionData(ex.ToString()); }
                });
                DialPhoneCommand = new Command((parameter) =>
                {
                    try
                    {
                        // Convert.ToString turns a null command parameter into an empty string
                        // before it reaches the dialer.
                        PhoneDialer.Open(Convert.ToString(parameter));
                    }
                    catch (Exception ex) { ExceptionHandling.writeExceptionData(ex.ToString()); }
                });

                MapNavigationCommand = new Command(async () =>
                {
                    try
                    {
                        // Reads latitude, longitude and title when the command runs, not when it
                        // was created, and asks the map app for transit directions.
                        var location = new Location(this.latitude, this.longitude);
                        var options = new MapLaunchOptions { NavigationMode = NavigationMode.Transit, Name = this.title };
                        await Map.OpenAsync(location, options);
                    }
                    catch (Exception ex) { ExceptionHandling.writeExceptionData(ex.ToString()); }
                });
                NearestShowroomCommand = new Command(() =>
                {
                    try
                    {
                        if (this.nearestShowroom != null && !string.IsNullOrWhiteSpace(this.nearestShowroom.url))
                        {
                            // The nearest showroom is matched by url against locationMaster, so
                            // the pushed page gets the full Locations record; an unmatched url
                            // does nothing.
                            var selectedShowroom = locationMaster.FirstOrDefault((loc) => loc.url.Equals(this.nearestShowroom.url));
                            if (selectedShowroom != null)
                                navigation.PushAsync(new LocationInformationPage(selectedShowroom, locationMaster));

                        }
                    }
                    catch (Exception ex) { ExceptionHandling.writeExceptionData(ex.ToString()); }
                });
                ShareLocationCommand = new Command(async () =>
                {
                    try
                    {
                        // The text is the title, a fixed suffix, a newline and App.site_url joined
                        // to the location url with its leading and trailing slashes trimmed, so
                        // "/stores/a/" is appended as "stores/a". On iOS tablets a zero-size
                        // rectangle at the bottom centre of the screen is passed as the share
                        // sheet's anchor; elsewhere Rectangle.Empty is passed.
                        await Share.RequestAsync(new ShareTextRequest
                        {
                            Text = this.title + " | Northwind Surfaces" + Environment.NewLine + App.site_url + locations.url.Trim('/'),
                            Title = this.title + " | Northwind Surfaces",
                            PresentationSourceBounds = DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet
                            ? new System.Drawing.Rectangle(Convert.ToInt32(App.screen_width / 2), Convert.ToInt32(App.screen_height), 0, 0)
                            : System.Drawing.Rectangle.Empty
                        });

                    }
                    catch (Exception ex) { ExceptionHandling.writeExceptionData(ex.ToString()); }
                });
                // Sets the indicator for whatever item CarouselImagePosition points at when
                // binding finishes.
                if (images?.mediaItems.Any() == true)
                { findIndicatorPosition(images.mediaItems[CarouselImagePosition]); }
                CarouselPositionChangedCommand = new Command(() =>
                {
                    // Previous and current positions are recorded before findIndicatorPosition
                    // runs, because it compares them to tell the scroll direction.
                    PreviousPosition = CurrentPosition;
                    CurrentPosition = CarouselImagePosition;
                    findIndicatorPosition(images.mediaItems[CarouselImagePosition]);
                });
            }
            catch (Exception ex) { ExceptionHandling.writeExceptionData(ex.ToString()); }
        }
        /// <summary>
        /// Opens the video's watch page, built from videoId, with the system launcher; the tapped
        /// item passed in obj is not used.
        /// </summary>
        private async void Video_Tapped_Cmd_Pressed(object obj)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(this.videoId))
                {
                    await Launcher.OpenAsync(new Uri("https://www.youtube.com/watch?v=" + videoId));
                }
            }
            catch (Exception ex) { ExceptionHandling.writeExceptionData(ex.ToString()); }
        }
        /// <summary>
        /// Maps a carousel item to one of at most five indicator slots and picks the matching grid
        /// layout. With five or fewer items the slot is the item's index. With more, the first two
        /// items take slots 0 and 1, the last two take slots 4 and 3, and every other item takes
        /// the middle slot 2. Example: with eight items, index 6 (second to last) gives slot 3 and
        /// index 4 gives slot 2.
        /// </summary>
        private void findIndicatorPosition(GalleryPhoto galleryPhoto)
        {
            // IndexOf returns -1 for an item not in the list, which becomes the slot in the
            // short-list case.
            int indicatorposition = images.mediaItems.Count <= 5 ? images.mediaItems.IndexOf(galleryPhoto) : 2;
            if (images.mediaItems.IndexOf(galleryPhoto) == images.mediaItems.Count - 1 && images.mediaItems.Count > 5)
            {
                indicatorposition = 4;
                IndicatorGRID = IndicatorGrids.GetGrid35777();
            }
            else if (images.mediaItems.IndexOf(galleryPhoto) == images.mediaItems.Count - 2 && images.mediaItems.Count > 5)
            {
                indicatorposition = 3;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
            }
            else if (images.mediaItems.IndexOf(galleryPhoto) == 1 && images.mediaItems.Count > 5)
            {
                indicatorposition = 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
            }
            else if (images.mediaItems.IndexOf(galleryPhoto) == 0 && images.mediaItems.Count > 5)
            {
                indicatorposition = 0;
                IndicatorGRID = IndicatorGrids.GetGrid77753();
            }
            else if (images.mediaItems.Count > 5)
            {
                indicatorposition = 2;
                IndicatorGRID = IndicatorGrids.GetGrid35753();
            }
            else
            {
                IndicatorGRID = IndicatorGrids.GetGrid77777(images.mediaItems?.Count ?? 0, indicatorposition);
            }

            // When the computed slot equals the current one although the carousel moved, as when
            // scrolling through the middle of a long list, the indicator steps one slot toward the
            // scroll direction. A separate task then moves it back after 250 ms, so the strip
            // shows a brief step.
            if (IndicatorPosition == indicatorposition && PreviousPosition > CurrentPosition)
            {
                IndicatorPosition -= 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
                Task t = new Task(() =>
                {
                    Thread.Sleep(250);
                    IndicatorPosition += 1;
                    IndicatorGRID = IndicatorGrids.GetGrid35753();
                });
                t.Start();
            }
            else if (IndicatorPosition == indicatorposition && PreviousPosition < CurrentPosition)
            {
                IndicatorPosition += 1;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
                Task t = new Task(() =>
                {
                    Thread.Sleep(250);
                    IndicatorPosition -= 1;
                    IndicatorGRID = IndicatorGrids.GetGrid35753();
                });
                t.Start();
            }
            else
            {
                // In every other case the indicator goes straight to the computed slot; with no
                // change in slot or position this reassigns the same value.
                IndicatorPosition = indicatorposition;
            }
        }
    }
}
