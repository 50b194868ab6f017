/*
 * Backs a XAML-defined resource dictionary, which loads its entries when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    public partial class MessageStyle : Xamarin.Forms.ResourceDictionary
    {
        public MessageStyle()
        {
            // Loads the entries declared in the paired XAML into this dictionary.
            InitializeComponent();
        }
    }
}
