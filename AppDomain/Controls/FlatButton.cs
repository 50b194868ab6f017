using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// A button with its own platform renderer.
    /// </summary>
    public class FlatButton : Button
    {
    }
}
