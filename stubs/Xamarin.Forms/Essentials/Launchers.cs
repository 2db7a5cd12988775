// Stand-in for Xamarin.Essentials: Launcher, Share, PhoneDialer and Map hand their request to the host (HostBridge.Report).
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message = null) : base(message) { }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri)) throw new ArgumentNullException(nameof(uri));
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            // Only reports the URI to the host, where Xamarin.Essentials would open it in another
            // app.
            HostBridge.Report("open " + uri.OriginalString);
            return Task.CompletedTask;
        }
    }

    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
        public System.Drawing.Rectangle PresentationSourceBounds { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        /// <summary>Reports "share TITLE | TEXT | URI".</summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            if (string.IsNullOrEmpty(request.Text) && string.IsNullOrEmpty(request.Uri))
                throw new ArgumentException("Both the text and the uri are empty.");
            HostBridge.Report($"share {request.Title} | {request.Text} | {request.Uri}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            // Never throws FeatureNotSupportedException, which Xamarin.Essentials does on a device
            // that cannot dial.
            HostBridge.Report("dial " + number);
        }
    }

    public enum NavigationMode { None, Default, Bicycling, Driving, Transit, Walking }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
        public NavigationMode NavigationMode { get; set; }
    }

    public static class Map
    {
        /// <summary>Reports "map LAT,LONG NAME".</summary>
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            if (location == null) throw new ArgumentNullException(nameof(location));
            if (options == null) throw new ArgumentNullException(nameof(options));
            HostBridge.Report(string.Format(CultureInfo.InvariantCulture, "map {0},{1} {2}", location.Latitude, location.Longitude, options.Name).TrimEnd());
            return Task.CompletedTask;
        }
    }
}
