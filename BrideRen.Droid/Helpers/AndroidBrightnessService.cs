/*
 * Android brightness service registered with the Forms dependency service. Each call copies the
 * current window's layout attributes, changes only the screen brightness, and assigns them back,
 * so other window settings are kept.
 */
using Android.App;
using Android.Views;
using AppDomain.Interfaces;
using System;
using BrideRen.Droid.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidBrightnessService))]
namespace BrideRen.Droid.Helpers
{
    public class AndroidBrightnessService : IBrightnessService
    {
        public void SetBrightness(float brightness)
        {
            try
            {
                var window = ((Activity)Forms.Context).Window;
                WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams();
                layoutParams.CopyFrom(window.Attributes);
                layoutParams.ScreenBrightness = brightness;
                window.Attributes = layoutParams;
            }
            catch (Exception ex)
            {
            }
        }

        public void SetAutoBrightness()
        {
            // A negative brightness tells Android to follow the system brightness setting rather
            // than override it.
            SetBrightness(-1f);
        }

        public void SetFullBrightness()
        {
            // 1 is the top of the 0 to 1 brightness range.
            SetBrightness(1f);
        }
    }
}
