/*
 * Resource dictionary whose entries come from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;


namespace BrideRen.Styles
{
    public partial class RewardsStyle : ResourceDictionary
    {
		public RewardsStyle ()
		{
			// Loads the XAML entries; without it the dictionary stays empty.
			InitializeComponent ();
		}
	}
}
