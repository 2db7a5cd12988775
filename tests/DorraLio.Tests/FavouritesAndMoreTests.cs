/*
 * Drives the running app against the ApiServer fixture through Screen taps, tab switches and Back,
 * and checks what it shows, stores and reports. Favourites come from hearts tapped in lists or
 * straight from TableCreation, and are read back through the same SQLite calls the app uses.
 * Alerts are answered from the Answers queue in order, and links opened outside the app land in
 * Reported as "open URL". Pages built without navigation are opened with Open, using catalogue
 * objects that Fetch gets from the API.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.Host;
using DorraLio.ViewModels;
using DorraLio.Views;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace DorraLio.Tests
{
    public class FavouritesAndMoreTests : AppTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so AppTest gives each test its own data
        /// folder and the favourites start empty, as the first test checks.
        /// </summary>
        public FavouritesAndMoreTests(ApiServerFixture server) : base(server) { }

        /// <summary>
        /// Blocks on the GET with .Result and deserializes the JSON body with Newtonsoft, giving
        /// the same catalogue objects the app's pages take.
        /// </summary>
        static T Fetch<T>(string url) => JsonConvert.DeserializeObject<T>(new HttpClient().GetStringAsync(url).Result);

        [Fact]
        public void Favourites_stored_with_hearts_are_listed_and_open_their_product_or_gallery_on_the_right_tab()
        {
            Screen.Tab(4);
            Screen.Tap("Favorite Products");
            Assert.Contains("You have no favorites yet.", Screen.Show());
            Screen.Back();
            Screen.Tab(0);
            Screen.Tap("{f004} #2");   // Timber Oak in New Releases
            Screen.Tap("{f004} #6");   // Modern White Kitchen in Trending Now
            Screen.Tab(4);
            Screen.Tap("Favorite Products");
            var products = Screen.Show();
            Assert.Contains("TIMBER OAK", products);
            // Modern White Kitchen is stored as a gallery favourite, so it must be missing here
            // and appear under Favorite Galleries below.
            Assert.DoesNotContain("MODERN WHITE KITCHEN", products);
            Screen.Tap("TIMBER OAK");
            // Opening a favourite product switches to the Products tab at index 1, not the More
            // tab it was tapped on.
            AssertOnTab<ProductDetailPage>(1);

            Screen.Tab(4);
            // Tab 4 still has the favourite products list on top of its stack, so Back returns to
            // the More menu.
            Screen.Back();
            Screen.Tap("Favorite Galleries");
            Assert.DoesNotContain("TIMBER OAK", Screen.Show());
            Screen.Tap("MODERN WHITE KITCHEN");
            AssertOnTab<SubGalleryScreen>(2);
        }

        [Fact]
        public void A_favourite_material_gallery_opens_its_gallery_detail_and_a_favourite_room_photo_its_list()
        {
            // stored as the Products tab's browse-by-material heart and a gallery list's heart store them
            new TableCreation().DB_storeFavProducts(new FavoriteBO { productId = "1004", displayName = "Timber Oak", isGallery = true, url = "/gallery/browse-by-material/wood-looks/" });
            // With isGallery set, the url decides the page: the browse-by-material path is
            // expected to open a GalleryDetailsPage and the inspiration-by-room path a
            // ProductListPage, both on tab 2.
            new TableCreation().DB_storeFavProducts(new FavoriteBO { productId = "3001", displayName = "Modern White Kitchen", isGallery = true, url = "/gallery/inspiration-by-room/kitchens/" });
            Screen.Tab(4);
            Screen.Tap("Favorite Galleries");
            Screen.Tap("TIMBER OAK");
            AssertOnTab<GalleryDetailsPage>(2);
            // No Back is needed here, because tab 4 kept the favourite galleries list on top while
            // the app showed tab 2.
            Screen.Tab(4);
            Screen.Tap("MODERN WHITE KITCHEN");
            AssertOnTab<ProductListPage>(2);
        }

        [Fact]
        public void Selected_favourites_are_deleted_after_Yes_and_kept_after_No_or_Cancel()
        {
            Screen.Tap("{f004} #2");   // Timber Oak
            Screen.Tap("{f004} #3");   // Basalt Stone
            Screen.Tab(4);
            Screen.Tap("Favorite Products");
            Screen.Tap("Edit");
            Screen.Tap("ic_unselect #2");
            Assert.Contains("1 selected", Screen.Show());
            // The Ask hook dequeues this as the user's answer; with the queue empty it would
            // answer null.
            Answers.Enqueue("No");
            Screen.Tap("ic_blue_bin");
            Assert.Contains("Remove Favorites?: Are you sure you want to remove the selected products from your favorites list?", Asked);
            Assert.Contains("TIMBER OAK", Screen.Show());
            // CANCEL leaves edit mode and brings back Add more; after the No, the database still
            // holds both favourites.
            Screen.Tap("CANCEL");
            Assert.Contains("Add more", Screen.Show());
            Assert.Equal(2, new TableCreation().GetFavoriteBO("Favorite Products").Count);

            Screen.Tap("EDIT");
            Screen.Tap("ic_unselect #2");
            var favourites = (FavoriteViewModel)Phone.CurrentPage.BindingContext;
            // This is read from the first listed item before the delete. The last assert expects
            // the remaining item to report the same height once the list is rebuilt.
            var imageHeight = favourites.favoriteBOs[0].Product_Image_hight;
            Answers.Enqueue("Yes");
            Screen.Tap("ic_blue_bin");
            var after = Screen.Show();
            Assert.DoesNotContain("TIMBER OAK", after);
            Assert.Contains("BASALT STONE", after);
            Assert.Equal(new[] { "Basalt Stone" }, new TableCreation().GetFavoriteBO("Favorite Products").Select(f => f.displayName));
            // A height above zero keeps that equality from passing on two unset values.
            Assert.True(imageHeight > 0);
            Assert.Equal(imageHeight, favourites.favoriteBOs.Single().Product_Image_hight);   // the kept one keeps its picture's size

            // The bare-id check below expects DeleteFavItem to remove the entry even when the id
            // it gets is wrapped in braces.
            new TableCreation().DeleteFavItem("{1006}");   // Basalt Stone's id as the API may give it, in braces
            Assert.False(IsFavourite("1006"));

            Screen.Tap("Add more");
            Assert.Same(Tabs.Children[1], Tabs.CurrentPage);
            Assert.IsType<ProductsPage>(Phone.CurrentPage);
        }

        [Fact]
        public void Add_more_on_the_favourite_galleries_goes_to_the_Gallery_tab()
        {
            Screen.Tap("{f004} #6");
            Screen.Tab(4);
            Screen.Tap("Favorite Galleries");
            Screen.Tap("Add more");
            Assert.Same(Tabs.Children[2], Tabs.CurrentPage);
            Assert.IsType<GalleryPage>(Phone.CurrentPage);
        }

        [Fact]
        public void The_More_menu_opens_its_links_favourites_search_and_shows_the_version()
        {
            Screen.Tab(4);
            Assert.Contains("Version\n" + new PlatformAPIs().GetVersionNumber() + "\n", Screen.Show().Replace("\r", ""));
            var links = new Dictionary<string, string>
            {
                ["Make a Payment"] = Constant.payment_url, ["Online Slab Yard"] = Constant.slab_yard_url, ["Just Design"] = Constant.just_design_url,
                ["Just Imagine"] = Constant.just_imagine_url, ["Contact Us"] = Constant.contact_us_url, ["Privacy Policy"] = Constant.PRIVACY_POLICY_URL,
                ["Terms of Use"] = Constant.TERMS_OF_USET_URL, ["Accessibility"] = Constant.ACCESSIBILITY_URL, ["Do Not Sell"] = Constant.DO_NOT_SELL_URL,
            };
            foreach (var link in links)
                Screen.Tap(link.Key);
            // Assert.Equal compares sequences, so Reported must hold exactly these nine opens, in
            // the order they were tapped, and nothing else.
            Assert.Equal(links.Values.Select(url => "open " + url), Reported);
            Screen.Tap("Favorite Products");
            Assert.Equal("Favorite Products", Assert.IsType<FavoritePage>(Phone.CurrentPage).Title);
            Screen.Back();
            Screen.Tap("Favorite Galleries");
            Assert.Equal("Favorite Galleries", Assert.IsType<FavoritePage>(Phone.CurrentPage).Title);
            Screen.Back();
            Screen.Tap("{f002}");
            Assert.IsType<SearchPage>(Phone.CurrentPage);
        }

        [Fact]
        public void Rate_our_app_asks_the_rating_service_and_Get_Social_opens_its_six_networks()
        {
            Screen.Tab(4);
            Screen.Tap("Rate Our App");
            Screen.Tap("Get Social");
            var networks = new[] { "Twitter", "Facebook", "Houzz", "Pinterest", "Instagram", "YouTube" };
            foreach (var network in networks)
                Screen.Tap(network);
            // Rate Our App is expected to report the store page first, followed by one open per
            // network in tap order, for seven entries in all.
            Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.dorralio.app", Constant.social_link_twitter_url, Constant.social_link_facebook_url,
                Constant.social_link_houzz_url, Constant.social_link_pintrest_url, Constant.social_link_instagram_url, Constant.social_link_youtube_url }
                .Select(url => "open " + url), Reported);
        }

        [Fact]
        public void The_pages_nothing_opens_show_the_catalogue_when_created()
        {
            // These pages are built directly with Open, so their inputs are fetched from the same
            // API URLs the app's constants name.
            var kitchens = Fetch<List<ProductType>>(Constant.inspiration_by_room_API_Url).First(x => x.displayName == "Kitchens");
            Open(() => new GallerySublistScreen(kitchens));
            var sublist = Screen.Show();
            Assert.Contains("KITCHENS", sublist);
            // Screen.Show keeps the picture lines that Shown drops, so picture paths can be
            // checked; the closing parenthesis ties the match to the end of the path.
            Assert.Contains("/media/gallery/modern-white-kitchen.jpg)", sublist);
            Assert.Contains("A bright kitchen in Calacatta Gold and Pure White Quartz.", sublist);
            Assert.Contains("PURE WHITE QUARTZ", sublist);

            var product = Fetch<Product>(Constant.Product_Details_API_Url + "1004");
            // The index is zero-based: index 1 of the product's five gallery photos is the second,
            // so the counter reads 2 / 5.
            Open(() => new PhotoGalleryPage(product.galleryPhotos.ToList(), 1));
            var photos = Screen.Show();
            Assert.Contains("/media/products/timber-oak-room.jpg)", photos);
            Assert.Contains("Timber Oak installed\n2 / 5\n", photos.Replace("\r", ""));

            var kitchen = Fetch<Product>(Constant.Product_Detailsforsublist_API_Url + "3001");
            Open(() => new PhotoGalleryPage(kitchen.variations[0]));
            var colours = Screen.Show();
            Assert.Contains("AVAILABLE COLORS", colours);
            Assert.Contains("/media/products/calacatta-gold-white.jpg)", colours);
            // When the page is opened from a variation, the counter starts at 1 and its total is
            // that variation's own variations count.
            Assert.Contains("1 / " + kitchen.variations[0].variations.Count, colours);

            Open(() => new PDFview(product.productInfoSheetURL));
            var pdf = Screen.Show();
            Assert.Contains("Product Information Sheet\n" + product.productInfoSheetURL + "\n", pdf.Replace("\r", ""));
        }
    }
}
