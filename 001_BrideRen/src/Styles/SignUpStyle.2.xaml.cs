using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpStyle : ResourceDictionary
    {
        /// <summary>
        /// Code-behind for XAML; InitializeComponent must run before resources are read.
        /// </summary>
        public SignUpStyle()
        {
            InitializeComponent();
        }
    }
}
