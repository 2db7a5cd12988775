/*
 * Checks the Home tab: what its banners, featured tabs, product and gallery strips and favourite
 * strips render, and where each tap sends the user. Tests start on Home without choosing a tab,
 * read the screen through Shown, and check the tab a tap switches to with AssertOnTab, index 1 for
 * Products and 2 for Gallery. Outside links reach the host and are read back in order from
 * Reported, so a test that compares the whole list also proves nothing else was reported.
 * Favourites added through hearts show up again in Home's favourite strips after a return with
 * Screen.Tab(0).
 */
using System.Linq;
using DorraLio.Host;
using DorraLio.Views;
using Xamarin.Forms;
using Xunit;

namespace DorraLio.Tests
{
    public class HomeTests : AppTest
    {
        /// <summary>
        /// Base URL of the fixture's server, used to build the expected address of links that point
        /// at the dealer's own site.
        /// </summary>
        readonly string site;

        public HomeTests(ApiServerFixture server) : base(server) { site = server.BaseUrl; }

        [Fact]
        public void Home_shows_banners_featured_tiles_new_releases_trending_and_empty_favourite_strips()
        {
            var home = Shown;
            // The first banner's title, subtitle and button come right before the second banner's,
            // so the slides render in the server's order.
            Assert.Contains("CALACATTA GOLD\nNew marble arrivals\n[SHOP THE LOOK]\nKITCHEN INSPIRATION\n[EXPLORE]", home);
            Assert.Contains("TILE\nSLAB\nROOMS\nPorcelain, natural stone and mosaics.", home);
            Assert.Contains("WOOD LOOK", home);
            Assert.Contains("NEW RELEASES\nThe latest additions to our collection.", home);
            Assert.Contains("TIMBER OAK", home);
            Assert.Contains("TRENDING NOW\nWhat our customers love right now.", home);
            Assert.Contains("WALK-IN SHOWER", home);
            // With no favourites stored, each favourite strip shows only its Add now button; the
            // two trailing spaces belong to the button's label.
            Assert.Contains("Favorite Products\n[Add now  ]\nFavorite Galleries\n[Add now  ]", home);
        }

        [Fact]
        public void Another_featured_tab_shows_its_tiles_and_a_tile_opens_its_product_list_or_sub_gallery()
        {
            // SLAB is one of the featured tabs; choosing it swaps the description and tiles shown
            // under the tabs.
            Screen.Tap("SLAB");
            Assert.Contains("Quartz and natural stone slabs.", Shown);
            Screen.Tap("QUARTZITE");
            AssertOnTab<ProductListPage>(1);
            Assert.Contains("Quartzite", Shown);

            Screen.Tab(0);
            Screen.Tap("ROOMS");
            // A tile under ROOMS opens a sub gallery rather than a product list, on the same tab.
            Screen.Tap("KITCHENS");
            Assert.IsType<SubGalleryScreen>(Phone.CurrentPage);
            Assert.Contains("KITCHENS\n{f00d}\nModern White Kitchen", Shown);
            Screen.Back();
            // VIEW ALL under the Rooms tiles leads to a list titled President's Awards.
            Screen.Tap("VIEW ALL");
            Assert.Equal("President's Awards", Phone.CurrentPage.Title);
        }

        [Fact]
        public void A_banners_call_to_action_opens_its_product_gallery_or_link()
        {
            Screen.Tap("SHOP THE LOOK");
            AssertOnTab<ProductDetailPage>(1);
            Assert.Contains("CALACATTA GOLD", Shown);

            Screen.Tab(0);
            Screen.Tap("EXPLORE");
            AssertOnTab<GalleryDetailsPage>(2);
            Assert.Contains("Modern White Kitchen", Shown);

            Screen.Tab(0);
            Screen.Tap("BOOK NOW");
            Screen.Tap("FIND US");
            // BOOK NOW opens an outside address as given, while FIND US opens a path joined to the
            // server's base URL; Equal checks both the order and that no other line was reported.
            Assert.Equal(new[] { "open https://tile-dealer.example/design-services/", "open " + site + "/locations/" }, Reported);
        }

        [Fact]
        public void A_new_product_opens_on_the_Products_tab_and_its_heart_adds_it_to_Homes_favourites_and_removes_it()
        {
            Screen.Tap("TIMBER OAK");
            AssertOnTab<ProductDetailPage>(1);
            Assert.Contains("TIMBER OAK", Shown);

            // The heart adds the product to favourites, so back on Home it appears in the Favorite
            // Products strip.
            Screen.Tap("{f004}");
            Screen.Tab(0);
            Assert.Contains("Favorite Products\nTIMBER OAK\n", Shown);
            Screen.Tap("TIMBER OAK #2");
            AssertOnTab<ProductDetailPage>(1);
            Screen.Tab(0);
            // This heart belongs to the favourite strip's card; tapping it removes the product, so
            // the strip falls back to Add now.
            Screen.Tap("{f004} #2");
            Assert.Contains("Favorite Products\n[Add now  ]", Shown);
        }

        [Fact]
        public void View_all_opens_the_featured_trending_new_products_and_favourites_lists()
        {
            // The first VIEW ALL belongs to the featured strip and opens a titled list of the
            // featured categories.
            Screen.Tap("VIEW ALL");
            Assert.Equal("Featured Products", Phone.CurrentPage.Title);
            Assert.Contains("WOOD LOOK\nSTONE LOOK\nMARBLE\nMOSAICS", Shown);
            Screen.Tap("MOSAICS");
            AssertOnTab<ProductListPage>(1);

            Screen.Tab(0);
            // Tab(0) returns to Home's stack, where the list opened before is still on top, so
            // Back is needed before the next View all.
            Screen.Back();
            Screen.Tap("View all #3");
            Assert.IsType<FeaturedListPage>(Phone.CurrentPage);
            Assert.Equal("Trending Now", Phone.CurrentPage.Title);
            Screen.Tap("STATUARIO QUARTZ");
            AssertOnTab<ProductDetailPage>(1);

            Screen.Tab(0);
            Screen.Back();
            Screen.Tap("View all #2");
            AssertOnTab<ProductListPage>(1);
            Assert.Contains("NEW PRODUCTS", Shown);

            Screen.Tab(0);
            // Hearting a product on Home fills the favourite strip, which then offers its own
            // "View all  " to the favourites page.
            Screen.Tap("{f004} #1");
            Screen.Tap("View all  ");
            Assert.IsType<FavoritePage>(Phone.CurrentPage);
            Assert.Contains("CALACATTA GOLD", Shown);
        }

        [Fact]
        public void The_social_icons_open_their_links_and_search_and_product_finder_open_their_pages()
        {
            // Each icon reports its social link in tap order, so the expected array fixes both the
            // set of links and their order.
            foreach (var icon in new[] { "Twitter", "Facebook", "Houzz", "Pinterest", "Instagram", "YouTube" })
                Screen.Tap(icon);
            Assert.Equal(new[] { "open https://twitter.com/tiledealer", "open https://www.facebook.com/tiledealer",
                "open https://www.houzz.com/pro/tiledealer", "open https://www.pinterest.com/tiledealer",
                "open https://www.instagram.com/tiledealer", "open https://www.youtube.com/tiledealer" }, Reported);

            Screen.Tap("Search for a product");
            Assert.IsType<SearchPage>(Phone.CurrentPage);
            Screen.Back();
            Screen.Tap("Product Finder");
            Assert.IsType<ProductFinderFilterPage>(Phone.CurrentPage);
        }

        [Fact]
        public void Add_now_on_an_empty_favourite_strip_opens_the_Products_or_Gallery_tab()
        {
            // With no favourites, the first Add now leads to the Products tab and the second to
            // the Gallery tab.
            Screen.Tap("Add now  ");
            AssertOnTab<ProductsPage>(1);
            Screen.Tab(0);
            Screen.Tap("Add now   #2");
            AssertOnTab<GalleryPage>(2);
        }

        [Fact]
        public void A_trending_gallery_photo_opens_on_the_Gallery_tab_and_its_heart_keeps_it_among_favourite_galleries()
        {
            Screen.Tap("WALK-IN SHOWER");
            AssertOnTab<GalleryDetailsPage>(2);

            Screen.Tab(0);
            // The heart on the trending gallery card marks it as a favourite gallery, so it shows
            // under Favorite Galleries while Favorite Products stays empty.
            Screen.Tap("{f004} #8");
            Assert.Contains("Favorite Products\n[Add now  ]\nFavorite Galleries\nWALK-IN SHOWER", Shown);
            Screen.Tap("WALK-IN SHOWER #2");
            AssertOnTab<GalleryDetailsPage>(2);
            Assert.Contains("Walk-in Shower", Shown);
        }
    }
}
