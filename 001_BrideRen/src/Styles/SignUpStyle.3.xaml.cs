using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using BrideRen.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
	[XamlFilePath("Styles\\SignUpStyle.xaml")]
	public partial class SignUpStyle : ResourceDictionary
	{
		/// <summary>
		/// Code-behind for a XAML resource dictionary; the style entries come from the paired XAML
		/// file.
		/// </summary>
		public SignUpStyle()
		{
			// Loads the XAML entries into this dictionary; without it, the dictionary stays empty.
			InitializeComponent();
		}
	}
}
