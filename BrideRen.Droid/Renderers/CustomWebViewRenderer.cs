/*
 * Replaces the renderer of every Forms WebView on Android. It turns on JavaScript, turns off
 * multiple windows, and installs a client that sets the Forms view's requested height to the
 * loaded page's content height.
 */
using Android.Content;
using Android.Webkit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BrideRen.Droid.Renderers;
using System.Threading.Tasks;
using Android.OS;

[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(CustomWebViewRenderer))]
namespace BrideRen.Droid.Renderers
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.Settings.SetSupportMultipleWindows(false);
                Control.Settings.JavaScriptEnabled = true;
                // The client keeps the new element so it can set that element's HeightRequest
                // after each page load.
                Control.SetWebViewClient(new WebviewAutoHeight(this, e.NewElement));
            }
        }
    }

    public class WebviewExternalBrowser : WebChromeClient
    {
        public override bool OnCreateWindow(Android.Webkit.WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
        {
            // A non-dialog request returns true without using resultMsg; dialog requests get the
            // base behavior.
            if (!isDialog)
            {
                return true;
            }
            return base.OnCreateWindow(view, isDialog, isUserGesture, resultMsg);
        }

    }

    /// <summary>
    /// Derives from the Forms client, whose OnPageFinished (called last below) raises the element's
    /// Navigated.
    /// </summary>
    class WebviewAutoHeight : FormsWebViewClient
    {
        Xamarin.Forms.WebView webView;

        public WebviewAutoHeight(WebViewRenderer renderer, Xamarin.Forms.WebView webView) : base(renderer)
        {
            this.webView = webView;
        }
        public async override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            if (webView != null)
            {
                // ContentHeight can still be 0 when the page reports finished. The loop polls up
                // to 10 times at 100 ms, about one second, then uses whatever height it has, even
                // 0.
                int i = 10;
                while (view.ContentHeight == 0 && i-- > 0)
                    await Task.Delay(100);

                webView.HeightRequest = view.ContentHeight;
            }
            // This runs after the wait, so the base handling can come up to a second after the
            // page finished.
            base.OnPageFinished(view, url);
        }
    }


}
