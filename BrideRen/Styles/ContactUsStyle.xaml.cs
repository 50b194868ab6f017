/*
 * Code-behind for a resource dictionary defined in XAML.
 */
using Xamarin.Forms;


namespace BrideRen.Styles
{
    public partial class ContactUsStyle : ResourceDictionary
    {
        public ContactUsStyle()
        {
            // Loads the paired XAML's resources into this dictionary.
            InitializeComponent();
        }
    }
}
