// Stand-in for Acr.UserDialogs: only the members this app calls. Alerts, prompts and action sheets
// go to the Forms dialogs of the page shown; toasts and loading text are kept for the device screen.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear, Gradient, None }
    public enum InputType { Default, Email, Name, Number, NumericPassword, Password, Phone, Url }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text) { Ok = ok; Text = text; }
        public bool Ok { get; }
        public string Text { get; }
    }

    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }
        public string Message { get; }
        public TimeSpan Duration { get; private set; } = TimeSpan.FromSeconds(3);
        public System.Drawing.Color? BackgroundColor { get; private set; }
        public System.Drawing.Color? MessageTextColor { get; private set; }

        public ToastConfig SetDuration(int millis) { Duration = TimeSpan.FromMilliseconds(millis); return this; }
        public ToastConfig SetBackgroundColor(System.Drawing.Color color) { BackgroundColor = color; return this; }
        public ToastConfig SetMessageTextColor(System.Drawing.Color color) { MessageTextColor = color; return this; }
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        IDisposable Toast(ToastConfig cfg);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new FormsUserDialogs();

        /// <summary>Android start-up hook; the Forms dialogs need nothing from the activity.</summary>
        public static void Init(object activity) { }
    }

    /// <summary>Shows each dialog through the page on screen; a toast or a loading text stays readable until the next one.</summary>
    public class FormsUserDialogs : IUserDialogs
    {
        public static event Action<ToastConfig> Toasted;
        public static ToastConfig LastToast { get; private set; }
        public static string LoadingTitle { get; private set; }

        static Page Shown
        {
            get
            {
                var page = Application.Current?.MainPage ?? throw new InvalidOperationException("No page is shown.");
                return page.Navigation.ModalStack.LastOrDefault() ?? page;
            }
        }

        /// <summary>
        /// This stub shows no dialog and ignores onCancel, cancelText and maskType; it only records
        /// the title in LoadingTitle, whereas Acr.UserDialogs shows a native loading dialog.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog { Title = title };
            if (show) dialog.Show();
            return dialog;
        }

        /// <summary>
        /// The cancelToken is ignored in this stub, so cancelling it leaves the sheet open, unlike
        /// Acr.UserDialogs, which closes the dialog on cancellation.
        /// </summary>
        public async Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
            => await Device.InvokeOnMainThreadAsync(() => Shown.DisplayActionSheet(title, cancel, destructive, buttons));

        public async Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null)
        {
            var text = await Device.InvokeOnMainThreadAsync(() => Shown.DisplayPromptAsync(title, message, okText ?? "OK", cancelText ?? "Cancel", placeholder));
            return new PromptResult(text != null, text);
        }

        public async Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
            => await Device.InvokeOnMainThreadAsync(() => Shown.DisplayAlert(title, message, okText ?? "OK"));

        /// <summary>
        /// Nothing appears on screen here, and the duration and colours are unused; the toast is
        /// only stored and raised through Toasted, whereas Acr.UserDialogs shows a native toast.
        /// </summary>
        public IDisposable Toast(ToastConfig cfg)
        {
            LastToast = cfg;
            Toasted?.Invoke(cfg);
            return new ProgressDialog();
        }

        class ProgressDialog : IProgressDialog
        {
            public string Title { get; set; }
            public bool IsShowing { get; private set; }
            public void Show() { IsShowing = true; LoadingTitle = Title; }
            public void Hide() { if (IsShowing && LoadingTitle == Title) LoadingTitle = null; IsShowing = false; }
            public void Dispose() => Hide();
        }
    }
}
