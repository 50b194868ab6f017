/*
 * Paints a GradientColorStack's background on Android as a vertical gradient from its start color
 * at the top to its end color at the bottom, drawn before the children. The colors are read once,
 * when the renderer first gets an element.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AppDomain.Controls;
using System;
using BrideRen.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;
using LinearLayout = Android.Widget.LinearLayout;

[assembly: ExportRenderer(typeof(GradientColorStack), typeof(GradientColorStackRenderer))]
namespace BrideRen.Droid.Renderers
{
    public class GradientColorStackRenderer : VisualElementRenderer<StackLayout>
    {
        private Color StartColor { get; set; }
        private Color EndColor { get; set; }

        protected override void DispatchDraw(Canvas canvas)
        {
            // The gradient runs from y 0 to the view's Height in pixels; x stays 0 at both ends,
            // so colors change only from top to bottom.
            var gradient = new LinearGradient(0, 0, 0, Height, StartColor.ToAndroid(), EndColor.ToAndroid(), Shader.TileMode.Mirror);
            var paint = new Paint
            {
                Dither = true,
            };
            paint.SetShader(gradient);
            // DrawPaint fills the whole canvas, and the base call afterwards draws the children on
            // top.
            canvas.DrawPaint(paint);
            base.DispatchDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);
            // Only the first attach reads colors, so a reused renderer keeps the first element's
            // colors.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            try
            {
                // If the element is not a GradientColorStack, gcStack is null, the exception is
                // caught, and both colors stay unset.
                var gcStack = e.NewElement as GradientColorStack;

                StartColor = gcStack.StartColor;
                EndColor = gcStack.EndColor;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
