/*
 * Code-behind for a XAML-compiled resource dictionary, whose constructor loads the styles the XAML
 * declares.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersReserveStyle : ResourceDictionary
    {
        public OffersReserveStyle()
        {           
           // Without this call the dictionary stays empty.
           InitializeComponent();
           
        }  
    }
}
