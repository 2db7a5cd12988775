/*
 * Builds the store-location screen's state from a list of locations that it downloads once, and
 * offers three ways to narrow it: by state tab, by the device's position, or by typed text. The
 * constructor starts getLocationDetails, which fills the private locations list and the YardStates
 * tabs, shows every location through StateChanged("ALL"), and then may call LoadCurrentLocResults.
 * StateChanged, LoadCurrentLocResults and SearchYardLocations each rebuild YardLocations from that
 * list as new YardMarkerModel items and then set MapCenter, SearchLocation and the empty-search
 * flags that the bound views read. Every marker carries commands that call back into
 * ContactNumberTapped and OpenLocationInfo. currentLocation is shared by all of them, and a
 * latitude or longitude of zero means the position is not yet known.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.CustomControl;
using DorraLio.Models;
using DorraLio.Views;
using DorraLio.Views.Popup;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace DorraLio.ViewModels
{
    /// <summary>
    /// Every public entry point wraps its work in try/catch and sends failures to
    /// ExceptionHandling.writeExceptionData. Bindable state such as YardLocations, YardStates,
    /// MapCenter and IsListView comes from the LocationModel base class.
    /// </summary>
    public class LocationViewModel : LocationModel
    {
        /// <summary>
        /// Raw records from the locations API, and the source for every filter below. It stays null
        /// until a download succeeds.
        /// </summary>
        List<Locations> locations;
        /// <summary>
        /// Starts at (0,0), which every method reads as "position unknown" and uses as the cue to
        /// ask Utilities.GetCurrentLocationDetails again.
        /// </summary>
        Location currentLocation;
        /// <summary>
        /// Navigation stack used by OpenLocationInfo to push the detail page.
        /// </summary>
        INavigation PageNavigator;
        /// <summary>
        /// Set to true as soon as getLocationDetails starts, before it awaits anything, whether or
        /// not the download later succeeds.
        /// </summary>
        public Boolean IsInitialized;
        /// <summary>
        /// One popup instance is shared by the first attempt and all retries of getLocationDetails.
        /// Its IsProgressBarVisible flag keeps it from being pushed twice or removed twice.
        /// </summary>
        Popup_ProgressBar progressBar = new Popup_ProgressBar();
        /// <summary>
        /// Counts download retries across the recursive calls of getLocationDetails. It is set back
        /// to 0 only when the code gives up.
        /// </summary>
        Int32 retrycount;
        /// <summary>
        /// Optional map control. Only LoadCurrentLocResults uses it, to zoom to the user's
        /// position.
        /// </summary>
        CustomMap Map;
        public LocationViewModel(INavigation navigation, CustomMap _Map = null)
        {
            try
            {
                PageNavigator = navigation;
                currentLocation = new Location(0.0, 0.0);
                Map = _Map;
                // The returned Task is not awaited. The constructor runs on once the download
                // reaches its first await, so the defaults set below are applied while the request
                // is still in flight. getLocationDetails later overwrites YardLocations and
                // IsEmptySearch.
                getLocationDetails();
                DisplaySelectedLocation = false;
                IsListView = false;
                ListToggleCommand = new Command(ToggleListView);
                // Passes true, but the method does not read that argument, so this command and the
                // call at startup behave the same way.
                CurrentLocationCommand = new Command(() => LoadCurrentLocResults(true));
                IsEmptySearch = false;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        //It converts the HTML code into normal text
        public string HTMLToText(string HTMLCode)
        {
            // Remove new lines since they are not visible in HTML  
            HTMLCode = HTMLCode.Replace("\n", " ");

            // Remove tab spaces  
            HTMLCode = HTMLCode.Replace("\t", " ");

            // Remove multiple white spaces from HTML  
            HTMLCode = System.Text.RegularExpressions.Regex.Replace(HTMLCode, @"\s+", " ");

            // Remove HEAD tag  
            HTMLCode = System.Text.RegularExpressions.Regex.Replace(HTMLCode, @"<head.*?</head>", ""
                                , System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);

            // Remove any JavaScript  
            HTMLCode = System.Text.RegularExpressions.Regex.Replace(HTMLCode, @"<script.*?</script>", ""
              , System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);

            // Replace special characters like &, <, >, " etc.  
            StringBuilder sbHTML = new StringBuilder(HTMLCode);
            // Note: There are many more special characters, these are just  
            // most common. You can add new characters in this arrays if needed  
            string[] OldWords = {"&nbsp;", "&amp;", "&quot;", "&lt;",
                   "&gt;", "&reg;", "&copy;", "&bull;", "&trade;", "&#39;", "&#038;", "&#8211;"  };
            // Entities are replaced in pairs by index: OldWords[i] becomes NewWords[i]. Both
            // arrays must keep the same length and order. All whitespace has already been
            // collapsed to single spaces, so the newlines added next are the only line breaks in
            // the result. A null argument throws at the first Replace, and every caller here runs
            // inside a try block that logs it.
            string[] NewWords = { " ", "&", "\"", "<", ">", "Â®", "Â©", "â€¢", "â„¢", "'", "&", "–" };
            for (int i = 0; i < OldWords.Length; i++)
            {
                sbHTML.Replace(OldWords[i], NewWords[i]);
            }

            // Check if there are line breaks (<br>) or paragraph (<p>)  
            sbHTML.Replace("<br>", "\n<br>");
            // A newline is inserted before each <br> and <p tag so that, once the tag regex below
            // strips the markup, the break survives. For example, "<p class=x>A&amp;B</p>" becomes
            // "\n<p class=x>A&B</p>" and then "\nA&B".
            sbHTML.Replace("<br ", "\n<br ");
            sbHTML.Replace("<p ", "\n<p ");

            // Finally, remove all HTML tags and return plain text  
            return System.Text.RegularExpressions.Regex.Replace(sbHTML.ToString(), "<[^>]*>", String.Empty);
        }
        //Load Current Location Search Results
        private async void LoadCurrentLocResults(Boolean showValidationMessage)
        {
            // Shows yards near the device. If none lie within 70 miles, it shows the single
            // nearest yard instead. Either way it centres the map around the results and the user.
            try
            {
                //Get current location if coordinates are 0
                if (currentLocation.Latitude == 0 || currentLocation.Longitude == 0)
                {
                    // Called only while the position is unknown, so a position found earlier is
                    // reused instead of asking the device again.
                    currentLocation = await Utilities.GetCurrentLocationDetails();
                }
                //If Coordinates are not 0
                if (currentLocation.Latitude != 0 && currentLocation.Longitude != 0)
                {
                    // The results are no longer limited to one state, so any highlighted state tab
                    // is cleared. The projection that follows keeps only records within 70 miles,
                    // measured with Location.CalculateDistance in miles, and sorts them nearest
                    // first. A record with no video thumbnail falls back to the bundled
                    // "dorralio_app_icon" image.
                    YardStates.Where(x => x.IsSelected).ForEach(x => x.IsSelected = false);
                    //Calculate Yard Locations with in 70 miles radius
                    List<YardMarkerModel> lstYardLocations = locations.Where(loc => Location.CalculateDistance(loc.latitude, loc.longitude, new Location(currentLocation.Latitude, currentLocation.Longitude), DistanceUnits.Miles) <= 70).Select(x => new YardMarkerModel()
                    {
                        LocationID = x.locationId,
                        LocationType = x.locationType,
                        MarkerPosition = new Position(x.latitude, x.longitude),
                        LocationTitle = HTMLToText(x.title.ToUpper()),
                        //Calculate distance from Search Location
                        DistanceFromLocation = Location.CalculateDistance(x.latitude, x.longitude, new Location(currentLocation.Latitude, currentLocation.Longitude), DistanceUnits.Miles),
                        LocationAddress = x.streetAddress,
                        LocationContact = x.primaryPhone,
                        LocationImage = x.videoImageThumbnail != null ? App.site_url + x.videoImageThumbnail.src : "dorralio_app_icon",
                        LocationState = x.state,
                        LocationZip = x.zipcode,
                        LocationCity = x.city,
                        LocationFullAddress = (x.streetAddress + " " + x.city + " " + x.state + " " + x.zipcode).Trim(),
                        ContactNoTapped = new Command(() => ContactNumberTapped(x.primaryPhone)),
                        LocationTapped = new Command(() => OpenLocationInfo(x.locationId))
                    }).OrderBy(x => x.DistanceFromLocation).ToList();

                    // The search pin is placed at the user's position.
                    SearchLocation = new Position(currentLocation.Latitude, currentLocation.Longitude);
                    List<Position> lstPositions = new List<Position>();
                    // The positions list collects every marker plus the user's point, so the map
                    // centre below covers all of them.
                    if (lstYardLocations != null && lstYardLocations.Count > 0)
                    {
                        YardLocations = new ObservableCollection<YardMarkerModel>(lstYardLocations);
                        lstPositions = YardLocations.Select(x => x.MarkerPosition).ToList();
                    }
                    else
                    {
                        // With nothing inside 70 miles, the list is sorted by distance and only
                        // its first element is kept, so exactly one yard, the nearest, is shown.
                        lstYardLocations = new List<YardMarkerModel>();
                        lstYardLocations.Add(locations.OrderBy(loc => Location.CalculateDistance(loc.latitude, loc.longitude, new Location(currentLocation.Latitude, currentLocation.Longitude), DistanceUnits.Miles)).Select(x => new YardMarkerModel()
                        {
                            LocationID = x.locationId,
                            LocationType = x.locationType,
                            MarkerPosition = new Position(x.latitude, x.longitude),
                            LocationTitle = HTMLToText(x.title.ToUpper()),
                            DistanceFromLocation = Location.CalculateDistance(x.latitude, x.longitude, new Location(currentLocation.Latitude, currentLocation.Longitude), DistanceUnits.Miles),
                            LocationAddress = x.streetAddress,
                            LocationContact = x.primaryPhone,
                            LocationImage = x.videoImageThumbnail != null ? App.site_url + x.videoImageThumbnail.src : "dorralio_app_icon",
                            LocationState = x.state,
                            LocationZip = x.zipcode,
                            LocationCity = x.city,
                            LocationFullAddress = (x.streetAddress + " " + x.city + " " + x.state + " " + x.zipcode).Trim(),
                            ContactNoTapped = new Command(() => ContactNumberTapped(x.primaryPhone)),
                            LocationTapped = new Command(() => OpenLocationInfo(x.locationId))
                        }).FirstOrDefault());

                        YardLocations = new ObservableCollection<YardMarkerModel>(lstYardLocations);
                        // The single fallback marker's position is the only marker point used for
                        // the bounding box.
                        lstPositions.Add(new Position(YardLocations.FirstOrDefault().MarkerPosition.Latitude, YardLocations.FirstOrDefault().MarkerPosition.Longitude));
                    }
                    // The user's own point is always added, so the box includes where they stand.
                    lstPositions.Add(new Position(currentLocation.Latitude, currentLocation.Longitude));
                    // The centre is the midpoint of the bounding box, not the average of the
                    // points. For example, latitudes 40, 40.5 and 42 give (42 + 40) / 2 = 41.
                    MapCenter = new Position((lstPositions.Max(x => x.Latitude) + lstPositions.Min(x => x.Latitude)) / 2, (lstPositions.Max(x => x.Longitude) + lstPositions.Min(x => x.Longitude)) / 2);
                    // The visible region is set separately from MapCenter: a 20-mile radius around
                    // the user, whatever the spread of the markers. This line needs the optional
                    // Map argument to have been supplied to the constructor.
                    Map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(currentLocation.Latitude, currentLocation.Longitude), Distance.FromMiles(20)));
                }
                else
                {
                    // iOS shows a modal alert, and other platforms show a short toast through the
                    // IMessage dependency service.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        await Application.Current.MainPage.DisplayAlert("Sorry!", "Unable to access your location.", "Ok");
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().ShortAlert("Unable to access your location.");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Bound to ListToggleCommand. It flips between map and list view and works out the
        /// empty-list flag from the current results.
        /// </summary>
        private void ToggleListView(object obj)
        {
            try
            {
                IsListView = !IsListView;
                if (this.IsListView)
                {
                    // The empty message is shown only in list view, and only when there are no
                    // results to list.
                    if (YardLocations == null || YardLocations.Count <= 0)
                    {
                        IsEmptySearch = true;
                    }
                    else
                    {
                        IsEmptySearch = false;
                    }
                    DisplaySelectedLocation = false;
                    // A blank model is used rather than null, so comparisons such as the
                    // LocationID check in MarkerSelected can still read the selection.
                    SelectedMarkerLocation = new YardMarkerModel();
                }
                else
                {
                    // The map view never shows the empty-search message.
                    IsEmptySearch = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Text search. Input shorter than 3 characters after trimming is ignored, except that
        /// empty input resets to all states. The text is first geocoded and treated like a position
        /// search; if that yields nothing, it falls back to substring matching on each record's
        /// fields.
        /// </summary>
        public async void SearchYardLocations(string searchtext)
        {
            try
            {
                IsEmptySearch = false;
                // Throws on a null argument, and the outer catch logs that.
                searchtext = searchtext.Trim();
                if (searchtext.Length > 2)
                {
                    // The results are set to empty before geocoding, so the text-match fallback
                    // below still runs if geocoding throws or finds no place.
                    YardLocations = new ObservableCollection<YardMarkerModel>();
                    YardStates.Where(x => x.IsSelected).ForEach(x => x.IsSelected = false);
                    // Any exception from geocoding or from the radius search is ignored here.
                    // Control falls through to the text match below.
                    try
                    {
                        // Only the first place the geocoder returns is used.
                        var searchlocations = await Geocoding.GetLocationsAsync(searchtext);
                        Location searchedLocation = searchlocations?.FirstOrDefault();

                        if (searchedLocation != null)
                        {
                            // The search pin goes on the geocoded point. The radius, fallback and
                            // centring steps below follow the same rules as LoadCurrentLocResults,
                            // measured from this point instead of the user.
                            SearchLocation = new Position(searchedLocation.Latitude, searchedLocation.Longitude);
                            List<YardMarkerModel> lstYardLocations = locations.Where(loc => Location.CalculateDistance(loc.latitude, loc.longitude, new Location(searchedLocation.Latitude, searchedLocation.Longitude), DistanceUnits.Miles) <= 70).Select(x =>
                    new YardMarkerModel()
                    {
                        LocationID = x.locationId,
                        LocationType = x.locationType,
                        MarkerPosition = new Position(x.latitude, x.longitude),
                        LocationTitle = HTMLToText(x.title.ToUpper()),
                        DistanceFromLocation = Location.CalculateDistance(x.latitude, x.longitude, new Location(searchedLocation.Latitude, searchedLocation.Longitude), DistanceUnits.Miles),
                        LocationAddress = x.streetAddress,
                        LocationContact = x.primaryPhone,
                        LocationImage = x.videoImageThumbnail != null ? App.site_url + x.videoImageThumbnail.src : "dorralio_app_icon",
                        LocationState = x.state,
                        LocationZip = x.zipcode,
                        LocationCity = x.city,
                        LocationFullAddress = (x.streetAddress + " " + x.city + " " + x.state + " " + x.zipcode).Trim(),
                        ContactNoTapped = new Command(() => ContactNumberTapped(x.primaryPhone)),
                        LocationTapped = new Command(() => OpenLocationInfo(x.locationId))
                    }).OrderBy(x => x.DistanceFromLocation).ToList();

                            // This collects the marker positions for the bounding box, as in the
                            // position search.
                            List<Position> lstPositions = new List<Position>();
                            if (lstYardLocations != null && lstYardLocations.Count > 0)
                            {
                                YardLocations = new ObservableCollection<YardMarkerModel>(lstYardLocations);
                                lstPositions = YardLocations.Select(x => x.MarkerPosition).ToList();
                            }
                            else
                            {
                                // Nothing lies within 70 miles of the geocoded place, so only the
                                // single nearest record is kept.
                                lstYardLocations = new List<YardMarkerModel>();
                                lstYardLocations.Add(locations.OrderBy(loc => Location.CalculateDistance(loc.latitude, loc.longitude, new Location(searchedLocation.Latitude, searchedLocation.Longitude), DistanceUnits.Miles)).Select(x =>
                    new YardMarkerModel()
                    {
                        LocationID = x.locationId,
                        LocationType = x.locationType,
                        MarkerPosition = new Position(x.latitude, x.longitude),
                        LocationTitle = HTMLToText(x.title.ToUpper()),
                        DistanceFromLocation = Location.CalculateDistance(x.latitude, x.longitude, new Location(searchedLocation.Latitude, searchedLocation.Longitude), DistanceUnits.Miles),
                        LocationAddress = x.streetAddress,
                        LocationContact = x.primaryPhone,
                        LocationImage = x.videoImageThumbnail != null ? App.site_url + x.videoImageThumbnail.src : "dorralio_app_icon",
                        LocationState = x.state,
                        LocationZip = x.zipcode,
                        LocationCity = x.city,
                        LocationFullAddress = (x.streetAddress + " " + x.city + " " + x.state + " " + x.zipcode).Trim(),
                        ContactNoTapped = new Command(() => ContactNumberTapped(x.primaryPhone)),
                        LocationTapped = new Command(() => OpenLocationInfo(x.locationId))
                    }).FirstOrDefault());
                                YardLocations = new ObservableCollection<YardMarkerModel>(lstYardLocations);
                                // The one fallback marker becomes the only marker point in the
                                // bounding box.
                                lstPositions.Add(new Position(YardLocations.FirstOrDefault().MarkerPosition.Latitude, YardLocations.FirstOrDefault().MarkerPosition.Longitude));
                            }
                            // Adding the searched point keeps it inside the box. The region is not
                            // zoomed here, unlike in LoadCurrentLocResults.
                            lstPositions.Add(new Position(searchedLocation.Latitude, searchedLocation.Longitude));
                            MapCenter = new Position((lstPositions.Max(x => x.Latitude) + lstPositions.Min(x => x.Latitude)) / 2, (lstPositions.Max(x => x.Longitude) + lstPositions.Min(x => x.Longitude)) / 2);
                        }

                    }
                    catch (Exception)
                    {
                    }

                    // Reached when geocoding found no place, threw, or produced no markers.
                    if (YardLocations == null || YardLocations.Count <= 0)
                    {
                        //Search for location based on City, zipcode and address
                        SearchLocation = new Position();
                        // Matching is a case-insensitive substring test on city, title, zipcode,
                        // street address, or state. For state, the stored code is tested first,
                        // then the full state name looked up in USStates by that code; the name
                        // lookup runs only when the code does not match. SearchLocation was reset
                        // to a default Position because these results are not tied to one point.
                        YardLocations = new ObservableCollection<YardMarkerModel>((from loc in locations
                                                                                   where (!string.IsNullOrWhiteSpace(loc.city) && loc.city.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0) ||
                                                                            (!string.IsNullOrWhiteSpace(loc.title) && loc.title.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0) ||
                                                                             (!string.IsNullOrWhiteSpace(loc.zipcode) && loc.zipcode.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0) ||
                                                                              (!string.IsNullOrWhiteSpace(loc.streetAddress) && loc.streetAddress.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0) ||
                                                                               (!string.IsNullOrWhiteSpace(loc.state) && (loc.state.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0 ||
                                                                               USStates.ListOfStates().FirstOrDefault((State state) => state.Abbreviations == loc.state).Name.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0))
                                                                                select new YardMarkerModel()
                                                                                {
                                                                                    // Distance is measured from the user, not from the
                                                                                    // search. While the position is unknown every
                                                                                    // distance is 0, and because OrderBy is stable the
                                                                                    // results keep their order from the source list.
                                                                                    LocationID = loc.locationId,
                                                                                    LocationType = loc.locationType,
                                                                                    MarkerPosition = new Position(loc.latitude, loc.longitude),
                                                                                    LocationTitle = HTMLToText(loc.title.ToUpper()),
                                                                                    DistanceFromLocation = currentLocation.Latitude == 0 || currentLocation.Longitude == 0 ? 0.0 : Location.CalculateDistance(loc.latitude, loc.longitude, new Location(currentLocation.Latitude, currentLocation.Longitude), DistanceUnits.Miles),
                                                                                    LocationAddress = loc.streetAddress,
                                                                                    LocationContact = loc.primaryPhone,
                                                                                    LocationImage = loc.videoImageThumbnail != null ? App.site_url + loc.videoImageThumbnail.src : "dorralio_app_icon",
                                                                                    LocationState = loc.state,
                                                                                    LocationZip = loc.zipcode,
                                                                                    LocationCity = loc.city,
                                                                                    LocationFullAddress = (loc.streetAddress + " " + loc.city + " " + loc.state + " " + loc.zipcode).Trim(),
                                                                                    ContactNoTapped = new Command(() => ContactNumberTapped(loc.primaryPhone)),
                                                                                    LocationTapped = new Command(() => OpenLocationInfo(loc.locationId))
                                                                                }).OrderBy(x => x.DistanceFromLocation).ToList());
                        // No record matched at all.
                        if (YardLocations == null || YardLocations.Count <= 0)
                        {
                            if (IsListView)
                            {
                                // The list-view empty message is turned on here. StateChanged
                                // below clears IsEmptySearch again unless the downloaded list
                                // itself is empty.
                                EmptySearchText = "";
                                IsEmptySearch = true;
                            }
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                await Application.Current.MainPage.DisplayAlert("Sorry!", "Your search returned no results.", "Ok");
                            }
                            else
                            {
                                DependencyService.Get<IMessage>().ShortAlert("Sorry! Your search returned no results.");
                            }
                            // The search box is cleared and every location is shown again after
                            // the message.
                            StateChanged("ALL");
                        }
                        else
                        {
                            // The map is centred on the bounding box of the matched markers only,
                            // because the text match has no search point.
                            MapCenter = new Position((YardLocations.Max(x => x.MarkerPosition.Latitude) + YardLocations.Min(x => x.MarkerPosition.Latitude)) / 2, (YardLocations.Max(x => x.MarkerPosition.Longitude) + YardLocations.Min(x => x.MarkerPosition.Longitude)) / 2);
                        }
                    }
                }
                else if (searchtext.Length == 0)
                {
                    // Clearing the box brings back the all-states view. Lengths 1 and 2 fall
                    // through and leave the current results unchanged.
                    StateChanged("ALL");
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// The detail page receives the matching record, or null if no record has that id, together
        /// with the whole list. The push is started but not awaited.
        /// </summary>
        private void OpenLocationInfo(string locationId)
        {
            try
            {
                PageNavigator.PushAsync(new LocationInformationPage(locations.FirstOrDefault(x => x.locationId == locationId), locations), true);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Shows every location in one state, or all of them for the code "ALL". It is called by
        /// the state tabs, after a failed search, for empty search text, and at startup. It also
        /// resets the search and marker selection.
        /// </summary>
        private void StateChanged(String stateCode)
        {
            try
            {
                // A state filter replaces any earlier search, so the search pin, empty flag and
                // search text are all cleared.
                SearchLocation = new Position();
                IsEmptySearch = false;
                SearchText = string.Empty;
                YardStates.Where(x => x.IsSelected).ForEach(x => x.IsSelected = false);
                // All tabs are deselected first and then only the tab with this code is selected.
                // "ALL" matches the tab that getLocationDetails inserts at the front.
                YardStates.Where(x => x.StateCode == stateCode).ForEach(x => x.IsSelected = true);
                List<Locations> lstLocations = locations;
                // Any casing of "all" keeps the full list, and other codes are compared to each
                // record's state ignoring case.
                if (!stateCode.Equals("all", StringComparison.OrdinalIgnoreCase))
                {
                    lstLocations = locations.Where(x => x.state.Equals(stateCode, StringComparison.OrdinalIgnoreCase)).ToList();
                }
                if (lstLocations.Count > 0)
                {
                    // Results are sorted by distance from the user when the position is known.
                    // Otherwise every distance is 0 and the source order is kept.
                    YardLocations = new ObservableCollection<YardMarkerModel>(lstLocations.Select(x => new YardMarkerModel
                    {
                        LocationID = x.locationId,
                        LocationType = x.locationType,
                        MarkerPosition = new Position(x.latitude, x.longitude),
                        LocationTitle = HTMLToText(x.title.ToUpper()),
                        DistanceFromLocation = currentLocation.Latitude == 0 || currentLocation.Longitude == 0 ? 0.0 : Location.CalculateDistance(x.latitude, x.longitude, new Location(currentLocation.Latitude, currentLocation.Longitude), DistanceUnits.Miles),
                        LocationAddress = x.streetAddress,
                        LocationContact = x.primaryPhone,
                        LocationImage = x.videoImageThumbnail != null ? App.site_url + x.videoImageThumbnail.src : "dorralio_app_icon",
                        LocationState = x.state,
                        LocationZip = x.zipcode,
                        LocationCity = x.city,
                        LocationFullAddress = (x.streetAddress + " " + x.city + " " + x.state + " " + x.zipcode).Trim(),
                        ContactNoTapped = new Command(() => ContactNumberTapped(x.primaryPhone)),
                        LocationTapped = new Command(() => OpenLocationInfo(x.locationId))
                    }).OrderBy(x => x.DistanceFromLocation).ToList());
                    // The map is centred on the bounding box of the state's markers.
                    MapCenter = new Position((YardLocations.Max(x => x.MarkerPosition.Latitude) + YardLocations.Min(x => x.MarkerPosition.Latitude)) / 2, (YardLocations.Max(x => x.MarkerPosition.Longitude) + YardLocations.Min(x => x.MarkerPosition.Longitude)) / 2);
                }
                else
                {
                    // No record has this state. The message text is blanked, and the startup flow
                    // sets it again after its own call.
                    EmptySearchText = "";
                    IsEmptySearch = true;
                }
                // Any open marker card is closed, because the selected marker may no longer be in
                // the list.
                SelectedMarkerLocation = new YardMarkerModel();
                DisplaySelectedLocation = false;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Invoked from a marker's ContactNoTapped command. Xamarin.Essentials throws
        /// FeatureNotSupportedException on devices that cannot dial. Both catch blocks only log, so
        /// a failed tap does nothing visible.
        /// </summary>
        private void ContactNumberTapped(String primaryPhone)
        {
            try
            {
                PhoneDialer.Open(primaryPhone);
            }
            catch (FeatureNotSupportedException ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Downloads the locations and builds the state tabs. It shows all locations, then asks for
        /// location permission and may switch to nearby results. On a timeout or a non-success
        /// response it calls itself again, up to 3 retries, which means 4 attempts in total. When
        /// offline it does nothing and shows no message.
        /// </summary>
        public async Task getLocationDetails()
        {
            try
            {
                IsInitialized = true;
                CheckInternetConnectivity connection = new CheckInternetConnectivity();
                if (connection.CheckInternetConnection())
                {
                    // The progress popup is shown only on iOS, and only if it is not already up. A
                    // retry re-enters this method and must not push the popup again.
                    if (!progressBar.IsProgressBarVisible && Device.RuntimePlatform == Device.iOS)
                    {
                        progressBar.IsProgressBarVisible = true;
                        await PopupNavigation.Instance.PushAsync(progressBar, true);
                    }
                    try
                    {
                        // The request is a GET to App.APIURL + "/api/v1/locations". The response
                        // body is read as a JSON array of Locations.
                        HttpClient httpClient = new HttpClient();
                        String apiURL = App.APIURL + "/api/v1/locations";
                        var jsonResult = await httpClient.GetAsync(apiURL);
                        if (jsonResult.IsSuccessStatusCode)
                        {
                            string response = await jsonResult.Content.ReadAsStringAsync();
                            // The state list is read once here and reused below to look up each
                            // tab's full name.
                            IEnumerable<State> USStatesObj = USStates.ListOfStates();
                            locations = JsonConvert.DeserializeObject<List<Locations>>(response);
                            //Load Yard States
                            YardStates = new ObservableCollection<YardStatesModel>((from location in locations
                                                                                    group location by location.state into location
                                                                                    select new YardStatesModel
                                                                                    {
                                                                                        // There is one tab for each distinct state code in
                                                                                        // the data. Its name is the matching USStates name,
                                                                                        // compared ignoring case and uppercased, or null if
                                                                                        // none matches. The tabs are sorted by that name.
                                                                                        StateCode = location.Key,
                                                                                        StateName = (from x in USStatesObj
                                                                                                     where x.Abbreviations.Equals(location.Key, StringComparison.OrdinalIgnoreCase)
                                                                                                     select x.Name.ToUpper()).FirstOrDefault(),
                                                                                        BottomLineHeight = Device.RuntimePlatform == Device.iOS ? 3 : 2,
                                                                                        IsSelected = false,
                                                                                        StateTapped = new Command(() => StateChanged(location.Key))
                                                                                    }).OrderBy(x => x.StateName).ToList());
                            // The "ALL STATES" tab is inserted after sorting, so it always stays
                            // first. It starts selected.
                            YardStates.Insert(0, new YardStatesModel { StateCode = "ALL", StateName = "ALL STATES", BottomLineHeight = Device.RuntimePlatform == Device.iOS ? 3 : 2, IsSelected = true, StateTapped = new Command(() => StateChanged("ALL")) });
                            // Fills YardLocations with every location before any permission prompt
                            // appears.
                            StateChanged("ALL");
                            // Set after StateChanged, because StateChanged blanks this text when
                            // it finds nothing.
                            EmptySearchText = "Sorry! There are no stores matching your search";
                            if (YardLocations == null || YardLocations.Count <= 0)
                            {
                                IsEmptySearch = true;
                            }
                            else
                            {
                                IsEmptySearch = false;
                            }
                            // The popup is removed before the permission request below. The
                            // PopupStack count check avoids removing from an empty stack.
                            if (progressBar.IsProgressBarVisible)
                            {
                                progressBar.IsProgressBarVisible = false;
                                if (PopupNavigation.Instance.PopupStack.Count > 0)
                                {
                                    await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                                }
                            }
                            //If we need to update map center to our current location, we should enable GPS Location and load coordinates using current location.
                            PermissionStatus status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                            // Both Granted and Restricted let the code read the position. Other
                            // statuses leave the all-states view in place.
                            if (status == PermissionStatus.Granted || status == PermissionStatus.Restricted)
                            {
                                currentLocation = await Utilities.GetCurrentLocationDetails();
                                if (currentLocation.Latitude != 0 && currentLocation.Longitude != 0)
                                {
                                    // Passes false. It is not awaited because
                                    // LoadCurrentLocResults is async void.
                                    LoadCurrentLocResults(false);
                                }
                            }
                        }
                        else
                        {
                            // A non-success status becomes this marker exception, which the
                            // general catch below recognises by its message in order to retry.
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (TaskCanceledException) when (retrycount < 3)
                    {
                        retrycount++;
                        await getLocationDetails();
                    }
                    catch (Exception ex)
                    {
                        // Trace: the first failure has retrycount 0, so the count goes to 1 and
                        // the method calls itself. With 3 reached, the next failure resets the
                        // count and rethrows to the outer catch.
                        if ((retrycount < 3) && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await getLocationDetails();
                        }
                        else
                        {
                            retrycount = 0;
                            // Rethrown to the outer catch of this same call, which only logs it.
                            throw ex;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            // Runs after success, failure and retries alike. When a nested retry has already
            // hidden the shared popup, its flag is false and this step is skipped.
            if (progressBar.IsProgressBarVisible)
            {
                progressBar.IsProgressBarVisible = false;
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                }
            }
        }
        /// <summary>
        /// Called when a map marker is tapped. If the position is still unknown, it first tries to
        /// find it and refreshes only this marker's distance, using 0 when it stays unknown.
        /// </summary>
        public async void MarkerSelected(YardMarkerModel marker)
        {
            try
            {
                if (currentLocation.Latitude == 0 || currentLocation.Longitude == 0)
                {
                    currentLocation = await Utilities.GetCurrentLocationDetails();
                    marker.DistanceFromLocation = currentLocation.Latitude == 0 || currentLocation.Longitude == 0 ? 0.0 : Location.CalculateDistance(marker.MarkerPosition.Latitude, marker.MarkerPosition.Longitude, currentLocation.Latitude, currentLocation.Longitude, DistanceUnits.Miles);
                }
                // Tapping the marker whose card is already open closes it. Tapping any other
                // marker opens its card.
                if (DisplaySelectedLocation && SelectedMarkerLocation.LocationID == marker.LocationID)
                {
                    DisplaySelectedLocation = false;
                    SelectedMarkerLocation = new YardMarkerModel();
                }
                else
                {
                    DisplaySelectedLocation = true;
                    SelectedMarkerLocation = marker;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
