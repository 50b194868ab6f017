using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignUpStyle : ResourceDictionary
	{
		/// <summary>
		/// Code-behind for the XAML resource dictionary holding sign-up styles.
		/// </summary>
		public SignUpStyle ()
		{
			// Loads the XAML-declared styles; without it the dictionary stays empty.
			InitializeComponent ();
		}
	}
}
