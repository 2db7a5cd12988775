// Stand-in for Stormlion.PhotoBrowser (with the members of the app's fork): Show() hands the photos to the host.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Stormlion.PhotoBrowser
{
    public class Photo
    {
        public string URL { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string VideoURL { get; set; }
    }

    public class PhotoBrowser
    {
        public List<Photo> Photos { get; set; }
        public int StartIndex { get; set; }
        public Action<int> ActionButtonPressed { get; set; }
        public bool EnableGrid { get; set; }
        public bool iOS_ZoomPhotosToFill { get; set; }
        public string PageTitle { get; set; }
        public string PageTitleFont { get; set; }
        public double PageTitleFontSize { get; set; }
        public string ImageTitleFont { get; set; }
        public double ImageTitleFontSize { get; set; }
        public string ImageSubtitleFont { get; set; }
        public double ImageSubtitleFontSize { get; set; }
        public string CountSummaryFont { get; set; }
        public double CountSummaryFontSize { get; set; }

        /// <summary>The browser on screen (the last shown and not closed), or null.</summary>
        public static PhotoBrowser Current { get; private set; }

        /// <summary>Opens the browser: reports "photos [PAGE TITLE: ]0 TITLE URL | 1* TITLE URL video VIDEOURL | ...",
        /// one entry per photo, "*" marking the photo shown first (StartIndex).</summary>
        public void Show()
        {
            Current = this;
            var entries = (Photos ?? new List<Photo>()).Select((p, i) => $"{i}{(i == StartIndex ? "*" : "")} {p.Title} {p.URL}"
                + (string.IsNullOrEmpty(p.VideoURL) ? "" : " video " + p.VideoURL));
            HostBridge.Report("photos " + (string.IsNullOrEmpty(PageTitle) ? "" : PageTitle + ": ") + string.Join(" | ", entries));
        }

        public static void Close()
        {
            if (Current == null) return;
            Current = null;
            HostBridge.Report("photos closed");
        }
    }
}
