// Stand-in for Microsoft.AppCenter (.Crashes, .Analytics): the app only imports the namespaces (no member is called), so each holds a placeholder.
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
    internal static class Placeholder { }
}
