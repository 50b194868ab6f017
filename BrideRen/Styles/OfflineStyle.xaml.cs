/*
 * Code-behind of a XAML resource dictionary, filled from its markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    public partial class OfflineStyle : ResourceDictionary
    {
        public OfflineStyle()
        {
            // Loads the XAML resources; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
