// Stand-in for Xamarin.Forms.Platform.Android's renderer bases and stock renderers: the members the Android
// project calls. A renderer gets its element through SetElement (the stand-in platform, Screen, calls it) and
// keeps its native stand-in view in step with the element's text and web source.
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms.Internals;
using AButton = Android.Widget.Button;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using AWebView = Android.Webkit.WebView;
using EditText = Android.Widget.EditText;
using TextView = Android.Widget.TextView;
using ViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>What the platform knows of a renderer: its element and its native view.</summary>
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class FormsViewGroup : ViewGroup
    {
        public FormsViewGroup(Context context) : base(context) { }
    }

    public class FormsEditText : EditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use VisualElementRenderer(Context) instead.")]
        protected VisualElementRenderer() : this(Forms.Context) { }

        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null) element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() { }

        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected abstract TNativeView CreateNativeControl();

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            // Here the base creates Control as soon as an element first arrives; in Xamarin.Forms
            // each renderer builds its control and hands it to SetNativeControl.
            if (e.NewElement != null && Control == null) Control = CreateNativeControl();
        }
    }

    /// <summary>Keeps a text view's text that of the element's Text property.</summary>
    public abstract class TextRenderer<TView, TNativeView> : ViewRenderer<TView, TNativeView> where TView : View where TNativeView : TextView
    {
        readonly BindableProperty _text;

        [Obsolete]
        protected TextRenderer(BindableProperty text) { _text = text; }

        protected TextRenderer(Context context, BindableProperty text) : base(context) { _text = text; }

        /// <summary>The text the native view shows.</summary>
        protected virtual string NativeText => (string)Element.GetValue(_text);

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null) Control.Text = NativeText;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == _text.PropertyName) Control.Text = NativeText;
        }
    }

    /// <summary>
    /// Only the text follows the element here; the entry renderer of Xamarin.Forms also applies
    /// placeholder, colours, font, keyboard and alignment.
    /// </summary>
    public class EntryRenderer : TextRenderer<Entry, FormsEditText>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use EntryRenderer(Context) instead.")]
        public EntryRenderer() : base(Entry.TextProperty) { }

        public EntryRenderer(Context context) : base(context, Entry.TextProperty) { }

        /// <summary>An edit text with the stock underline background.</summary>
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context) { Background = new Drawable() };
    }

    /// <summary>
    /// As with the entry, only the text is kept; Xamarin.Forms also applies the button's colours,
    /// font, border and image.
    /// </summary>
    public class ButtonRenderer : TextRenderer<Button, AButton>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ButtonRenderer(Context) instead.")]
        public ButtonRenderer() : base(Button.TextProperty) { }

        public ButtonRenderer(Context context) : base(context, Button.TextProperty) { }

        protected override AButton CreateNativeControl() => new AButton(Context) { Background = new Drawable() };
    }

    /// <summary>
    /// Xamarin.Forms' label renderer also applies colour, font, alignment and line breaking; here
    /// only the text is shown.
    /// </summary>
    public class LabelRenderer : TextRenderer<Label, TextView>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use LabelRenderer(Context) instead.")]
        public LabelRenderer() : base(Label.TextProperty) { }

        public LabelRenderer(Context context) : base(context, Label.TextProperty) { }

        protected override TextView CreateNativeControl() => new TextView(Context);

        /// <summary>A label with formatted text shows its spans' text, as Android's TextView shows it.</summary>
        protected override string NativeText => Element.FormattedText == null ? Element.Text : string.Concat(Element.FormattedText.Spans.Select(s => s.Text));

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.FormattedTextProperty.PropertyName) Control.Text = NativeText;
        }
    }

    /// <summary>The client the web view renderer gives its native view: a finished page raises the element's Navigated.</summary>
    public class FormsWebViewClient : global::Android.Webkit.WebViewClient
    {
        readonly WebViewRenderer _renderer;

        public FormsWebViewClient(WebViewRenderer renderer) { _renderer = renderer; }

        public override void OnPageFinished(AWebView view, string url)
        {
            // The result is always Success here; Xamarin.Forms reports Failure when a load error
            // was received for the page.
            if (_renderer.Element is IWebViewController element)
                element.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, WebNavigationResult.Success));
        }
    }

    /// <summary>Loads the element's source in the native web view, again when the source changes.</summary>
    public class WebViewRenderer : ViewRenderer<WebView, AWebView>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use WebViewRenderer(Context) instead.")]
        public WebViewRenderer() { }

        public WebViewRenderer(Context context) : base(context) { }

        protected override AWebView CreateNativeControl() => new AWebView(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control.WebViewClient == null) Control.SetWebViewClient(new FormsWebViewClient(this));
            Load();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName) Load();
        }

        void Load()
        {
            switch (Element.Source)
            {
                case UrlWebViewSource url:
                    Control.LoadUrl(url.Url);
                    break;
                case HtmlWebViewSource html:
                    // A null BaseUrl is passed on as it is; Xamarin.Forms puts the app's asset
                    // folder in its place.
                    Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
                    break;
            }
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self)
            => new AColor(Byte(self.R), Byte(self.G), Byte(self.B), Byte(self.A));

        // Color.Default has components of -1: it comes out transparent black.
        static byte Byte(double component) => (byte)Math.Round(Math.Max(0, Math.Min(1, component)) * 255);
    }

    public static class ViewExtensions
    {
        public static void SetBackground(this AView view, Drawable drawable) => view.Background = drawable;
    }
}
