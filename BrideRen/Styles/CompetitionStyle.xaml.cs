/*
 * Resource dictionary whose entries are defined in XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompetitionStyle : ResourceDictionary
    {
        public CompetitionStyle()
        {
            // Fills this dictionary with the entries from its compiled XAML.
            InitializeComponent();
        }
    }
}
