/*
 * A Xamarin.Forms resource dictionary whose entries come from its paired XAML, compiled at build
 * time.
 */
using BrideRen.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class CompetitionsStyle : ResourceDictionary {
        public CompetitionsStyle () {
            // Loads the XAML-declared entries into this dictionary; without this call it stays
            // empty.
            InitializeComponent ();
        }
    }
}
