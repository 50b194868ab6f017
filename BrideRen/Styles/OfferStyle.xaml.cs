/*
 * Backs a XAML resource dictionary compiled at build time; constructing it loads the markup's
 * resources through InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferStyle : ResourceDictionary
    {
        public OfferStyle()
        {
            InitializeComponent();
        }
    }
}
