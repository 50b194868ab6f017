/*
 * Picks a grid row height from the length of a bound string: more than 37 characters gives 110,
 * anything else gives 130.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppDomain.Converters
{
    public class PointsBoxGridRowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var rowHeight = 130;

            try
            {
                // A null or non-string value throws, and the exception is swallowed, so the height
                // stays 130. A 38-character string gives 110.
                if (((string)value).Length > 37)
                {
                    rowHeight = 110;
                }
            }
            catch (Exception)
            {
            }

            return rowHeight;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
