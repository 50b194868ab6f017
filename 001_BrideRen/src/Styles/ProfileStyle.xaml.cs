using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileStyle : ResourceDictionary
    {
        /// <summary>
        /// Instantiated directly (e.g. merged in App.xaml), so XAML must load here.
        /// </summary>
        public ProfileStyle()
        {
            // Without this call the dictionary stays empty and no styles resolve.
            InitializeComponent();
        }
    }
}
