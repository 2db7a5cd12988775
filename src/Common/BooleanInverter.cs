using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraLio.Common
{
    /// <summary>Shows a view when the bound flag is false (resource "BooleanInverter").</summary>
    public class BooleanInverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }
    }
}
