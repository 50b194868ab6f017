/*
 * Backs a resource dictionary whose entries come from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeStyle : ResourceDictionary
    {
        public HomeStyle()
        {
            // Fills this dictionary from its XAML; without this call it stays empty.
            InitializeComponent();
        }
    }
}
