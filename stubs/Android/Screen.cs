// Stand-in for Xamarin.Forms.Platform.Android's activity and platform: LoadApplication shows the app's page,
// creating, once per element of the page on screen, the renderer registered for the element's type; page
// alerts, action sheets and prompts wait in Screen.Dialogs until the host answers them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using AndroidX.AppCompat.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        protected void LoadApplication(Application application) => Screen.Load(this, application);

        /// <summary>Back goes to the page on screen first (a modal page is popped if it does not take it).</summary>
        public override void OnBackPressed()
        {
            if (!Screen.SendBackButtonPressed()) base.OnBackPressed();
        }
    }

    /// <summary>An alert, action sheet or prompt a page raised, open until answered.</summary>
    public sealed class Dialog
    {
        readonly Action<string, string> _answer;

        internal Dialog(Page page, string title, string message, string[] buttons, Action<string, string> answer)
        {
            Page = page; Title = title; Message = message; Buttons = buttons.Where(b => b != null).ToArray(); _answer = answer;
        }

        public Page Page { get; }
        public string Title { get; }
        public string Message { get; }

        /// <summary>Alert and prompt: cancel then accept; action sheet: its buttons, then destruction and cancel.</summary>
        public IReadOnlyList<string> Buttons { get; }

        /// <summary>Presses a button; for a prompt's accept button, with the text typed (null: the initial text).</summary>
        public void Answer(string button, string text = null)
        {
            if (!Buttons.Contains(button)) throw new ArgumentException($"The dialog has no button '{button}'.", nameof(button));
            UiThread.Invoke(() =>
            {
                lock (Screen.Open) Screen.Open.Remove(this);
                _answer(button, text);
            });
        }

        public override string ToString() => $"{Title}: {Message} [{string.Join(" | ", Buttons)}]";
    }

    /// <summary>What the stand-in device shows of the Forms app, for the host to read and answer.</summary>
    public static class Screen
    {
        static readonly object Subscriber = new object();
        static readonly ConditionalWeakTable<Element, object> Shown = new ConditionalWeakTable<Element, object>();
        static readonly ConditionalWeakTable<Element, IVisualElementRenderer> Renderers = new ConditionalWeakTable<Element, IVisualElementRenderer>();
        internal static readonly List<Dialog> Open = new List<Dialog>();
        static readonly List<Page> OnScreen = new List<Page>();
        static VisualElement _focused;
        static bool _rendering, _again;

        static Screen()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, a) =>
                Raise(new Dialog(page, a.Title, a.Message, new[] { a.Cancel, a.Accept }, (button, _) => a.SetResult(button == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, a) =>
                Raise(new Dialog(page, a.Title, null, a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).ToArray(), (button, _) => a.SetResult(button))));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, (page, a) =>
                Raise(new Dialog(page, a.Title, a.Message, new[] { a.Cancel, a.Accept }, (button, text) => a.SetResult(button == a.Accept ? text ?? a.InitialValue ?? "" : null))));
            UiThread.WaitsOnUser = () => Dialog != null;
        }

        public static FormsAppCompatActivity Activity { get; private set; }
        public static Application Application { get; private set; }

        /// <summary>The top modal page, else the main page.</summary>
        public static Page TopPage => Application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? Application?.MainPage;

        /// <summary>The page on screen: the top page, through navigation, flyout and tab containers to their current page.</summary>
        public static Page Page
        {
            get
            {
                var page = TopPage;
                while (true)
                {
                    var inner = page is MasterDetailPage masterDetail ? masterDetail.Detail
                        : page is FlyoutPage flyout ? flyout.Detail
                        : (page as IPageContainer<Page>)?.CurrentPage;
                    if (inner == null) return page;
                    page = inner;
                }
            }
        }

        /// <summary>The dialog on screen (the first raised of those still open), or null.</summary>
        public static Dialog Dialog
        {
            get { lock (Open) return Open.FirstOrDefault(); }
        }

        public static IReadOnlyList<Dialog> Dialogs
        {
            get { lock (Open) return Open.ToArray(); }
        }

        /// <summary>The renderer made for the element, or null (none registered for its type, or not shown yet).</summary>
        public static IVisualElementRenderer RendererOf(Element element)
            => Renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>A new app process: nothing of the last one is on screen.</summary>
        internal static void Reset()
        {
            lock (Open) Open.Clear();
            OnScreen.Clear();
            UiThread.ForgetAsyncWork();
        }

        internal static void Load(FormsAppCompatActivity activity, Application application)
        {
            Activity = activity;
            if (Application != application)
            {
                if (Application != null)
                {
                    Application.PropertyChanged -= OnPageChanged;
                    Application.DescendantAdded -= OnDescendantAdded;
                    Application.ModalPushed -= OnModalPushed;
                    Application.ModalPopped -= OnModalPopped;
                }
                Application = application;
                application.PropertyChanged += OnPageChanged;
                application.DescendantAdded += OnDescendantAdded;
                application.ModalPushed += OnModalPushed;
                application.ModalPopped += OnModalPopped;
            }
            Render();
        }

        internal static bool SendBackButtonPressed()
        {
            var modal = Application?.MainPage?.Navigation.ModalStack.LastOrDefault();
            if (modal == null) return Application?.MainPage?.SendBackButtonPressed() == true;
            if (!modal.SendBackButtonPressed()) Application.MainPage.Navigation.PopModalAsync();
            return true;
        }

        static void Raise(Dialog dialog)
        {
            lock (Open) Open.Add(dialog);
        }

        static void OnPageChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new main page starts a new navigation model: the modal pages over the old one are gone.
            if (sender is Application && e.PropertyName == "MainPage")
                while (Application.MainPage?.Navigation.ModalStack.Count > 0)
                    Application.MainPage.Navigation.PopModalAsync(false);
            if (e.PropertyName == "MainPage" || e.PropertyName == "CurrentPage" || e.PropertyName == "Detail"
                || e.PropertyName == "Master" || e.PropertyName == "Flyout" || e.PropertyName == "IsPresented")
                Render();
        }

        static void OnModalPushed(object sender, ModalPushedEventArgs e)
        {
            e.Modal.DescendantAdded -= OnDescendantAdded;
            e.Modal.DescendantAdded += OnDescendantAdded;
            Render();
        }

        static void OnModalPopped(object sender, ModalPoppedEventArgs e) => Render();

        /// <summary>An element added under one already shown is shown too.</summary>
        static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            var parent = e.Element.Parent;
            if (parent != null && !Shown.TryGetValue(e.Element, out _) && Shown.TryGetValue(parent, out _))
                Render(e.Element);
        }

        static void Render(Element root = null)
        {
            if (_rendering)
            {
                _again = true;
                return;
            }
            _rendering = true;
            try
            {
                do
                {
                    _again = false;
                    var from = root ?? TopPage;
                    if (from != null) Walk(from);
                    root = null;
                }
                while (_again);
            }
            finally
            {
                _rendering = false;
            }
            UpdateAppearing();
        }

        /// <summary>
        /// The pages on screen get Appearing, those that left it Disappearing, as page renderers do when they are
        /// attached to and detached from the window: the top page and, through its containers, their current page.
        /// </summary>
        static void UpdateAppearing()
        {
            var now = new List<Page>();
            for (var page = TopPage; page != null && !now.Contains(page);)
            {
                now.Add(page);
                page = page is MasterDetailPage masterDetail ? masterDetail.Detail
                    : page is FlyoutPage flyout ? flyout.Detail
                    : (page as IPageContainer<Page>)?.CurrentPage;
            }
            var gone = OnScreen.Except(now).Reverse().ToList();
            var shown = now.Except(OnScreen).ToList();
            OnScreen.Clear();
            OnScreen.AddRange(now);
            foreach (var page in gone) page.SendDisappearing();
            foreach (var page in shown) page.SendAppearing();
        }

        static void Walk(Element element)
        {
            if (!Shown.TryGetValue(element, out _))
            {
                Shown.Add(element, null);
                if (element is VisualElement visual) Show(visual);
            }
            foreach (var child in ShownChildren(element).Where(c => c != null).ToList())
                Walk(child);
        }

        static IEnumerable<Element> ShownChildren(Element element)
        {
            switch (element)
            {
                case MasterDetailPage masterDetail:
                    return new Element[] { masterDetail.Master, masterDetail.Detail };
                case FlyoutPage flyout:
                    return new Element[] { flyout.Flyout, flyout.Detail };
                case IPageContainer<Page> container:
                    return new Element[] { container.CurrentPage };
                case ListView list:
                    return ((IElementController)list).LogicalChildren.Concat(((ITemplatedItemsView<Cell>)list).TemplatedItems);
                default:
                    return ((IElementController)element).LogicalChildren;
            }
        }

        /// <summary>Enables the element on the platform, takes its focus requests and creates its renderer.</summary>
        static void Show(VisualElement element)
        {
            element.IsPlatformEnabled = true;
            element.FocusChangeRequested += OnFocusChangeRequested;
            if (element is Page page) page.PropertyChanged += OnPageChanged;
            // As the drawer of a phone's menu page does: the back key closes the open menu first.
            if (element is MasterDetailPage menu) menu.BackButtonPressed += (s, e) => { if (menu.IsPresented) { menu.IsPresented = false; e.Handled = true; } };
            if (element is ListView list)
                ((INotifyCollectionChanged)((ITemplatedItemsView<Cell>)list).TemplatedItems).CollectionChanged += (s, e) => Render(list);

            var type = Registrar.Registered.GetHandlerType(element.GetType());
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type)) return;
            var withContext = type.GetConstructor(new[] { typeof(global::Android.Content.Context) });
            var renderer = (IVisualElementRenderer)(withContext != null ? withContext.Invoke(new object[] { Activity }) : Activator.CreateInstance(type));
            Renderers.AddOrUpdate(element, renderer);
            renderer.SetElement(element);
        }

        /// <summary>One element has the focus at a time.</summary>
        static void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
        {
            var element = (VisualElement)sender;
            // An element of a page the app no longer holds (the last app's, or a popped one) lost its renderer with it.
            Element root = element;
            while (root.Parent != null) root = root.Parent;
            if (root != Application) return;
            if (args.Focus && _focused != null && _focused != element) SetFocused(_focused, false);
            if (args.Focus) _focused = element;
            else if (_focused == element) _focused = null;
            SetFocused(element, args.Focus);
            args.Result = true;
            if (args.Focus && (element is Picker || element is DatePicker)) OpenChooser(element);
        }

        /// <summary>A focused picker opens its dialog, as on the device: its choices (a date picker: a date to type), then Cancel.</summary>
        static void OpenChooser(VisualElement element)
        {
            var page = element.Parent;
            while (page != null && !(page is Page)) page = page.Parent;
            if (element is Picker picker)
                Raise(new Dialog((Page)page, picker.Title, null, picker.Items.Concat(new[] { "Cancel" }).ToArray(), (button, _) =>
                {
                    if (button != "Cancel") picker.SelectedIndex = picker.Items.IndexOf(button);
                    picker.Unfocus();
                }));
            else if (element is DatePicker datePicker)
                Raise(new Dialog((Page)page, null, datePicker.Date.ToString(datePicker.Format), new[] { "Cancel", "OK" }, (button, text) =>
                {
                    if (button == "OK" && text != null) datePicker.Date = DateTime.Parse(text);
                    datePicker.Unfocus();
                }));
        }

        static void SetFocused(VisualElement element, bool focused)
            => ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
    }
}
