/*
 * Backs a XAML-defined resource dictionary whose entries load when it is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles {
    public partial class SurveysStyle : global::Xamarin.Forms.ResourceDictionary {
        public SurveysStyle() {
            // Without this call, none of the XAML resources are added to the dictionary.
            this.InitializeComponent();
        }
    }
}
