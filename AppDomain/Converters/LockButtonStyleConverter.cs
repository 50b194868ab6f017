/*
 * Picks a button colour from application resources by lock state. The bound bool selects the
 * Locked or UnLocked resource set, and the string parameter selects which colour. An unknown
 * parameter leaves the colour transparent. A missing resource key or a value that is not a bool is
 * logged through Log.HandleError and yields light gray.
 */
using AppDomain.Helpers;
using System;

namespace AppDomain.Converters
{
    using System;
    using System.Globalization;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public class LockButtonStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = Color.Transparent;

            try
            {
                var boolValue = (bool)value;
                var stringValue = parameter as string;

                if (boolValue)
                {
                    // When the button is locked, both background variants use the same resource.
                    // Only the unlocked state tells "backgroundcolor2" apart.
                    if (stringValue == "backgroundcolor" || stringValue == "backgroundcolor2")
                    {
                        color = (Color)Application.Current.Resources["LockedBtnBackgroundColor"];
                    }

                    if (stringValue == "textcolor")
                    {
                        color = (Color)Application.Current.Resources["LockedBtnTextColor"];
                    }
                }
                else
                {
                    // These checks are separate ifs rather than else-ifs, but the parameter can
                    // match at most one of them.
                    if (stringValue == "backgroundcolor")
                    {
                        color = (Color)Application.Current.Resources["UnLockedBtnBackgroundColor"];
                    }

                    if (stringValue == "backgroundcolor2")
                    {
                        color = (Color)Application.Current.Resources["UnLockedBtnBackgroundColor2"];
                    }

                    if (stringValue == "textcolor")
                    {
                        color = (Color)Application.Current.Resources["UnLockedBtnTextColor"];
                    }
                }
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                color = Color.LightGray;
            }

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Ignores its input and always returns light gray.
            return Color.LightGray;
        }
    }
}
