// Boots the app through the host's set-up, against the ApiServer, with a fresh data folder per test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DorraLio.Common;
using System.Threading.Tasks;
using DorraLio.Host;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorraLio.Tests
{
    [Collection(ApiServerCollection.Name)]
    public abstract class AppTest : IDisposable
    {
        /// <summary>What the phone showed outside the app: "open URL", "share ...", "dial ...", "toast ...".</summary>
        protected readonly List<string> Reported = new List<string>();

        /// <summary>The answers the user gives to the next alerts, in order; the alerts asked are kept in Asked.</summary>
        protected readonly Queue<string> Answers = new Queue<string>();
        protected readonly List<string> Asked = new List<string>();

        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own data folder; the
        /// first favourites test relies on starting with none stored.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "dorralio-test-" + Guid.NewGuid().ToString("N"));

        protected AppTest(ApiServerFixture server)
        {
            // These hooks are static and replaced by every test's constructor. That works only
            // because the assembly disables parallel tests, so one test runs at a time.
            HostBridge.Report = line => Reported.Add(line);
            HostBridge.Ask = (title, message, buttons) =>
            {
                Asked.Add(title + ": " + message);
                // An alert with no queued answer gets null.
                return Task.FromResult(Answers.Count > 0 ? Answers.Dequeue() : null);
            };
            // Started after the hooks are set, so alerts and reports raised while the app starts
            // land in this test's lists.
            Phone.Start(data);
        }

        /// <summary>The screen's text lines without its pictures.</summary>
        protected static string Shown => string.Join("\n", Screen.Show().Split('\n').Where(line => !line.StartsWith("(image")));

        protected static TabbedPage Tabs => (TabbedPage)Phone.App.MainPage;

        /// <summary>The page on top is a <typeparamref name="TPage"/>, on tab <paramref name="tab"/>.</summary>
        protected static void AssertOnTab<TPage>(int tab)
        {
            Assert.IsType<TPage>(Phone.CurrentPage);
            Assert.Same(Tabs.Children[tab], Tabs.CurrentPage);
        }

        /// <summary>Whether SQLite holds the favourite with this id, as the app's hearts check it.</summary>
        protected static bool IsFavourite(string id) => new TableCreation().CheckFavBO(id);

        /// <summary>Opens a page on the current tab as the app's own code pushes it (on the phone's main thread),
        /// and waits until it has loaded.</summary>
        protected static void Open(Func<Page> create)
        {
            // Set so the push and its continuations are posted to Phone.Loop, as on the phone's
            // main thread, instead of running on the test thread.
            SynchronizationContext.SetSynchronizationContext(Phone.Loop);
            Phone.CurrentPage.Navigation.PushAsync(create());
            Phone.Settle();
        }

        public void Dispose()
        {
            // IOException also covers a folder that was never made (DirectoryNotFoundException); a
            // folder still in use is left behind rather than failing the test.
            try { Directory.Delete(data, true); } catch (IOException) { }
        }
    }
}
