/*
 * Tests the product detail page, its choices of colour, size, trim and finish, its favourite and
 * share actions, and the information sheets it leads to. Most tests reach a product through the
 * Products tab with the local Open helper, while others build the page straight from a product id
 * with the base class's Open. One test calls HtmlReader directly to check how a row of pictures in
 * details HTML is laid out. Favourites are checked in the SQLite store through TableCreation, and
 * links handed to the host are read from Reported.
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
    /// <summary>The product detail page and its information sheets, reached from the Products tab.</summary>
    public class ProductDetailTests : AppTest
    {
        /// <summary>
        /// Base URL with any trailing slash removed, so expected links written as site +
        /// "/media/..." hold exactly one slash.
        /// </summary>
        readonly string site;

        public ProductDetailTests(ApiServerFixture server) : base(server) { site = server.BaseUrl.TrimEnd('/'); }

        /// <summary>
        /// Walks Products, NATURAL STONE, the category and the product, and fails at once if the
        /// last tap did not land on a detail page.
        /// </summary>
        static void Open(string category, string product)
        {
            Screen.Tab(1);
            Screen.Tap("NATURAL STONE");
            Screen.Tap(category);
            Screen.Tap(product);
            Assert.IsType<ProductDetailPage>(Phone.CurrentPage);
        }

        /// <summary>
        /// True when some reported line equals the given one exactly.
        /// </summary>
        bool Reports(string line) => Reported.Any(l => l == line);

        [Fact]
        public void Detail_shows_name_photos_and_choices_a_choice_updates_it_and_video_and_related_products_open()
        {
            Open("MARBLE", "CALACATTA GOLD");
            var screen = Screen.Show();
            // The backsplash picture appears once among the photos and once in the installation
            // gallery, so exactly two lines must match.
            Assert.Equal(2, screen.Split('\n').Count(l => l.Trim() == $"(image {site}/media/gallery/marble-backsplash.jpg)"));   // photos and installation gallery
            var shown = Shown;
            // Each choice group is a heading followed by its options, and the block ends with
            // RESET.
            Assert.Contains("CALACATTA GOLD\nColors\nWhite\nGray\nSizes\n12\" x 24\"\n24\" x 48\"\nStocked Trims\nBullnose\nPencil Liner\nFinishes\nPolished\nHoned\nRESET", shown);
            Assert.Contains("Material:", shown);
            Assert.Contains("CARRARA WHITE", shown);

            // Choosing Gray turns the title into the full variant name, keeping the first size and
            // Polished, and swaps in that variant's photo; Honed then changes only the finish
            // part.
            Screen.Tap("Gray");
            Assert.Contains("CALACATTA GOLD GRAY 12\" X 24\" POLISHED\nColors", Shown);
            Assert.Contains($"(image {site}/media/products/calacatta-gold-gray-polished.jpg)", Screen.Show());
            Screen.Tap("Honed");
            Assert.Contains("CALACATTA GOLD GRAY 12\" X 24\" HONED\nColors", Shown);

            Screen.Tap("Calacatta Gold installed");
            Assert.True(Reports("open https://www.youtube.com/watch?v=cG9ydGxhbmQx"));

            // A related product must open as a new detail page pushed over this one, not by
            // reloading the same page object.
            var page = Phone.CurrentPage;
            Screen.Tap("CARRARA WHITE");
            Assert.NotSame(page, Phone.CurrentPage);
            Assert.IsType<ProductDetailPage>(Phone.CurrentPage);
            Assert.Contains("CARRARA WHITE\nColors", Shown);
        }

        [Fact]
        public void Add_to_and_remove_from_favourites_show_on_the_page_and_stay_in_SQLite_and_share_hands_over_the_link()
        {
            Open("MARBLE", "CALACATTA GOLD");
            Screen.Tap("Add to Favorites");
            Assert.Contains("Remove from Favorites", Shown);
            // The favourite row for product 1001 must exist right after the tap.
            Assert.True(new TableCreation().CheckFavBO("1001"));
            // Leaving and opening the product again shows that the favourite state survives a
            // fresh visit.
            Screen.Back();
            Screen.Tap("CALACATTA GOLD");
            Assert.Contains("Remove from Favorites", Shown);
            Screen.Tap("Remove from Favorites");
            Assert.Contains("Add to Favorites", Shown);
            Assert.False(new TableCreation().CheckFavBO("1001"));
            Screen.Tap("{f004}");   // the heart in the top bar
            Assert.True(new TableCreation().CheckFavBO("1001"));

            // The {f1e0} tap hands the product's site path to the host as a share.
            Screen.Tap("{f1e0}");
            Assert.Contains(Reported, l => l.StartsWith("share") && l.EndsWith("/products/natural-stone/marble/calacatta-gold"));
        }

        [Fact]
        public void Each_information_sheet_shows_its_html_as_text_and_hands_share_and_PDF_links_to_the_host()
        {
            Open("MARBLE", "CALACATTA GOLD");
            Screen.Tap("Product Information");
            Assert.IsType<InformationSheetPage>(Phone.CurrentPage);
            Assert.Contains("Product Information\nBright white marble with bold gold veining.\nProduct Information Sheet", Shown);
            Screen.Tap("ic_share");
            Assert.Contains(Reported, l => l.StartsWith("share") && l.EndsWith("/products/natural-stone/marble/calacatta-gold"));
            Screen.Tap("Product Information Sheet");
            Assert.True(Reports($"open {site}/media/sheets/calacatta-gold.pdf"));
            Screen.Back();

            Screen.Tap("Recommended Uses");
            Assert.Contains("Recommended Uses\nRecommended uses: Floor, Wall, Shower", Shown);
            Assert.DoesNotContain("Product Information Sheet", Shown);
            Screen.Back();
            Screen.Tap("Tech Specs");
            Assert.Contains("Technical Specifications", Shown);
            Screen.Back();
            Screen.Tap("More Info");
            Assert.Contains("More Info\nSeal after installation. See our care guide.", Shown);
            Screen.Back();

            // Clearing the reports makes the check below depend only on the {f1c1} tap, since the
            // sheet already opened the same PDF link.
            Reported.Clear();
            Screen.Tap("{f1c1}");
            Assert.True(Reports($"open {site}/media/sheets/calacatta-gold.pdf"));
        }

        [Fact]
        public void A_sheet_link_that_cannot_open_does_not_crash_the_page()
        {
            // Console.Error is swapped for a buffer so the test can read what the host writes
            // there; finally puts the real stream back even if a tap throws.
            var errors = new System.IO.StringWriter();
            var stderr = System.Console.Error;
            System.Console.SetError(errors);
            try
            {
                // The sheet is built with a relative PDF path, the link that cannot open.
                Open(() => new InformationSheetPage("<p>Sheet</p>", "Product Information", "sheets/calacatta-gold.pdf"));
                Screen.Tap("Product Information Sheet");
            }
            finally { System.Console.SetError(stderr); }
            // Prefixing a line break lets the check also match an error line at the very start of
            // the output.
            Assert.DoesNotContain("\nerror ", "\n" + errors);   // the host's line for an exception nothing caught
        }

        [Fact]
        public void A_product_without_video_sheet_or_more_info_shows_none_of_them()
        {
            // Carrera White has no video, sheet link or More Info, so only the three basic sheet
            // entries remain.
            Open("MARBLE", "CARRARA WHITE");
            var shown = Shown;
            Assert.Contains("Product Information\nRecommended Uses\nTech Specs\n", shown);
            Assert.DoesNotContain("More Info", shown);
            Assert.DoesNotContain("{f1c1}", shown);
            Assert.DoesNotContain("{f144}", shown);
        }

        [Fact]
        public async System.Threading.Tasks.Task Two_pictures_in_a_row_of_the_details_html_sit_in_one_row_that_the_details_hold_once()
        {
            // StartReading returns the built layout first in a tuple; the second item is not
            // needed here.
            var (stack, _) = await new HtmlReader().StartReading("<p><img src=\"/media/products/usa.jpg\" /><img src=\"/media/products/made-here.jpg\" /></p><p>Made to order.</p>");
            // The first paragraph's two pictures share one FlexLayout row and the text paragraph
            // is the second child, giving two children rather than three.
            Assert.Equal(2, stack.Children.Count);
            Assert.Equal(2, ((FlexLayout)stack.Children[0]).Children.Count);
        }

        [Fact]
        public void A_product_with_sizes_but_no_colours_shows_its_size_and_finish_choices()
        {
            Screen.Tab(1);
            // Product 1281 has two sizes and one finish, so the choices start at Sizes and the
            // finish heading reads Finish.
            Open(() => new ProductDetailPage("1281"));
            Assert.Contains("SIERRA PLANK\nSizes\n12\" x 24\"\n16\" x 24\"\nFinish\nTextured\n", Shown);
        }

        [Fact]
        public void A_trim_shows_each_photo_of_its_galleries_once()
        {
            Screen.Tab(1);
            Open(() => new ProductDetailPage("1282"));   // one colour, no size, two finishes: the trim has a gallery per finish
            Screen.Tap("Bullnose");
            Assert.Equal(2, Screen.Show().Split('\n').Count(l => l.Trim() == $"(image {site}/media/trims/dune-coping-bullnose-beige.jpg)"));
        }

        [Fact]
        public void A_product_without_a_square_image_shows_its_choices_and_is_added_to_favourites()
        {
            Screen.Tab(1);
            // This product is reached by category taps because the Open helper only walks NATURAL
            // STONE.
            Screen.Tap("OUTER LIMITS");
            Screen.Tap("PAVERS");
            Screen.Tap("QUARRY TREAD");
            Assert.Contains("QUARRY TREAD\nColors\nGray\nSize\n16\" x 24\"\nFinish\nTextured\nRESET", Shown);
            Screen.Tap("Add to Favorites");
            Assert.Contains("Remove from Favorites", Shown);
            Assert.True(IsFavourite("1283"));
        }

        [Fact]
        public void A_product_without_gallery_photos_or_variation_data_shows_its_square_image_and_sets_up()
        {
            Screen.Tab(1);
            Open(() => new ProductDetailPage("1284"));
            Assert.Contains($"(image {site}/media/products/shore-step.jpg)", Screen.Show());
            Assert.True(((ProductDetailViewModel)Phone.CurrentPage.BindingContext).HideAvailablefinishVisiblity);   // set-up went past the finishes
        }

        [Fact]
        public void A_product_the_catalogue_lacks_shows_the_unavailable_message()
        {
            Screen.Tab(1);
            // Id 9999 is absent from the catalogue, so the page reports a toast instead of showing
            // details.
            Open(() => new ProductDetailPage("9999"));
            Assert.Contains(Reported, l => l.StartsWith("toast Oops! This product is unavailable on our mobile app."));
        }
    }
}
