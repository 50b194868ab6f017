// Stand-in for Rg.Plugins.Popup: only the members this app calls. A popup is shown over the page on
// screen by pushing it on the app's modal stack, so the platform shows it like any other page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage { }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new ModalPopupNavigation();

        class ModalPopupNavigation : IPopupNavigation
        {
            readonly List<PopupPage> _stack = new List<PopupPage>();

            // The popups shown over this app's pages: a new app (the app started again) shows none of the last one's.
            public IReadOnlyList<PopupPage> PopupStack => _stack.Where(p => Navigation.ModalStack.Contains(p)).ToList();

            static INavigation Navigation => Application.Current.MainPage.Navigation;

            public async Task PushAsync(PopupPage page, bool animate = true)
            {
                _stack.Add(page);
                await Navigation.PushModalAsync(page, false);
            }

            public async Task PopAsync(bool animate = true)
            {
                var page = PopupStack.LastOrDefault() ?? throw new InvalidOperationException("No popup is shown.");
                _stack.Remove(page);
                if (Navigation.ModalStack.LastOrDefault() == page)
                    await Navigation.PopModalAsync(false);
            }
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(object context) { }

        /// <summary>Android's back key: closes the popup shown, else does what the activity does.</summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            if (Services.PopupNavigation.Instance.PopupStack.Count > 0)
            {
                Services.PopupNavigation.Instance.PopAsync();
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}
