/*
 * Upper-cases bound text for display; the converter parameter is ignored.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraLio.Common
{
    /// <summary>Upper-cases the bound text (resource "LowerToUpper"; parameter "u").</summary>
    public class LowerToUpper : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses the current culture's casing; null stays null.
            return value?.ToString().ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the value unchanged, so a two-way binding writes the upper-cased text back
            // to its source.
            return value;
        }
    }
}
