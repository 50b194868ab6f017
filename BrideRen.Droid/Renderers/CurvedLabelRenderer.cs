/*
 * Gives CurvedLabel on Android a rounded, filled background whose fill and border both use
 * CurvedBackgroundColor. Its corner radius comes from CurvedCornerRadius, read in
 * density-independent units and converted to pixels. The drawable is built only when the element
 * changes.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AppDomain.Controls;
using System;
using BrideRen.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CurvedLabel), typeof(CurvedLabelRenderer))]
namespace BrideRen.Droid.Renderers
{
    public class CurvedLabelRenderer : LabelRenderer
    {
        private GradientDrawable _gradientBackground;
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            var element = (CurvedLabel)Element;

            // A label attached without text keeps its stock background, and setting text later
            // does not add the shape, since only element changes run this code.
            if (element == null || element.Text == null)
            {
                return;
            }

            _gradientBackground = new GradientDrawable();
            _gradientBackground.SetShape(ShapeType.Rectangle);
            _gradientBackground.SetColor(element.CurvedBackgroundColor.ToAndroid());
            // The stroke uses the fill color, so it widens the shape by 4 pixels without showing a
            // separate border.
            _gradientBackground.SetStroke(4, element.CurvedBackgroundColor.ToAndroid());

            //To have a circle button assigning half the height value of the button.
            _gradientBackground.SetCornerRadius(CurvedLabelRenderer.DpToPixels(Context, Convert.ToSingle(element.CurvedCornerRadius)));

            Control.SetBackground(_gradientBackground);
        }

        /// <summary>
        /// Scales by the screen density; for example, 10 dp on a density of 2.0 gives 20 pixels.
        /// </summary>
        public static float DpToPixels(Context context, float valueInDp)
        {
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, context.Resources.DisplayMetrics);
        }
    }
}
