/*
 * Registers the Android keyboard helper with the Forms dependency service; its hide call has an
 * empty body.
 */
using AppDomain.Interfaces;
using BrideRen.Droid.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(DroidKeyboardHelper))]
namespace BrideRen.Droid.Helpers
{
    public class DroidKeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
        }
    }
}
