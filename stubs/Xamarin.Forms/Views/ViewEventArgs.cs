// Stand-in for Xamarin.Forms: event argument types of the concrete views and items views.
using System;

namespace Xamarin.Forms
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string newTextValue) { NewTextValue = newTextValue; }
        public string NewTextValue { get; }
    }

    /// <summary>No web page is shown here, so no link is followed: the app's handler only reads these.</summary>
    public class WebNavigatingEventArgs : EventArgs
    {
        public string Url { get; }
        public bool Cancel { get; set; }
    }

    public class ItemsViewScrolledEventArgs : EventArgs { }

    public class CurrentItemChangedEventArgs : EventArgs
    {
        public CurrentItemChangedEventArgs(object currentItem) { CurrentItem = currentItem; }
        public object CurrentItem { get; }
    }
}
