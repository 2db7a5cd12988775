// Stand-in for PCLStorage: the app only imports the namespace (no member is called), so it holds a placeholder.
namespace PCLStorage
{
    internal static class Placeholder { }
}
