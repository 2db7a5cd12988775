/*
 * Drives the Products tab through its screens by tapping visible text and asserting on the
 * rendered text in Shown, checking which page type is current after each navigation. The
 * constructor switches to the Products tab, so every test begins on its category list, and
 * favourites are checked by product id through IsFavourite.
 */
using System.Linq;
using DorraLio.Common;
using DorraLio.Host;
using DorraLio.Views;
using Xamarin.Forms;
using Xunit;

namespace DorraLio.Tests
{
    /// <summary>The Products tab: banner, TILE/SLAB/OUTER LIMITS, categories, sub-categories, materials, and the product lists.</summary>
    public class ProductsTests : AppTest
    {
        /// <summary>
        /// xUnit builds a fresh instance for each test, so this tab switch runs before every test.
        /// </summary>
        public ProductsTests(ApiServerFixture server) : base(server) { Screen.Tab(1); }

        [Fact]
        public void Products_tab_shows_its_banner_tabs_categories_sub_categories_and_materials_and_a_material_heart_keeps_it()
        {
            Assert.Contains("NEW PRODUCTS\n", Shown);
            Assert.Contains("[SEE WHAT'S NEW]\nTILE\nSLAB\nOUTER LIMITS\nPORCELAIN\nNATURAL STONE\nMOSAICS\nMARBLE LOOKS", Shown);
            // Choosing SLAB replaces the tile categories instead of adding to them, which is why
            // PORCELAIN must vanish.
            Screen.Tap("SLAB");
            Assert.Contains("QUARTZ\nNATURAL STONE SLAB\nQUARTZ SURFACES", Shown);
            Assert.DoesNotContain("PORCELAIN", Shown);
            Screen.Tap("OUTER LIMITS");
            Assert.Contains("OUTER LIMITS\nPAVERS\nPOOL COPING", Shown);
            // Going back to TILE makes PORCELAIN and MARBLE LOOKS tappable again for the steps
            // below.
            Screen.Tap("TILE");

            Screen.Tap("PORCELAIN");
            // A category shows its sub-categories in place on the same page; only a sub-category
            // pushes a list page.
            Assert.IsType<ProductsPage>(Phone.CurrentPage);
            Assert.Contains("PORCELAIN\nWOOD LOOK\nSTONE LOOK", Shown);
            Screen.Tap("WOOD LOOK");
            Assert.IsType<ProductListPage>(Phone.CurrentPage);
            Assert.Contains("Wood Look\nThe warmth of hardwood with the toughness of porcelain.", Shown);

            // The first Back leaves the list for the sub-categories, and the second returns from
            // them to the categories.
            Screen.Back();
            Screen.Back();
            Screen.Tap("MARBLE LOOKS");
            Assert.Contains("MARBLE LOOKS", Shown);
            Assert.Contains("{f004}\nCALACATTA GOLD", Shown);
            // Tapping the {f004} glyph beside Calacatta Gold stores it as a favourite under its id
            // 1001.
            Screen.Tap("{f004}");
            Assert.True(IsFavourite("1001"));
            Screen.Tap("CALACATTA GOLD");
            // A material opens the gallery detail page, not the product detail page that a product
            // opens.
            Assert.IsType<GalleryDetailsPage>(Phone.CurrentPage);
            Assert.Contains("Calacatta Gold\nBright white marble with bold", Shown);
        }

        [Fact]
        public void Banner_call_to_action_opens_the_new_products()
        {
            // Shown writes the button as [SEE WHAT'S NEW], but Tap takes the bare text.
            Screen.Tap("SEE WHAT'S NEW");
            Assert.IsType<ProductListPage>(Phone.CurrentPage);
            var list = Shown;
            Assert.Contains("NEW PRODUCTS", list);
            Assert.Contains("CALACATTA GOLD", list);
            Assert.Contains("PURE WHITE QUARTZ", list);
            Assert.DoesNotContain("CARRARA WHITE", list);
        }

        [Fact]
        public void Product_list_toggles_its_description_and_a_favourite_and_opens_a_product()
        {
            Screen.Tap("MOSAICS");
            Assert.IsType<ProductListPage>(Phone.CurrentPage);
            // This description is over 130 characters, so it is cut, ends in an ellipsis and gets
            // a Read more link.
            Assert.Contains("Mosaics\nSmall-format mosaics for backsplashes, showers and accents. Glass, marble and porcelain pieces on mesh sheets, in hexago...\nRead more", Shown);
            Screen.Tap("Read more");
            Assert.Contains("penny rounds, herringbone and classic squares.\nRead less", Shown);
            Screen.Tap("Read less");
            Assert.Contains("Read more", Shown);

            // Two taps on the same heart turn favourite 1007 on and then off again.
            Screen.Tap("{f004}");
            Assert.True(IsFavourite("1007"));
            Screen.Tap("{f004}");
            Assert.False(IsFavourite("1007"));

            Screen.Tap("HEXAGON MARBLE MOSAIC");
            Assert.IsType<ProductDetailPage>(Phone.CurrentPage);
            Assert.Contains("HEXAGON MARBLE MOSAIC", Shown);
        }

        [Fact]
        public void A_materials_list_shows_the_photos_of_its_products_and_one_opens_its_gallery_detail()
        {
            Open(() => new ProductListPage("2301", true, "Marble Looks"));   // as favourites and search open it
            var list = Shown;
            Assert.Contains("MARBLE LOOKS", list);
            // Upper-casing the whole text makes the match independent of how the title is cased.
            Assert.Contains("MODERN WHITE KITCHEN", list.ToUpper());
            Assert.DoesNotContain("Read more", list);
            Screen.Tap("Spa Bathroom");
            Assert.IsType<GalleryDetailsPage>(Phone.CurrentPage);
        }

        [Fact]
        public void A_description_of_130_characters_or_less_has_no_Read_more()
        {
            Screen.Tap("PORCELAIN");
            Screen.Tap("STONE LOOK");
            Assert.Contains("Porcelain that captures slate, basalt and limestone.", Shown);
            Assert.DoesNotContain("Read more", Shown);
            Assert.Contains("BASALT STONE", Shown);   // listed beside a product that has no id
            Assert.Null(((DorraLio.ViewModels.ProductsViewModel)Phone.CurrentPage.BindingContext).HTMLToText(null));   // a sub-category without description
        }
    }
}
