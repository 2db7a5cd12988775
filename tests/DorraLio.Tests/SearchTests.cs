/*
 * Exercises search from the Home screen: typed text brings suggestions, and Enter or a suggestion
 * opens the results page with its Products and Gallery tabs. A search that has been run is kept in
 * Recent Searches until it is cleared. The Product Finder part picks values from filter groups,
 * checks them against the results and walks the Back chain home. One test reads the results model
 * straight from JSON.
 */
using System.Collections.Generic;
using System.Linq;
using DorraLio.BO;
using DorraLio.Host;
using DorraLio.ViewModels;
using DorraLio.Views;
using Newtonsoft.Json;
using Xunit;

namespace DorraLio.Tests
{
    public class SearchTests : AppTest
    {
        public SearchTests(ApiServerFixture server) : base(server) { }

        [Fact]
        public void Typing_shows_the_matching_suggestions_and_one_opens_its_results_where_a_product_opens()
        {
            Screen.Tap("Search for a product");
            // Both suggestions match although they spell it Mar, so matching ignores case, while
            // Timber Oak lacks mar and is left out.
            Screen.Type("scrProductSearch", "mar");
            var suggestions = Screen.Show();
            Assert.Contains("Nero Marquina Slab", suggestions);
            Assert.Contains("Marble Slab", suggestions);
            Assert.DoesNotContain("Timber Oak", suggestions);

            Screen.Tap("Marble Slab");
            Assert.IsType<ProductFinderResults>(Phone.CurrentPage);
            var results = Screen.Show();
            Assert.Contains("MARBLE SLAB", results);
            Assert.Contains("Products", results);
            Assert.Contains("Gallery", results);
            Assert.Contains("NERO MARQUINA SLAB", results);

            Screen.Tap("NERO MARQUINA SLAB");
            Assert.IsType<ProductDetailPage>(Phone.CurrentPage);
        }

        [Fact]
        public void The_search_button_shows_the_gallery_tab_whose_group_views_all_and_back_returns_to_the_groups()
        {
            Screen.Tap("Search for a product");
            Screen.Type("scrProductSearch", "kitchen");
            Screen.Enter("scrProductSearch");
            // Kitchen matches no product, so the Products tab shows the no-results message while
            // Gallery still has groups.
            Assert.Contains("returned no results for Products", Screen.Show());

            Screen.Tap("Gallery");
            var gallery = Screen.Show();
            Assert.Contains("Inspiration by Room", gallery);
            // The grouped view lists groups only; single entries such as Galley Kitchen appear
            // after View all.
            Assert.DoesNotContain("GALLEY KITCHEN", gallery);

            Screen.Tap("View all");
            var all = Screen.Show();
            Assert.Contains("GALLEY KITCHEN", all);
            Assert.DoesNotContain("Inspiration by Room", all);

            // Back closes the View all list and returns to the groups.
            Screen.Back();
            Assert.Contains("Inspiration by Room", Screen.Show());
            Screen.Tap("Kitchens");
            Assert.IsType<ProductListPage>(Phone.CurrentPage);
            Assert.Contains("MODERN WHITE KITCHEN", Screen.Show());
            Screen.Back();
            // A group opens a product list page, while a single entry opens a sub-gallery screen.
            Screen.Tap("MODERN WHITE KITCHEN");
            Assert.IsType<SubGalleryScreen>(Phone.CurrentPage);
        }

        [Fact]
        public void A_search_is_kept_in_recent_searches_runs_again_when_tapped_and_clearing_empties_the_list()
        {
            Screen.Tap("Search for a product");
            // Recent Searches stays hidden until a search has been run.
            Assert.DoesNotContain("Recent Searches", Screen.Show());
            Screen.Type("scrProductSearch", "travertine");
            Screen.Enter("scrProductSearch");
            // Back leaves the results and Cancel closes the search box, so reopening it below
            // shows the stored entry.
            Screen.Back();
            Screen.Tap("Cancel");

            Screen.Tap("Search for a product");
            var search = Screen.Show();
            Assert.Contains("Recent Searches", search);
            Assert.Contains("travertine", search);

            Screen.Tap("travertine");
            Assert.IsType<ProductFinderResults>(Phone.CurrentPage);
            Assert.Contains("CLASSIC TRAVERTINE", Screen.Show());
            Screen.Back();

            // The {f057} glyph clears the stored searches, leaving only the placeholder.
            Screen.Tap("{f057}");
            search = Screen.Show();
            Assert.DoesNotContain("travertine", search);
            Assert.Contains("Search for a product", search);
        }

        [Fact]
        public void The_finder_lists_its_groups_and_values_and_the_chosen_values_give_the_matching_products()
        {
            Screen.Tap("Product Finder");
            Assert.IsType<ProductFinderFilterPage>(Phone.CurrentPage);
            var groups = Screen.Show();
            foreach (var group in new[] { "Colors", "Finishes", "Product Types", "Recommended Uses", "Slab Thickness", "Tile Sizes", "Tile Shapes" })
                Assert.Contains(group, groups);

            Screen.Tap("Colors");
            var colours = Screen.Show();
            Assert.Contains("COLORS", colours);
            Assert.Contains("Taupe", colours);
            Screen.Tap("White");
            // The {f053} glyph returns from a group's values to the group list so that another
            // group can be opened.
            Screen.Tap("{f053}");
            Screen.Tap("Tile Shapes");
            Screen.Tap("Rectangle");
            Screen.Tap("{f053}");
            Screen.Tap("View Results");

            Assert.IsType<ProductFinderResults>(Phone.CurrentPage);
            var results = Screen.Show();
            // With White and Rectangle chosen, Calacatta Gold and the bullnose coping match, while
            // the oak and the hexagon mosaic do not.
            Assert.Contains("CALACATTA GOLD", results);
            Assert.Contains("POOL COPING BULLNOSE", results);
            Assert.DoesNotContain("TIMBER OAK", results);
            Assert.DoesNotContain("HEXAGON MARBLE MOSAIC", results);

            var gold = ((ProductFinderResultsViewModel)Phone.CurrentPage.BindingContext).SearchResults.First(x => x.displayName == "Calacatta Gold");
            gold.squareImage = null;   // a result whose square image is missing
            // The command runs on the result item itself, and the check covers both its flag and
            // the stored favourite 1001.
            gold.FavouriteItemCommand.Execute(null);
            Assert.True(gold.IsFavourite && IsFavourite("1001"));

            Screen.Tap("CALACATTA GOLD");
            Assert.IsType<ProductDetailPage>(Phone.CurrentPage);
        }

        [Fact]
        public void A_finder_result_without_id_is_read()
        {
            var results = JsonConvert.DeserializeObject<List<ProductFinderResultsBO>>("[{\"id\":null,\"displayName\":\"Slate Sample\"}]");
            // A null id deserialises without error and counts as not a favourite.
            Assert.False(results[0].IsFavourite);
        }

        [Fact]
        public void The_finders_back_leaves_a_group_then_the_finder_reset_clears_the_choice_and_no_match_shows_the_empty_view()
        {
            Screen.Tap("Product Finder");
            Screen.Tap("Colors");
            Screen.Tap("Taupe");
            Screen.Back();
            // Back from inside Colors returns to the groups on the filter page, where {f00c} marks
            // the chosen Taupe.
            Assert.Contains("{f00c}", Screen.Show());
            Assert.IsType<ProductFinderFilterPage>(Phone.CurrentPage);

            Screen.Tap("Reset");
            Assert.DoesNotContain("{f00c}", Screen.Show());

            Screen.Tap("Colors");
            Screen.Tap("Taupe");
            Screen.Tap("{f053}");
            Screen.Tap("Tile Shapes");
            Screen.Tap("Hexagon");
            Screen.Tap("View Results");
            // Taupe together with Hexagon matches no product, so the empty view is shown.
            Assert.Contains("Your search returned no results", Screen.Show());

            // Three Backs lead home: the results go back to the open Tile Shapes group, the group
            // goes back to the finder's groups, and the finder goes back to Home.
            Screen.Back();
            Screen.Back();
            Screen.Back();
            Assert.IsType<HomePage>(Phone.CurrentPage);
        }
    }
}
