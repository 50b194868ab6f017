/*
 * Gives CurvedButton on Android a rounded rectangle background built from the element's background
 * and border colors. The drawable is built only on element changes, so a later change of these
 * colors on the same element does not reach it.
 */
using AppDomain.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BrideRen.Droid.Renderers;
using Android.Graphics.Drawables;
using Android.Graphics;

[assembly: ExportRenderer(typeof(CurvedButton), typeof(CurvedButtonRenderer))]
namespace BrideRen.Droid.Renderers
{
    public class CurvedButtonRenderer : ButtonRenderer
    {
        private GradientDrawable _gradientBackground;
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            if(Control == null)
            {
                return;
            }

            _gradientBackground = new GradientDrawable();
            _gradientBackground.SetShape(ShapeType.Rectangle);
            _gradientBackground.SetColor(Element.BackgroundColor.ToAndroid());
            // The stroke width is 4 raw pixels and is not scaled for screen density.
            _gradientBackground.SetStroke(4, Element.BorderColor.ToAndroid());

            // The radius is 38 raw pixels; a button 76 pixels tall gets fully round ends.
            _gradientBackground.SetCornerRadius(38); //To have a circle button assigning half the height value of the button.
            Control.SetBackground(_gradientBackground);
        }
    }
}
