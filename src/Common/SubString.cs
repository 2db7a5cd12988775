using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraLio.Common
{
    /// <summary>The short form of a description, as plain text (resource "SubString"): the "Read more" teaser.</summary>
    public class SubString : IValueConverter
    {
        public const int MaxLength = 120;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = HtmlLabelConverter.PlainText(value?.ToString());
            return text.Length <= MaxLength ? text : text.Substring(0, MaxLength).TrimEnd() + "...";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
