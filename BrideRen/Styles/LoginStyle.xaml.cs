/*
 * Code-behind for a XAML resource dictionary that is compiled at build time.
 */
using AppDomain.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BrideRen.Resources;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginStyle : ResourceDictionary
    {
        public LoginStyle()
        {
            // Loads the entries declared in the XAML; without this call the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}
