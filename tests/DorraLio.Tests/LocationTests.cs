/*
 * Exercises the Locations tab: its state tabs, search box, map and list views and the page of each
 * showroom, against the fixture's four showrooms in Texas and Georgia. Most tests run with no
 * device location, so no distance shows until a search supplies a place. StartAt restarts the
 * phone with a location set in the DORRALIO_LOCATION environment variable and a fresh data folder,
 * runs the test body, then clears the variable and deletes the folder. Rendered text is searched
 * line by line: distance lines end in " mi", and the order in which titles appear gives the order
 * of the list.
 */
using System;
using System.IO;
using System.Linq;
using DorraLio.Host;
using DorraLio.Views;
using Xunit;

namespace DorraLio.Tests
{
    public class LocationTests : AppTest
    {
        public LocationTests(ApiServerFixture server) : base(server) { }

        /// <summary>
        /// Titles of the four showrooms the fixture serves; tests look for each by name and sort
        /// them by position in the text to read the list's order.
        /// </summary>
        static readonly string[] Showrooms = { "AUSTIN SHOWROOM", "DALLAS SHOWROOM", "ATLANTA SHOWROOM", "MARIETTA DESIGN CENTER" };

        [Fact]
        public void The_Locations_tab_lists_the_showrooms_and_a_state_tab_lists_that_states_showrooms()
        {
            Screen.Tab(3);
            // LIST switches from the map to the list view, where the state tabs and showroom cards
            // are shown.
            Screen.Tap("LIST");
            var all = Screen.Show();
            Assert.Contains("ALL STATES\nGEORGIA\nTEXAS\n", all);
            Assert.All(Showrooms, title => Assert.Contains(title, all));
            Assert.DoesNotContain(" mi\n", all);   // no location: no distances

            // A state tab narrows the list to that state's showrooms only.
            Screen.Tap("GEORGIA");
            var georgia = Screen.Show();
            Assert.Contains("ATLANTA SHOWROOM", georgia);
            Assert.Contains("MARIETTA DESIGN CENTER", georgia);
            Assert.DoesNotContain("AUSTIN SHOWROOM", georgia);
            Assert.DoesNotContain("DALLAS SHOWROOM", georgia);
        }

        [Fact]
        public void Searching_lists_the_showrooms_near_a_place_or_matching_the_text_a_search_without_match_says_so_and_cancel_clears_it()
        {
            Screen.Tab(3);
            Screen.Tap("LIST");
            // The surrounding spaces and lower case must still find the place.
            Screen.Type("Address, City, or Zip", " alpharetta ");   // a place the geocoder knows, near both Georgia showrooms
            Screen.Enter("Address, City, or Zip");
            var near = Screen.Show();
            // Distances print with two decimals above each title and run nearest first; Dallas,
            // far from Alpharetta, is left out.
            Assert.Contains("16.93 mi\nMARIETTA DESIGN CENTER", near);
            Assert.Contains("21.36 mi\nATLANTA SHOWROOM", near);
            Assert.True(near.IndexOf("MARIETTA DESIGN CENTER") < near.IndexOf("ATLANTA SHOWROOM"));
            Assert.DoesNotContain("DALLAS SHOWROOM", near);

            Screen.Type("Address, City, or Zip", "Denver");   // far from every showroom: the nearest one
            Screen.Enter("Address, City, or Zip");
            var far = Screen.Show();
            Assert.Contains("661.49 mi\nDALLAS SHOWROOM", far);
            // Exactly one line ends in " mi": with no showroom within 70 miles, only the single
            // nearest one is listed.
            Assert.Equal(1, far.Split('\n').Count(line => line.EndsWith(" mi")));

            Screen.Type("Address, City, or Zip", "Nowhere");
            Screen.Enter("Address, City, or Zip");
            // A place that cannot be found is reported as a toast to the host.
            Assert.Contains("toast Sorry! Your search returned no results.", Reported);

            // A zip code matched against the showrooms' text finds Dallas alone.
            Screen.Type("Address, City, or Zip", "75219");
            Screen.Enter("Address, City, or Zip");
            var found = Screen.Show();
            Assert.Contains("DALLAS SHOWROOM", found);
            Assert.DoesNotContain("AUSTIN SHOWROOM", found);

            Screen.Type("Address, City, or Zip", "7521");   // typing again brings CANCEL back
            Screen.Tap("CANCEL");
            var cleared = Screen.Show();
            // After CANCEL the box shows its placeholder again and the full list returns.
            Assert.Contains("<search: Address, City, or Zip>", cleared);
            Assert.Contains("DALLAS SHOWROOM", cleared);
        }

        [Fact]
        public void With_a_location_the_showrooms_nearby_show_their_distance_nearest_first()
        {
            // From Atlanta only nearby showrooms are listed, Atlanta before Marietta; ALL STATES
            // then lists all four, each with a distance.
            StartAt("33.80,-84.40", () =>   // Atlanta
            {
                Screen.Tap("LIST");
                var nearby = Screen.Show();
                Assert.DoesNotContain("AUSTIN SHOWROOM", nearby);
                Assert.True(nearby.IndexOf("ATLANTA SHOWROOM") < nearby.IndexOf("MARIETTA DESIGN CENTER"));

                Screen.Tap("ALL STATES");
                var all = Screen.Show();
                Assert.Equal(4, all.Split('\n').Count(line => line.EndsWith(" mi")));
                // Sorting the titles by their position in the text reads off the list order, so
                // Equal checks the nearest-first sort across both states.
                Assert.Equal(new[] { "ATLANTA SHOWROOM", "MARIETTA DESIGN CENTER", "DALLAS SHOWROOM", "AUSTIN SHOWROOM" },
                    Showrooms.OrderBy(title => all.IndexOf(title)));
            });
        }

        [Fact]
        public void With_no_showroom_within_70_miles_the_nearest_one_is_listed()
        {
            // Houston has no showroom within 70 miles, so Austin, the nearest, is listed with its
            // distance and Dallas is left out.
            StartAt("29.76,-95.37", () =>   // Houston
            {
                Screen.Tap("LIST");
                var shown = Screen.Show();
                Assert.Contains("AUSTIN SHOWROOM", shown);
                Assert.DoesNotContain("DALLAS SHOWROOM", shown);
                Assert.Contains(" mi\nAUSTIN SHOWROOM", shown);
            });
        }

        [Fact]
        public void A_pin_shows_its_showrooms_card_whose_phone_dials_and_the_toggle_switches_map_and_list()
        {
            Screen.Tab(3);
            // Tapping a pin opens that showroom's card with address and phone; tapping the same
            // pin again closes it.
            Screen.Tap("pin DALLAS SHOWROOM");
            Assert.Contains("2500 Victory Ave Dallas TX 75219", Screen.Show());
            Screen.Tap("(214) 555-0170");
            Assert.Contains("dial (214) 555-0170", Reported);
            Screen.Tap("pin DALLAS SHOWROOM");
            Assert.DoesNotContain("2500 Victory Ave", Screen.Show());

            Screen.Tap("LIST");
            var list = Screen.Show();
            // The list view renders no pins, and MAP brings them back.
            Assert.DoesNotContain("(pin ", list);
            Assert.Contains("1200 Congress Ave Austin TX 78701", list);
            Screen.Tap("MAP");
            Assert.Contains("(pin AUSTIN SHOWROOM)", Screen.Show());
        }

        [Fact]
        public void A_showroom_page_shows_the_showroom_and_hands_its_actions_to_the_phone()
        {
            Screen.Tab(3);
            Screen.Tap("LIST");
            Screen.Tap("AUSTIN SHOWROOM");
            Assert.IsType<LocationInformationPage>(Phone.CurrentPage);
            var page = Screen.Show();
            foreach (var shown in new[] { "Austin Showroom", "1200 Congress Ave Austin TX 78701", "Phone: (512) 555-0140", "Showroom Hours",
                                          "Mon - Fri: 9:00 AM - 6:00 PM", "Free Wi-Fi", "WATCH VIDEO", "/media/locations/austin-video.jpg)", "Nearest showroom: Dallas" })
                Assert.Contains(shown, page);
            // Every image must carry an absolute address, never a bare relative media path.
            Assert.DoesNotContain("(image media/", page);

            // Each action is handed to the host rather than handled in the app; the reports are
            // checked together after all five taps, so their order does not matter.
            Screen.Tap("austin-2.jpg");
            Screen.Tap("CALL");
            Screen.Tap("DIRECTIONS");
            Screen.Tap("WATCH VIDEO");
            Screen.Tap("SHARE");
            // Tapping the third photo opens the browser with index 2 marked.
            Assert.Contains(Reported, line => line.StartsWith("photos PHOTO GALLERY: ") && line.Contains("2* Slab gallery"));
            Assert.Contains("dial (512) 555-0140", Reported);
            Assert.Contains("map 30.2747,-97.7404 Austin Showroom", Reported);
            Assert.Contains("open https://www.youtube.com/watch?v=YXVzdGluc2hvdw", Reported);
            Assert.Contains(Reported, line => line.StartsWith("share Austin Showroom") && line.Contains("/locations/austin-tx"));

            // The nearest showroom link opens the Dallas page, recognised by its phone number.
            Screen.Tap("Nearest showroom: Dallas");
            Assert.Contains("Phone: (214) 555-0170", Screen.Show());
        }

        [Fact]
        public void A_showroom_with_a_video_but_no_photos_shows_the_video_its_hours_and_amenities()
        {
            Screen.Tab(3);
            Screen.Tap("LIST");
            Screen.Tap("MARIETTA DESIGN CENTER");
            var page = Screen.Show();
            foreach (var shown in new[] { "/media/locations/marietta-video.jpg)", "Mon - Fri: 10:00 AM - 6:00 PM", "Take-home Samples" })
                Assert.Contains(shown, page);
            Screen.Tap("WATCH VIDEO");
            Assert.Contains("open https://www.youtube.com/watch?v=bWFyaWV0dGFk", Reported);
        }

        /// <summary>Restarts the phone at <paramref name="location"/> ("lat,long"), on the Locations tab, for <paramref name="act"/>.</summary>
        static void StartAt(string location, Action act)
        {
            // A new folder per start, named with a fresh Guid, keeps this run apart from data
            // earlier tests left behind.
            var data = Path.Combine(Path.GetTempPath(), "dorralio-test-" + Guid.NewGuid().ToString("N"));
            // The variable is set before Start, so it is in place when the app starts.
            Environment.SetEnvironmentVariable("DORRALIO_LOCATION", location);
            try
            {
                Phone.Start(data);
                Screen.Tab(3);
                act();
            }
            finally
            {
                // Clearing the variable in finally keeps later tests, which expect no location,
                // from inheriting it even when the body fails.
                Environment.SetEnvironmentVariable("DORRALIO_LOCATION", null);
                // A folder that cannot be deleted is left behind instead of failing a test that
                // otherwise passed.
                try { Directory.Delete(data, true); } catch (IOException) { }
            }
        }
    }
}
