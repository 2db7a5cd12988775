// Stand-in for Xamarin.Forms: Image and the image sources (file, uri, font glyph). No pixels: a source keeps
// its file name, address or glyph, and ToString() gives it (what the host shows).
using System;

namespace Xamarin.Forms
{
    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image));
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(Image), Aspect.AspectFit);

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromUri(Uri uri)
        {
            if (uri != null && !uri.IsAbsoluteUri) throw new ArgumentException("uri is relative");
            return new UriImageSource { Uri = uri };
        }

        public static implicit operator ImageSource(string source)
            => source == null ? null
             : Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
    }

    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource));
        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
        public override string ToString() => File;
    }

    public sealed class UriImageSource : ImageSource
    {
        /// <summary>
        /// This property has no validation, so a relative Uri set on it directly is kept; only
        /// FromUri checks. The library's UriProperty rejects a relative Uri with ArgumentException.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(UriImageSource));
        public Uri Uri { get => (Uri)GetValue(UriProperty); set => SetValue(UriProperty, value); }
        public override string ToString() => Uri?.ToString();
    }

    public class FontImageSource : ImageSource
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(FontImageSource), default(Color));
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(FontImageSource));
        public static readonly BindableProperty GlyphProperty = BindableProperty.Create(nameof(Glyph), typeof(string), typeof(FontImageSource));
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(double), typeof(FontImageSource), 30d);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public string Glyph { get => (string)GetValue(GlyphProperty); set => SetValue(GlyphProperty, value); }
        public double Size { get => (double)GetValue(SizeProperty); set => SetValue(SizeProperty, value); }
        public override string ToString() => "glyph " + Glyph;
    }

    public sealed class ImageSourceConverter : TypeConverter
    {
        /// <summary>
        /// Null or blank text gives null here, and other text is trimmed first. The library's
        /// converter throws InvalidOperationException for null and makes an untrimmed file source
        /// from blank text.
        /// </summary>
        public override object ConvertFromInvariantString(string value) => string.IsNullOrWhiteSpace(value) ? null : (ImageSource)value.Trim();
    }
}
