// Stand-in for Mono.Android's views, widgets, text, web view, media and animation types: the members the
// Android project calls. Views keep their state (background, size, text, keyboard action, window brightness,
// loaded page) so that what the app's renderers and helpers did can be read back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context @base) : base(@base) { }
    }

    public class View : Java.Lang.Object
    {
        int _left, _top, _right, _bottom;

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public Drawable Background { get; set; }
        public int Width => _right - _left;
        public int Height => _bottom - _top;

        /// <summary>Places the view, in pixels of its parent.</summary>
        public void Layout(int l, int t, int r, int b)
        {
            _left = l; _top = t; _right = r; _bottom = b;
        }

        /// <summary>Draws the view, then its children, on the canvas.</summary>
        public void Draw(Canvas canvas)
        {
            OnDraw(canvas);
            DispatchDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
    }

    public sealed class Window : Java.Lang.Object
    {
        readonly WindowManagerLayoutParams _attributes = new WindowManagerLayoutParams();

        public WindowManagerLayoutParams Attributes
        {
            get => _attributes;
            set => _attributes.CopyFrom(value);
        }
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        /// <summary>0 to 1; negative: the system's brightness.</summary>
        public float ScreenBrightness { get; set; } = -1f;

        public void CopyFrom(WindowManagerLayoutParams o) => ScreenBrightness = o.ScreenBrightness;
    }

    public class KeyEvent : Java.Lang.Object
    {
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
    }
}

namespace Android.Text
{
    public interface ISpanned : ICharSequence
    {
    }

    public static class Html
    {
        /// <summary>The text of an HTML fragment: tags dropped, entities decoded, white space collapsed, breaks and blocks as new lines.</summary>
        public static ISpanned FromHtml(string source)
        {
            var text = Regex.Replace(source, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</?(li|tr)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</?(p|div|h[1-6]|ul|ol|table|blockquote)\b[^>]*>", "\n\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            text = Regex.Replace(text, @" *\n *", "\n");
            text = Regex.Replace(text, @"\n{3,}", "\n\n");
            return new Spanned(text.Trim('\n', ' '));
        }

        sealed class Spanned : Java.Lang.Object, ISpanned
        {
            readonly string _text;

            public Spanned(string text) { _text = text; }

            public override string ToString() => _text;
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        ICharSequence _text = new Chars("");

        public TextView(Context context) : base(context) { }

        public enum BufferType
        {
            Normal,
            Spannable,
            Editable,
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled; ActionId = actionId; Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public string Text
        {
            get => _text.ToString();
            set => SetText(new Chars(value ?? ""), BufferType.Normal);
        }

        public ICharSequence TextFormatted => _text;
        public BufferType TextBufferType { get; private set; }

        public ImeAction ImeOptions { get; set; }
        public string ImeActionLabel { get; private set; }
        public ImeAction ImeActionId { get; private set; }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetText(ICharSequence text, BufferType type)
        {
            _text = text;
            TextBufferType = type;
        }

        public void SetImeActionLabel(string label, ImeAction actionId)
        {
            ImeActionLabel = label;
            ImeActionId = actionId;
        }

        /// <summary>The keyboard's action key, pressed by the user.</summary>
        public void OnEditorAction(ImeAction actionCode)
            => EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode, null));

        sealed class Chars : Java.Lang.Object, ICharSequence
        {
            readonly string _text;

            public Chars(string text) { _text = text; }

            public override string ToString() => _text;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        bool _multipleWindows;

        public bool JavaScriptEnabled { get; set; }

        public void SetSupportMultipleWindows(bool support) => _multipleWindows = support;
        public bool SupportMultipleWindows() => _multipleWindows;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) => false;
    }

    /// <summary>
    /// A web view with no network and no browser engine: an HTML page is laid out as text lines (16 px text,
    /// 19 px a line, 8 px margins), a URL shows the offline error page. Loading finishes on the UI thread.
    /// </summary>
    public class WebView : ViewGroup
    {
        WebViewClient _client;
        int _loads;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient => _client;

        /// <summary>The height of the page shown, in CSS pixels; 0 until a page has loaded.</summary>
        public int ContentHeight { get; private set; }
        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _client = client;

        public void LoadUrl(string url)
            => Load(url, "<h2>Webpage not available</h2><p>The webpage at " + WebUtility.HtmlEncode(url) + " could not be loaded because the device is offline.</p>");

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
            => Load(baseUrl ?? "about:blank", data ?? "");

        async void Load(string url, string html)
        {
            var load = ++_loads;
            await Task.Yield();
            if (load != _loads) return;
            var metrics = Context.Resources.DisplayMetrics;
            var width = (Width > 0 ? Width : metrics.WidthPixels) / metrics.Density;
            var perLine = Math.Max(1, (int)(width - 16) / 8);
            var lines = Html.FromHtml(html).ToString().Split('\n').Sum(line => Math.Max(1, (line.Length + perLine - 1) / perLine));
            Url = url;
            ContentHeight = 16 + lines * 19;
            _client?.OnPageFinished(this, url);
        }
    }
}

namespace Android.Media
{
    /// <summary>A player that checks its source and keeps what it played (the device has no speaker).</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        bool _prepared;

        /// <summary>Every player started, in order.</summary>
        public static List<MediaPlayer> Started { get; } = new List<MediaPlayer>();

        public event EventHandler Prepared;
        public event EventHandler Completion;

        public string DataSource { get; private set; }
        public long Offset { get; private set; }
        public long Length { get; private set; }
        public bool IsPlaying { get; private set; }

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length)
        {
            DataSource = fd.Path; Offset = offset; Length = length;
        }

        public void Prepare()
        {
            if (DataSource == null || !System.IO.File.Exists(DataSource))
                throw new InvalidOperationException("The player has no readable data source.");
            _prepared = true;
            Prepared?.Invoke(this, EventArgs.Empty);
        }

        public void Start()
        {
            if (!_prepared) throw new InvalidOperationException("The player is not prepared.");
            IsPlaying = true;
            lock (Started) Started.Add(this);
            // With no speaker the sound ends as soon as it starts.
            IsPlaying = false;
            Completion?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Frees the player; the stand-in holds nothing native.</summary>
        public void Release() { }
    }
}

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
    }
}
