/*
 * Turns literal backslash-n sequences in a bound value's text into platform newlines for display.
 * A null value becomes an empty string.
 */
using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;

namespace AppDomain.Converters
{
    public class LineBreakConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }

            // The spaced form is replaced first so the spaces around it are dropped: "a \n b"
            // becomes the two lines "a" and "b".
            return value.ToString().Replace(" \\n ", Environment.NewLine).Replace("\\n", Environment.NewLine);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
