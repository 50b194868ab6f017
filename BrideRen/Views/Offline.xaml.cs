/*
 * Shows a page without a navigation bar that ignores the hardware back button, so back presses
 * cannot leave it.
 */
namespace BrideRen.Views {
    using Prism.Navigation;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class Offline : global::Xamarin.Forms.ContentPage {
        
        public Offline() {
            this.InitializeComponent();
            global::Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }
        
        protected override bool OnBackButtonPressed() {
            // Returning true marks the press as handled, so the page is not popped.
            return true;
        }
    }
}
