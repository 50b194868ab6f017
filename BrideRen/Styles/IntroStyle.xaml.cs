/*
 * Code-behind for a resource dictionary whose entries come from its precompiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntroStyle : ResourceDictionary
    {
        public IntroStyle()
        {
            // Loads the XAML-defined resources into this dictionary at construction.
            InitializeComponent();
        }
    }
}
