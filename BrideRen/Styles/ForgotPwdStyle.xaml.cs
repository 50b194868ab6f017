/*
 * Defines a compiled XAML resource dictionary whose constructor loads the styles declared in its
 * markup.
 */
using AppDomain.Converters;
using BrideRen.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPwdStyle : ResourceDictionary
    {
        public ForgotPwdStyle()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
