/*
 * Maps an amenity key to a file image source named after it, or to null when the key is null or
 * empty.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraLio.Common
{
    /// <summary>Gives a showroom amenity's key its icon file (resource "KeyToImage"): "free-wifi" → "ic_free_wifi".</summary>
    public class KeyToImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value?.ToString();
            // The key is trimmed, lower-cased in the current culture, and hyphens and spaces
            // become underscores: " Free Wifi " gives "ic_free_wifi".
            return string.IsNullOrEmpty(key) ? null : ImageSource.FromFile("ic_" + key.Trim().ToLower().Replace('-', '_').Replace(' ', '_'));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
