/*
 * Renders FlatButton on Android with the stock button renderer; its draw override only passes
 * through to the base, so drawing is unchanged.
 */
using AppDomain.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BrideRen.Droid.Renderers;
using Android.Graphics.Drawables;
using Android.Graphics;

[assembly: ExportRenderer(typeof(FlatButton), typeof(FlatButtonRenderer))]
namespace BrideRen.Droid.Renderers
{
    public class FlatButtonRenderer : ButtonRenderer
    {
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }
    }
}
