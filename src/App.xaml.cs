using System;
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
    }
}
