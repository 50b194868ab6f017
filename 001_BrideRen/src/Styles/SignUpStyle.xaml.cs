using Xamarin.Forms;

namespace BrideRen.Styles
{
    public partial class SignUpStyle : ResourceDictionary
    {
        public SignUpStyle()
        {
            // Loads the XAML-defined styles; without it this dictionary stays empty.
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped()
        {

        }
    }
}
