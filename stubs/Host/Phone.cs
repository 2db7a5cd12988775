// Stand-in for the phone: starts the app as the Android activity does (Forms.Init, the platform services,
// LoadApplication) on a phone-sized screen, and runs its main thread. The tests start the app through it too.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DorraLio.Common;
using DorraLio.CustomControl;
using DorraLio.DependencyInterface;
using Xamarin.Forms;

namespace DorraLio.Host
{
    public static class Phone
    {
        /// <summary>A phone-sized screen in device-independent units (1080 x 2340 pixels at density 2.75).</summary>
        public const double ScreenWidth = 1080 / 2.75, ScreenHeight = 2340 / 2.75;

        public static MainLoop Loop { get; private set; }

        public static App App { get; private set; }

        /// <summary>Starts the app with its SQLite file in <paramref name="dataFolder"/>, and waits until its first page has loaded.</summary>
        public static App Start(string dataFolder)
        {
            HttpWatch.Start();
            Loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(Loop);
            Forms.Init();
            DependencyService.Register<IMessage, Message>();
            DependencyService.Register<IPlatformAPIs, PlatformAPIs>();
            DependencyService.Register<IAppRating, AppRating>();
            SQLiteDB.Folder = dataFolder;
            DependencyService.Register<ISQLiteDB, SQLiteDB>();
            App.screen_width = ScreenWidth;
            App.screen_height = ScreenHeight;
            App = new App();
            App.SetScreenSize(ScreenWidth, ScreenHeight);
            Application.LoadApplication(App);
            Settle();
            return App;
        }

        /// <summary>Runs the main thread until the app has been quiet for a moment: no server call in flight (an answer
        /// counts until its body is read) before and after <paramref name="quietSeconds"/> with nothing queued, no spinner running on screen.</summary>
        public static void Settle(double quietSeconds = 0.3)
        {
            SynchronizationContext.SetSynchronizationContext(Loop);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.Elapsed < TimeSpan.FromSeconds(20))
            {
                bool calling = HttpWatch.InFlight > 0;
                if (!Loop.RunOne(TimeSpan.FromSeconds(quietSeconds)) && !calling && HttpWatch.InFlight == 0 && !Spinning(CurrentPage))
                    return;
            }
        }

        static bool Spinning(Element element) =>
            element is ActivityIndicator spinner ? spinner.IsRunning && spinner.IsVisible
            : !(element is VisualElement visual && !visual.IsVisible) && element.LogicalChildren.Any(Spinning);

        /// <summary>The page on top: a popup, a modal page, or the current page of the current tab.</summary>
        public static Page CurrentPage
        {
            get
            {
                var popup = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.LastOrDefault();
                if (popup != null)
                    return popup;
                Page page = App.TopPage;
                while (true)
                {
                    if (page is TabbedPage tabs)
                        page = tabs.CurrentPage;
                    else if (page is NavigationPage navigation)
                        page = navigation.CurrentPage;
                    else
                        return page;
                }
            }
        }
    }
}
