// Stand-in for the Android project's platform services: toasts, version, rating and the SQLite file.
using System;
using System.IO;
using System.Reflection;
using DorraLio.Common;
using DorraLio.CustomControl;
using DorraLio.DependencyInterface;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DorraLio.Host
{
    public class Message : IMessage
    {
        /// <summary>
        /// Long and short alerts become the same reported line here, whereas an Android toast shows
        /// on screen for a longer or shorter time.
        /// </summary>
        public void LongAlert(string message) => HostBridge.Report("toast " + message);

        public void ShortAlert(string message) => HostBridge.Report("toast " + message);
    }

    public class PlatformAPIs : IPlatformAPIs
    {
        public string PackageName => "com.dorralio.app";

        public string GetVersionNumber() => typeof(App).Assembly.GetName().Version.ToString(3);

        public Point GetCoordinates(VisualElement visualElement) => new Point(visualElement.X, visualElement.Y);

        public void HideKeyboard() { }
    }

    public class AppRating : IAppRating
    {
        public void RateApp() => Launcher.OpenAsync("https://play.google.com/store/apps/details?id=com.dorralio.app");
    }

    public class SQLiteDB : ISQLiteDB
    {
        /// <summary>The app's data folder on this "phone".</summary>
        public static string Folder = "data";

        public SQLiteAsyncConnection GetConnection()
        {
            Directory.CreateDirectory(Folder);
            return new SQLiteAsyncConnection(Path.Combine(Folder, "DorraLio.db3"));
        }
    }
}
