/*
 * Code-behind for a XAML resource dictionary, whose constructor loads the dictionary's
 * XAML-declared resources.
 */
using Xamarin.Forms;

namespace BrideRen.Styles
{
    public partial class SurveyStyle : ResourceDictionary
    {
        public SurveyStyle()
        {
            InitializeComponent ();
        }
    }
}
