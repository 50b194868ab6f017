/*
 * Compiled-XAML resource dictionary whose entries come from its paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesStyle : ResourceDictionary
    {
        public MessagesStyle()
        {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
