/*
 * Drives the running app through the Gallery tab against the test API server and checks what each
 * gallery screen renders, where its taps lead and what ends up in the favourites store. Each test
 * starts with Screen.Tab(2), reads the rendered text through Screen.Show() or Shown, and compares
 * it with fragments built from the server's base URL, so image lines must carry the absolute media
 * links the app builds. Actions the app hands to the host, such as browsing photos, sharing and
 * opening links, come back as text lines in Reported. Favourites are checked through IsFavourite
 * and also straight from the rows TableCreation returns.
 */
using System.Linq;
using DorraLio.Common;
using DorraLio.Host;
using DorraLio.ViewModels;
using DorraLio.Views;
using Xamarin.Forms;
using Xunit;

namespace DorraLio.Tests
{
    public class GalleryTests : AppTest
    {
        /// <summary>
        /// Base URL of the fixture's server, used as it is, so that expected image and share links
        /// can be written as absolute addresses.
        /// </summary>
        readonly string site;

        public GalleryTests(ApiServerFixture server) : base(server) { site = server.BaseUrl; }

        [Fact]
        public void Gallery_tab_shows_banner_slides_and_the_inspiration_and_commercial_sections()
        {
            Screen.Tab(2);
            var gallery = Screen.Show();
            // The rendered text puts each element on its own line, an image as "(image url)" and a
            // button in square brackets, so one Contains covers a whole banner slide: picture,
            // title, subtitle and call to action, in that order.
            Assert.Contains($"(image {site}/media/banners/gallery-kitchens.jpg)\nKITCHENS\nIdeas for the heart of the home\n[VIEW KITCHENS]", gallery);
            Assert.Contains("SPA BATHROOM\n[VIEW PHOTO]", gallery);
            Assert.Contains("Inspiration by Room\nIdeas for every room of the house.\n", gallery);
            Assert.Contains($"(image {site}/media/gallery/fireplaces.jpg)\nFireplaces", gallery);
            Assert.Contains("Commercial\nOur products at work in hotels, stores and offices.\n", gallery);
            Assert.Contains("Offices", gallery);

            // The page's view model is reached through the binding context so that its tile lists
            // can be reloaded and counted directly.
            var tiles = (GalleryViewModel)Phone.CurrentPage.BindingContext;
            // Clearing both lists makes GetGalleryTiles fill them again, so the counts below come
            // from this reload and not from the load that built the screen.
            tiles.inspirationCategory = tiles.CommericalCategory = null;
            var loading = tiles.GetGalleryTiles();
            // The returned task is moved forward by pumping the phone's loop one step at a time,
            // waiting up to a second per step, until it completes; without the pump the counts
            // would be read before the reload finished.
            while (!loading.IsCompleted)
                Phone.Loop.RunOne(System.TimeSpan.FromSeconds(1));
            // The fixture's data gives 8 inspiration rooms and 3 commercial tiles; the
            // null-conditional Count turns a list still null into a failed comparison instead of
            // an exception.
            Assert.Equal(8, tiles.inspirationCategory?.Count);
            Assert.Equal(3, tiles.CommericalCategory?.Count);

            // A banner's call to action opens the sub gallery of its category, whose header is the
            // upper-case name followed by the {f00d} line.
            Screen.Tap("VIEW KITCHENS");
            Assert.IsType<SubGalleryScreen>(Phone.CurrentPage);
            Assert.Contains("KITCHENS\n{f00d}", Screen.Show());
        }

        [Fact]
        public void A_category_shows_its_photos_the_products_in_the_current_one_and_toggles_the_gallery_favourite()
        {
            Screen.Tab(2);
            Screen.Tap("Kitchens #2");
            var kitchens = Screen.Show();
            Assert.Contains($"(image {site}/media/gallery/modern-white-kitchen.jpg)\nModern White Kitchen\n", kitchens);
            Assert.Contains("Galley Kitchen", kitchens);
            Assert.Contains("FEATURED PRODUCTS\nCALACATTA GOLD\nMARBLE\nBright white marble with bold gold veining.\nVIEW PRODUCT DETAILS", kitchens);
            Assert.Contains("AVAILABLE OPTIONS\n", kitchens);

            // Swiping to another photo changes the featured products to those of the photo now in
            // view, so Calacatta Gold must be gone once the farmhouse photo is current.
            Screen.Swipe("Farmhouse Kitchen");
            var farmhouse = Screen.Show();
            Assert.Contains("FEATURED PRODUCTS\nTIMBER OAK\nWOOD LOOK", farmhouse);
            Assert.DoesNotContain("CALACATTA GOLD", farmhouse);

            // The heart stores the sub gallery's id 2101, and a second tap must remove it again.
            Screen.Tap("{f004}");
            Assert.True(IsFavourite("2101"));
            Screen.Tap("{f004}");
            Assert.False(IsFavourite("2101"));

            // Product links from a gallery switch to the Products tab (index 1) and open the
            // detail page there; ToUpper makes the name check independent of how the title is
            // cased.
            Screen.Tap("VIEW PRODUCT DETAILS");
            AssertOnTab<ProductDetailPage>(1);
            Assert.Contains("TIMBER OAK", Screen.Show().ToUpper());
        }

        [Fact]
        public void A_sub_gallery_opened_by_its_id_and_name_toggles_its_favourite()
        {
            Screen.Tab(2);
            // The sub gallery is built straight from its id and name, without navigating, so the
            // favourite the heart stores must carry the name given here.
            Open(() => new SubGalleryScreen("2101", "Kitchens"));
            Assert.Contains("KITCHENS\n{f00d}", Screen.Show());
            Screen.Tap("{f004}");
            Assert.True(IsFavourite("2101"));
            // Gallery favourites are kept under the list name read from the app resource
            // "cta_favourite_galleries"; Single also proves the id was stored only once.
            Assert.Equal("Kitchens", new TableCreation().GetFavoriteBO((string)Application.Current.Resources["cta_favourite_galleries"]).Single(f => f.productId == "2101").displayName);
            Screen.Tap("{f004}");
            Assert.False(IsFavourite("2101"));
        }

        [Fact]
        public void A_photo_of_a_sub_gallery_or_gallery_detail_opens_the_photo_browser_on_it()
        {
            Screen.Tab(2);
            Screen.Tap("Kitchens #2");
            // The photo browser report lists every photo of the gallery as index, title and URL,
            // with an asterisk on the one opened; tapping the second photo must mark index 1.
            Screen.Tap("farmhouse-kitchen.jpg");
            Assert.StartsWith($"photos PHOTO GALLERY: 0 Modern White Kitchen {site}/media/gallery/modern-white-kitchen.jpg | 1* Farmhouse Kitchen {site}/media/gallery/farmhouse-kitchen.jpg | 2 Nero Kitchen", Reported.Last());

            // Back returns to the Gallery tab, so the banner's VIEW PHOTO then opens a gallery
            // detail whose photos reach the browser in the same way.
            Screen.Back();
            Screen.Tap("VIEW PHOTO");
            Screen.Tap("spa-bathroom-detail.jpg");
            Assert.Equal($"photos PHOTO GALLERY: 0 Spa Bathroom {site}/media/gallery/spa-bathroom.jpg | 1* Spa Bathroom detail {site}/media/gallery/spa-bathroom-detail.jpg", Reported.Last());
        }

        [Fact]
        public void A_gallery_detail_shows_photos_colours_favourite_share_and_the_product_link()
        {
            Screen.Tab(2);
            Screen.Tap("VIEW PHOTO");
            Assert.IsType<GalleryDetailsPage>(Phone.CurrentPage);
            var detail = Screen.Show();
            Assert.Contains($"(image {site}/media/gallery/spa-bathroom-detail.jpg)\nSpa Bathroom\nCarrara walls and hexagon mosaic floor.\n[Product Details]\nAvailable Colors\n", detail);
            Assert.Contains("CARRARA WHITE\n", detail);

            Screen.Tap("CARRARA WHITE");
            // A colour swatch opens the photo browser on that colour's picture alone, under the
            // AVAILABLE COLORS heading.
            Assert.Contains($"photos AVAILABLE COLORS: 0* Carrara White White {site}/media/products/carrara-white-white.jpg", Reported);

            Screen.Tap("Add to Favorites");
            Assert.Contains("Remove from Favorites", Screen.Show());
            Assert.True(IsFavourite("3003"));
            // Gallery details are stored among "Favorite Products", not among favourite galleries,
            // with the gallery's main photo as their image.
            Assert.Equal($"{site}/media/gallery/spa-bathroom.jpg", new TableCreation().GetFavoriteBO("Favorite Products").Single(f => f.productId == "3003").Image_url);
            Screen.Tap("Remove from Favorites");
            Assert.Contains("Add to Favorites", Screen.Show());
            Assert.False(IsFavourite("3003"));

            Screen.Tap("ic_share");
            // The share report carries two empty fields and then the detail's address on the site
            // under /gallery/.
            Assert.Equal($"share  |  | {site}/gallery/inspiration-by-room/bathrooms/spa-bathroom/", Reported.Last());

            Screen.Tap("Product Details");
            AssertOnTab<ProductDetailPage>(1);
            Assert.Contains("CARRARA WHITE", Screen.Show().ToUpper());
        }

        [Fact]
        public void A_gallery_detail_shows_every_click_here_link_and_the_text_after_a_picture_and_a_link_opens_on_the_site()
        {
            Screen.Tab(2);
            // Detail 3007 is opened directly; its description holds several "Click here" links and
            // a picture followed by text.
            Open(() => new GalleryDetailsPage("3007", true, "Grand Entryway"));
            var detail = Shown;
            // The space before the line break is part of the expected text of the first link's
            // line.
            Assert.Contains("Click here for samples. \n", detail);
            Assert.Contains("Click here to find a showroom.\n", detail);
            Assert.Contains("Click the plan to enlarge it.\nLaid in a running bond.\n", detail);

            // Tapping the link word must hand the page's address on the site to the host rather
            // than show it inside the app.
            Screen.Tap("here");
            Assert.Equal($"open {site}/care-and-maintenance/", Reported.Last());
        }
    }
}
