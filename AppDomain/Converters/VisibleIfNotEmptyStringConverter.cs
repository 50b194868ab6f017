/*
 * Returns true when the bound string contains any non-whitespace character, for use in visibility
 * bindings. Null, empty or all-space text gives false, and a value that is not a string throws
 * InvalidCastException.
 */
using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;

namespace AppDomain.Converters
{
    public class VisibleIfNotEmptyStringConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (!string.IsNullOrWhiteSpace((string)value));
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
