using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// The web view the message page shows a message's HTML in.
    /// </summary>
    public class CustomWebView : WebView
    {
    }
}
