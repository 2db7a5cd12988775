using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraLio.Common
{
    /// <summary>Sizes a favourite icon as a share of the tile's width (resource "FavImgConvert"; parameter "0.19").</summary>
    public class FavImgConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double width = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            double share = double.Parse(parameter?.ToString() ?? "1", CultureInfo.InvariantCulture);
            return width > 0 ? width * share : -1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
