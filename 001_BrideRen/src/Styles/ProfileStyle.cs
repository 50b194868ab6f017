using Xamarin.Forms;

namespace BrideRen.Styles
{
    /// <summary>
    /// Represents a dictionary of resource items.
    /// </summary>
    public partial class ProfileStyle : ResourceDictionary
    {
        /// <summary>
        /// Factory runs per templated control, so each control gets its own ContentPresenter
        /// instance.
        /// </summary>
        private static readonly ControlTemplate ContentPresenterTemplate =
            new ControlTemplate(() => new ContentPresenter());
    }
}
