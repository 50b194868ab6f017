using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// A label the platform renderer draws on a rounded background of CurvedBackgroundColor, with
    /// corners of CurvedCornerRadius (in dp).
    /// </summary>
    public class CurvedLabel : Label
    {
        public static readonly BindableProperty CurvedBackgroundColorProperty =
            BindableProperty.Create("CurvedBackgroundColor", typeof(Color), typeof(CurvedLabel), Color.Default);

        public Color CurvedBackgroundColor
        {
            get { return (Color)GetValue(CurvedBackgroundColorProperty); }
            set { SetValue(CurvedBackgroundColorProperty, value); }
        }

        public static readonly BindableProperty CurvedCornerRadiusProperty =
            BindableProperty.Create("CurvedCornerRadius", typeof(double), typeof(CurvedLabel), 0d);

        public double CurvedCornerRadius
        {
            get { return (double)GetValue(CurvedCornerRadiusProperty); }
            set { SetValue(CurvedCornerRadiusProperty, value); }
        }
    }
}
