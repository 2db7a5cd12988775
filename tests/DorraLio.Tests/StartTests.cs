/*
 * Checks the app's first screen: the five tabs of the tab bar in order and the catalogue content
 * on the Home tab.
 */
using System.Linq;
using DorraLio.Host;
using Xamarin.Forms;
using Xunit;

namespace DorraLio.Tests
{
    public class StartTests : AppTest
    {
        public StartTests(ApiServerFixture server) : base(server) { }

        [Fact]
        public void The_app_opens_on_its_tab_bar_with_the_catalogue_on_Home()
        {
            var tabs = Assert.IsType<TabbedPage>(Phone.App.MainPage);
            Assert.Equal(new[] { "Home", "Products", "Gallery", "Locations", "More" }, tabs.Children.Select(c => c.Title));
            var home = Screen.Show();
            // Upper-casing lets the product name match however Home cases it.
            Assert.Contains("CALACATTA GOLD", home.ToUpper());
            Assert.Contains("TRENDING NOW", home);
        }
    }
}
