/*
 * Resource dictionary whose XAML-defined styles are compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionsStyle : ResourceDictionary
    {
        public TransactionsStyle()
        {
            // Without this call the dictionary holds none of its XAML resources.
            InitializeComponent();
        }
    }
}
