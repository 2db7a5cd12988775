// Stand-in for FFImageLoading.Forms (CachedImage, ImageSourceConverter); FFImageLoading, .Transformations and .Work are only imported.
using System;
using Xamarin.Forms;

namespace FFImageLoading
{
    internal static class Placeholder { }
}

namespace FFImageLoading.Transformations
{
    internal static class Placeholder { }
}

namespace FFImageLoading.Work
{
    internal static class Placeholder { }
}

namespace FFImageLoading.Forms
{
    /// <summary>An image loaded through a cache. Upstream it derives from View; here from Image, whose Source and Aspect
    /// (and their properties) it shares, so that it is shown as the image it is. No pixels, so nothing is loaded or cached.</summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty CacheDurationProperty = BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImage));
        public static readonly BindableProperty RetryCountProperty = BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage), 3);
        public static readonly BindableProperty RetryDelayProperty = BindableProperty.Create(nameof(RetryDelay), typeof(int), typeof(CachedImage), 250);

        public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
        public ImageSource ErrorPlaceholder { get => (ImageSource)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }
        public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
        public TimeSpan? CacheDuration { get => (TimeSpan?)GetValue(CacheDurationProperty); set => SetValue(CacheDurationProperty, value); }
        public int RetryCount { get => (int)GetValue(RetryCountProperty); set => SetValue(RetryCountProperty, value); }
        /// <summary>Milliseconds between retries.</summary>
        public int RetryDelay { get => (int)GetValue(RetryDelayProperty); set => SetValue(RetryDelayProperty, value); }
    }

    /// <summary>A file name or an absolute address → ImageSource, as Xamarin.Forms' own converter does.</summary>
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => string.IsNullOrWhiteSpace(value) ? null : (ImageSource)value.Trim();
    }
}
