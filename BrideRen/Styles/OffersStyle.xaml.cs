/*
 * Resource dictionary whose entries are defined in XAML and compiled at build time.
 */
using BrideRen.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersStyle : ResourceDictionary
    {
        public OffersStyle()
        {
            // Loads the XAML-declared entries into this dictionary; without this call it stays
            // empty.
            InitializeComponent();
        }
    }
}
