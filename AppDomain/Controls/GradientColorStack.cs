/*
 * Declares only the StartColor and EndColor bindable properties, both defaulting to Color.Default.
 * The shared code stores them and does nothing else with them.
 */
using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// A stack the platform renderer paints with a top-to-bottom gradient from StartColor to
    /// EndColor.
    /// </summary>
    public class GradientColorStack : StackLayout
    {
        public static readonly BindableProperty StartColorProperty =
            BindableProperty.Create("StartColor", typeof(Color), typeof(GradientColorStack), Color.Default);

        public Color StartColor
        {
            get { return (Color)GetValue(StartColorProperty); }
            set { SetValue(StartColorProperty, value); }
        }

        public static readonly BindableProperty EndColorProperty =
            BindableProperty.Create("EndColor", typeof(Color), typeof(GradientColorStack), Color.Default);

        public Color EndColor
        {
            get { return (Color)GetValue(EndColorProperty); }
            set { SetValue(EndColorProperty, value); }
        }
    }
}
