/*
 * Renders NumericEntry on Android as the stock entry with its background drawable cleared; no
 * other native setting is changed here.
 */
using AppDomain.Controls;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BrideRen.Droid.Renderers;
using Android.Views.InputMethods;
using AppDomain;

[assembly: ExportRenderer(typeof(NumericEntry), typeof(NumericEntryRenderer))]
namespace BrideRen.Droid.Renderers
{
    public class NumericEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Runs only on the first attach, and the reused native control keeps the cleared
            // background.
            if (e.OldElement == null)
            {
                Control.Background = null; //Remove XF stock background
            }
        }
    }
}
