using System;
using DorraLio.Views;
using Xamarin.Forms;

namespace DorraLio
{
    public partial class App : Application
    {
        /// <summary>The dealer's API host, without a trailing "/" (DORRALIO_API_URL, else the dealer's site).</summary>
        public static string APIURL => (Environment.GetEnvironmentVariable("DORRALIO_API_URL") ?? "https://tile-dealer.example").TrimEnd('/');

        /// <summary>The dealer's web root, with a trailing "/" (DORRALIO_SITE_URL, else the dealer's site).</summary>
        public static string site_url => (Environment.GetEnvironmentVariable("DORRALIO_SITE_URL") ?? "https://tile-dealer.example").TrimEnd('/') + "/";

        /// <summary>Screen size in device-independent units, set by the platform; -1 until then.</summary>
        public static double screen_width = -1;
        public static double screen_height = -1;

        public App()
        {
            InitializeComponent();
            MainPage = new TabbedPage
            {
                Children =
                {
                    new NavigationPage(new HomePage()) { Title = "Home", IconImageSource = "ic_home" },
                    new NavigationPage(new ProductsPage()) { Title = "Products", IconImageSource = "ic_products" },
                    new NavigationPage(new GalleryPage()) { Title = "Gallery", IconImageSource = "ic_gallery" },
                    new NavigationPage(new LocationPage()) { Title = "Locations", IconImageSource = "ic_locations" },
                    new NavigationPage(new MorePage()) { Title = "More", IconImageSource = "ic_more" }
                }
            };
        }
    }
}
