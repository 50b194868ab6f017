/*
 * Code-behind that fills a resource dictionary from its paired XAML.
 */
using Xamarin.Forms;

namespace BrideRen.Styles
{
    public partial class OfferReserveStyle : ResourceDictionary
    {
        public OfferReserveStyle()
        {
            // Loads the resources declared in the XAML into this dictionary.
            InitializeComponent();
        }
    }
}
