/*
 * Sets up the master-detail shell page: it applies a menu style from resources, hides the keyboard
 * on iOS whenever the menu opens or closes, and logs any setup exception instead of throwing it.
 */
using AppDomain.Interfaces;
using Prism.Navigation;
using Xamarin.Forms;
using AppDomain.Helpers;

namespace BrideRen.Views
{
    public partial class Main : MasterDetailPage, IMasterDetailPageOptions
    {
        public Main()
        {
			try {
                InitializeComponent();

                Style = (Style)MenuResources["MenuPageStyle"];

                if (Device.RuntimePlatform == "iOS")
                {
                    IsPresentedChanged += (sender, e) => { DependencyService.Get<IKeyboardHelper>().HideKeyboard(); };
                }
            } catch (System.Exception e) {
				Log.HandleError (e);
			}
        }

        /// <summary>
        /// Non-phone idioms keep the menu presented after navigation; phones close it.
        /// </summary>
        public bool IsPresentedAfterNavigation => Device.Idiom != TargetIdiom.Phone;
    }
}
