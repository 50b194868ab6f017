/*
 * Scales a bound double by a multiplier given as a string parameter and rounds the result to an
 * int. ConvertBack divides the int by the same multiplier and returns a double.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppDomain.Converters
{
    public class DoubleToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringMultiplier = parameter as string;
            var multiplier = 1.0;

            if (!string.IsNullOrEmpty(stringMultiplier))
            {
                // If the text fails to parse, TryParse sets multiplier to 0, so Convert then
                // returns 0.
                double.TryParse(stringMultiplier, out multiplier);
            }

            // Math.Round rounds halves to the even neighbour: 1.25 with parameter "2" gives 2.5,
            // which becomes 2.
            return (int)Math.Round((double)value * multiplier);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringMultiplier = parameter as string;
            var multiplier = 1.0;

            if (!string.IsNullOrEmpty(stringMultiplier))
            {
                double.TryParse(stringMultiplier, out multiplier);
            }

            return (int)value / multiplier;
        }
    }
}
