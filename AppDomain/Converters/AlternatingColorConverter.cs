/*
 * Colours alternating list rows from a bound int index. Rows at odd indices get the Color passed
 * as the parameter, and the other rows stay transparent.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDomain.Converters
{
    public class AlternatingColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = Color.Transparent;

            try
            {
                // Index 1 gives position 2, which takes the parameter colour. A non-int value or a
                // non-Color parameter throws, and the row becomes light gray.
                var position = (int) value + 1;

                if (position % 2 == 0)
                    color = (Color) parameter;
            }
            catch (Exception)
            {
                color = Color.LightGray;
            }

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
