/*
 * Code-behind for a Xamarin.Forms resource dictionary defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
	public partial class FindStoreStyle : global::Xamarin.Forms.ResourceDictionary
	{
		
		/// <summary>
		/// InitializeComponent loads the resources declared in the XAML markup.
		/// </summary>
		public FindStoreStyle () => this.InitializeComponent ();
	}
}
