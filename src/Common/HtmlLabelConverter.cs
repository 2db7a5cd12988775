/*
 * Turns HTML text into a single-span FormattedString. PlainText maps paragraph ends and br tags to
 * newlines, strips the markup with HtmlAgilityPack and decodes entities.
 */
using System;
using System.Globalization;
using HtmlAgilityPack;
using Xamarin.Forms;

namespace DorraLio.Common
{
    /// <summary>Shows an HTML description as a label's formatted text (resource "HtmlLabelConverter").</summary>
    public class HtmlLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var formatted = new FormattedString();
            formatted.Spans.Add(new Span { Text = PlainText(value?.ToString()) });
            return formatted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public static string PlainText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            var doc = new HtmlDocument();
            // Newlines go in before parsing because InnerText joins text nodes with no whitespace;
            // "<p>a</p><p>b</p>" becomes "a\nb" after Trim. Only these exact lowercase spellings
            // are matched.
            doc.LoadHtml(html.Replace("</p>", "</p>\n").Replace("<br>", "\n").Replace("<br/>", "\n").Replace("<br />", "\n"));
            return HtmlEntity.DeEntitize(doc.DocumentNode.InnerText).Trim();
        }
    }
}
