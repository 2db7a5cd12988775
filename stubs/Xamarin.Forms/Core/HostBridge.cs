// Stand-in part: what a phone shows outside the app (toasts, shares, opened links, dialled numbers,
// alerts and action sheets) is handed to the program that plays the phone (stubs/Host, or a test).
using System;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    public static class HostBridge
    {
        /// <summary>A line the host shows, such as "open https://..." or "toast Added".</summary>
        public static Action<string> Report = line => Console.WriteLine(line);

        /// <summary>An alert or action sheet: (title, message, buttons) → the button the user answers, or null.</summary>
        public static Func<string, string, string[], Task<string>> Ask = (title, message, buttons) => Task.FromResult<string>(null);
    }
}
