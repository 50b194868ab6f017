/*
 * Maps a bound bool to one of two configurable objects of type T. Converting back reports whether
 * the value equals TrueObject.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppDomain.Converters
{
    public class BooleanToObjectConverter<T> : IValueConverter
    {
        public T FalseObject { get; set; }
        public T TrueObject { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? TrueObject : FalseObject;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not equal to TrueObject converts back to false, whether it is
            // FalseObject or something unrelated.
            var item = (T)value;
            return item.Equals(TrueObject);
        }
    }
}
