// Stand-in for Xamarin.Forms.PlatformConfiguration: On<iOS>() and the iOS page safe area (no notch on this Android-like phone).
using Xamarin.Forms.PlatformConfiguration;

namespace Xamarin.Forms
{
    public interface IConfigPlatform { }
    public interface IPlatformElementConfiguration<out TConsumer, out TElement>
        where TConsumer : IConfigPlatform where TElement : Element { }

    sealed class PlatformElementConfiguration<TConsumer, TElement> : IPlatformElementConfiguration<TConsumer, TElement>
        where TConsumer : IConfigPlatform where TElement : Element { }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class iOS : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    using FormsPage = Xamarin.Forms.Page;

    public static class Page
    {
        /// <summary>No notch or home bar outside iOS: all zero.</summary>
        public static Thickness SafeAreaInsets(this IPlatformElementConfiguration<iOS, FormsPage> config) => new Thickness(0);
    }
}
