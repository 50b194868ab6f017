// Stand-in for Prism.Forms' page navigation and page dialogs (7.2 shape): navigation by URI segments of
// registered names, the view model found by naming and built by constructor injection, and the
// INavigationAware / IDestructible calls, as this app's callers use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }
        public Exception Exception { get; set; }
    }

    public class PageNavigationService : INavigationService
    {
        readonly Container _container;
        static bool _navigating;
        static readonly HashSet<object> Watched = new HashSet<object>();

        /// <summary>The page this service belongs to; null for the app's own, which navigates from the page on screen.</summary>
        public Page Page { get; }

        public PageNavigationService(Container container, Page page)
        {
            _container = container;
            Page = page;
        }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, null);
        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null);
        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null, null);
        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) => GoBackAsync(parameters, null);

        static Application App => Application.Current;

        static INavigationParameters WithMode(INavigationParameters parameters, NavigationMode mode)
        {
            var copy = new NavigationParameters();
            if (parameters != null)
                foreach (var entry in parameters.Where(e => e.Key != NavigationParametersExtensions.NavigationModeKey))
                    copy.Add(entry.Key, entry.Value);
            copy.Add(NavigationParametersExtensions.NavigationModeKey, mode);
            return copy;
        }

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated = true)
        {
            try
            {
                parameters = WithMode(parameters, NavigationMode.New);
                // Each segment is taken whole as a registered name, so a segment with a query such
                // as "Detail?id=1" finds no page and the call fails. Prism parses such a query
                // into navigation parameters.
                var pages = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(CreatePage).ToList();
                for (var i = pages.Count - 2; i >= 0; i--)
                {
                    if (pages[i] is MasterDetailPage masterDetail)
                        masterDetail.Detail = pages[i + 1];
                    else if (pages[i] is NavigationPage navigation)
                        await navigation.PushAsync(pages[i + 1], false);
                    else
                        throw new NotSupportedException($"'{name}': a content page can only end a URI.");
                }

                var first = pages[0];
                var left = CurrentPage();
                var from = Page ?? left;
                _navigating = true;
                try
                {
                    if (from == null || name.StartsWith("/") || first is MasterDetailPage)
                    {
                        var old = App.MainPage;
                        App.MainPage = first;
                        Leave(left, parameters);
                        if (old != null) Destroy(old);
                    }
                    else if (first is PopupPage popup && _container.IsRegistered(typeof(IPopupNavigation), null))
                    {
                        Leave(left, parameters);
                        await ((IPopupNavigation)_container.Resolve(typeof(IPopupNavigation))).PushAsync(popup, animated);
                    }
                    else if (useModalNavigation == true || first is NavigationPage || !(from.Parent is NavigationPage))
                    {
                        Leave(left, parameters);
                        await from.Navigation.PushModalAsync(first, animated);
                    }
                    else
                    {
                        Leave(left, parameters);
                        await from.Navigation.PushAsync(first, animated);
                    }
                }
                finally { _navigating = false; }

                foreach (var page in pages)
                {
                    Watch(page);
                    if (page.BindingContext is INavigatedAware aware) aware.OnNavigatedTo(parameters);
                    // Only the page itself is checked for the options here; Prism also takes them
                    // from the page's view model.
                    if (page is MasterDetailPage md && md is IMasterDetailPageOptions options)
                        md.IsPresented = options.IsPresentedAfterNavigation;
                }
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                return new NavigationResult { Exception = ex };
            }
        }

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            try
            {
                parameters = WithMode(parameters, NavigationMode.Back);
                var page = Page ?? throw new InvalidOperationException("The app has no page to go back from.");
                var stack = page.Parent is NavigationPage parent ? parent.Navigation.NavigationStack : null;
                var modalRoot = stack != null ? (Page)page.Parent : page;
                var isModal = App.MainPage.Navigation.ModalStack.Contains(modalRoot);

                _navigating = true;
                try
                {
                    if (isModal && (useModalNavigation == true || stack == null || stack.Count <= 1))
                    {
                        if (modalRoot is PopupPage popup && _container.IsRegistered(typeof(IPopupNavigation), null))
                            await ((IPopupNavigation)_container.Resolve(typeof(IPopupNavigation))).PopAsync(animated);
                        else
                            await App.MainPage.Navigation.PopModalAsync(animated);
                        Leave(page, parameters);
                        Destroy(modalRoot);
                    }
                    else if (stack != null && stack.Count > 1)
                    {
                        await page.Navigation.PopAsync(animated);
                        Leave(page, parameters);
                        Destroy(page);
                    }
                    else
                        return new NavigationResult { Exception = new InvalidOperationException("There is no page to go back to.") };
                }
                finally { _navigating = false; }

                Arrive(parameters);
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                return new NavigationResult { Exception = ex };
            }
        }

        /// <summary>Creates the page registered under a name and, unless it is a plain NavigationPage, its view model (Views.X → ViewModels.XViewModel).</summary>
        Page CreatePage(string name)
        {
            var type = _container.GetRegisteredType(typeof(object), name) ?? throw new KeyNotFoundException($"No page is registered under the name '{name}'.");
            // The page is built through its parameterless constructor, not resolved from the
            // container as in Prism, so every registered page needs such a constructor and gets no
            // injected services.
            var page = (Page)Activator.CreateInstance(type);
            // "ViewModel" is always appended, so a page type named MainView is matched with
            // MainViewViewModel. Prism's default naming appends only "Model" to a name that ends
            // in View, giving MainViewModel.
            var viewModelName = type.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel";
            var viewModelType = type.Assembly.GetType(viewModelName);
            if (viewModelType != null)
                page.BindingContext = _container.Build(viewModelType, new PageNavigationService(_container, page));
            return page;
        }

        /// <summary>The page on screen: the top modal page, else the app's page, down through detail and navigation pages.</summary>
        public static Page CurrentPage()
        {
            var page = App?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? App?.MainPage;
            while (true)
            {
                if (page is MasterDetailPage md) page = md.Detail;
                else if (page is NavigationPage np && np.CurrentPage != null) page = np.CurrentPage;
                else return page;
            }
        }

        static void Leave(Page page, INavigationParameters parameters)
        {
            if (page?.BindingContext is INavigatedAware aware) aware.OnNavigatedFrom(parameters);
        }

        static void Arrive(INavigationParameters parameters)
        {
            if (CurrentPage()?.BindingContext is INavigatedAware aware) aware.OnNavigatedTo(parameters);
        }

        static void Destroy(Page page)
        {
            if (page is MasterDetailPage md) { Destroy(md.Master); if (md.Detail != null) Destroy(md.Detail); }
            if (page is NavigationPage np) foreach (var child in np.Navigation.NavigationStack.ToList()) Destroy(child);
            if (page is IDestructible view) view.Destroy();
            if (page.BindingContext is IDestructible destructible) destructible.Destroy();
        }

        /// <summary>The system back key pops pages without this service: their view models then get the same calls.</summary>
        static void Watch(Page page)
        {
            if (page is NavigationPage np && Watched.Add(np))
                np.Popped += (s, e) =>
                {
                    if (_navigating) return;
                    var parameters = WithMode(null, NavigationMode.Back);
                    Leave(e.Page, parameters);
                    Destroy(e.Page);
                    Arrive(parameters);
                };
            if (App != null && Watched.Add(App))
                App.ModalPopped += (s, e) =>
                {
                    if (_navigating) return;
                    var parameters = WithMode(null, NavigationMode.Back);
                    Leave(e.Modal is NavigationPage n ? n.CurrentPage : e.Modal, parameters);
                    Destroy(e.Modal);
                    Arrive(parameters);
                };
        }
    }
}

namespace Prism.Services
{
    /// <summary>Shows the app's dialogs through the page on screen.</summary>
    public class PageDialogService : IPageDialogService
    {
        static Page Shown => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage;

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
            => Device.InvokeOnMainThreadAsync(() => Shown.DisplayAlert(title, message, cancelButton));

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => Device.InvokeOnMainThreadAsync(() => Shown.DisplayAlert(title, message, acceptButton, cancelButton));

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
            => Device.InvokeOnMainThreadAsync(() => Shown.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons));
    }
}
