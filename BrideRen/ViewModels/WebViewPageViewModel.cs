/*
 * Holds the address a web view page shows, taken from the NavigateURL navigation parameter, and
 * whether the user is logged out, read once when the view model is created.
 */
using Prism.Mvvm;
using Prism.Navigation;
using System;

namespace BrideRen.ViewModels
{
    public class WebViewPageViewModel : BindableBase, INavigationAware
    {
        string _urlSource;


        public string UrlSource
        {
            get => _urlSource;
            set => SetProperty(ref _urlSource, value);
        }

        public bool IsUserLoggedOut { get; set; }


        public WebViewPageViewModel()
        {
            IsUserLoggedOut = !App.Current.GetIsUserLoggedIn();
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Without NavigateURL, UrlSource keeps its previous value.
                if (parameters.ContainsKey("NavigateURL"))
                {
                    string url = parameters.GetValue<string>("NavigateURL");
                    // On iOS the stored Cookies preference, false when unset, is added as a query
                    // value, so page becomes page?cookies=False; bool formatting writes True or
                    // False.
                    if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
                    {
                        bool cookies = Xamarin.Essentials.Preferences.Get("Cookies", false);
                        url = string.Format("{0}?cookies={1}", url, cookies);
                    }
                    UrlSource = url;
                }
            }
            catch (Exception ex)
            {
                AppDomain.Helpers.Log.HandleError(ex);
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }
    }
}
