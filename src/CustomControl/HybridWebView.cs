using System;
using Xamarin.Forms;

namespace DorraLio.CustomControl
{
    /// <summary>
    /// A WebView whose page can call back into the app through the action registered with RegisterAction.
    /// </summary>
    public class HybridWebView : WebView
    {
        Action<string> action;

        /// <summary>
        /// Keeps a single callback: each call replaces the one held before, and null clears it.
        /// </summary>
        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }
    }
}
