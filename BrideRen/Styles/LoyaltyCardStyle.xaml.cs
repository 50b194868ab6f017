/*
 * Code-behind for a resource dictionary whose entries come from XAML.
 */
using Xamarin.Forms;

namespace BrideRen.Styles {
    public partial class LoyaltyCardStyle : ResourceDictionary {
        public LoyaltyCardStyle() {
            // Loads the XAML entries; skipping this leaves the dictionary empty.
            InitializeComponent();
        }
    }
}
