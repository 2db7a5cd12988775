// Stand-in for Microsoft.AppCenter (.Crashes, .Analytics): only Crashes.TrackError is called; it writes to the console error stream.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    internal static class Placeholder { }
}

namespace Microsoft.AppCenter.Analytics
{
    internal static class Placeholder { }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine("error tracked: " + exception);
            if (properties != null)
                foreach (var p in properties) Console.Error.WriteLine("  " + p.Key + " = " + p.Value);
        }
    }
}
