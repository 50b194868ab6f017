/*
 * Inverts a bound bool in both directions, so a two-way binding stays consistent. A null value or
 * a value that is not a bool throws when it is unboxed.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppDomain.Converters
{
    public class BooleanNegationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
