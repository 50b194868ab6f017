/*
 * Backs a page shown when the app has no connection, can't reach its server, can't load the
 * member, or hits an unhandled error. OnNavigatedTo reads the "Mode" parameter and fills in the
 * title, message, image and button label. It also decides whether the refresh or go-home button
 * shows, and for some modes keeps TheClient and MemberId. CheckConnectionAndServer, the refresh
 * command, uses that stored mode and data. With a connection it either navigates back, fetches the
 * member first or logs out; without one it only shows a short wait state. Static flags in
 * Constants are set here: ItWasClosedTheApp is read and both ItWasOfflineOrRedeemed and
 * ItWasOfflineOrNoServer are written.
 */
using System.Collections.Generic;
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using AppDomain.Interfaces;
using AppDomain.Models;
using AppDomain.Helpers;

namespace BrideRen.ViewModels
{
    public class OfflineViewModel : BindableBase,
        INavigationAware, INavigatedAware
    {

        /// <summary>
        /// Replaced by a new empty dictionary on every navigation to this page that is not a back
        /// navigation.
        /// </summary>
        public Dictionary<string, string> EventProperties { get; set; }

        /// <summary>
        /// Holds the "Mode" parameter from the last forward navigation; CheckConnectionAndServer
        /// branches on it.
        /// </summary>
        public string OfflineMode { get; set; }
        /// <summary>
        /// Filled only in the NoServer and NoMemberLogin modes; when it is empty, refresh logs out
        /// instead of fetching the member.
        /// </summary>
        public string MemberId { get; set; }

        /// <summary>
        /// Read from the parameters in the NoServer, NoMemberLogin and UnhandledError modes; the
        /// member fetch in CheckConnectionAndServer needs it.
        /// </summary>
        public Client TheClient { get; set; }

        protected IBaseService baseService { get; }
        protected INavigationService NavigationService { get; }

        public DelegateCommand RefreshOfflineCommand { get; }
        public DelegateCommand CloseOfflineCommand { get; }
        public DelegateCommand GoHomePageCommand { get; }
        public DelegateCommand GoLoginPageCommand { get; }

        /// <summary>
        /// IsVisible and IsSpinnerVisible are switched in opposite directions whenever a wait state
        /// starts or ends.
        /// </summary>
        private bool _isVisible;
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value); }
        }

        private bool _isRefreshVisible;
        public bool IsRefreshVisible
        {
            get { return _isRefreshVisible; }
            set { SetProperty(ref _isRefreshVisible, value); }
        }

        private bool _isGoHomeVisible;
        public bool IsGoHomeVisible
        {
            get { return _isGoHomeVisible; }
            set { SetProperty(ref _isGoHomeVisible, value); }
        }

        private bool _isSpinnerVisible;
        public bool IsSpinnerVisible
        {
            get { return _isSpinnerVisible; }
            set { SetProperty(ref _isSpinnerVisible, value); }
        }

        private string _offlineTitle;
        public string OfflineTitle
        {
            get { return _offlineTitle; }
            set { SetProperty(ref _offlineTitle, value); }
        }

        private string _offlineMessage;
        public string OfflineMessage
        {
            get { return _offlineMessage; }
            set { SetProperty(ref _offlineMessage, value); }
        }

        private string _offlineImage;
        public string OfflineImage
        {
            get { return _offlineImage; }
            set { SetProperty(ref _offlineImage, value); }
        }

        /// <summary>
        /// The button label is swapped for the wait text during a wait, then restored from a saved
        /// copy.
        /// </summary>
        private string _offlineOk;
        public string OfflineOk
        {
            get { return _offlineOk; }
            set { SetProperty(ref _offlineOk, value); }
        }

        /// <summary>
        /// When Constants.ItWasClosedTheApp is set, the app is killed and no services or commands
        /// are assigned. Otherwise the commands are created, only the main content is visible, and
        /// ItWasOfflineOrRedeemed is set, the same flag OfferViewModel sets after a redemption.
        /// </summary>
        public OfflineViewModel(INavigationService navigationService, IBaseService baseService)
        {
            try
            {
                if (Constants.ItWasClosedTheApp)
                {
                    CloseApp();
                }
                else
                {
                    NavigationService = navigationService;
                    this.baseService = baseService;

                    RefreshOfflineCommand = new DelegateCommand(CheckConnectionAndServer);
                    CloseOfflineCommand = new DelegateCommand(CloseApp);
                    GoHomePageCommand = new DelegateCommand(GoHomePageExecuted);
                    GoLoginPageCommand = new DelegateCommand(GoLoginPageExecuted);
                    IsRefreshVisible = false;
                    IsGoHomeVisible = false;
                    IsVisible = true;
                    IsSpinnerVisible = false;
                    Constants.ItWasOfflineOrRedeemed = true;
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }            
        }

        /// <summary>
        /// Goes to the home page when a user is logged in and to the intro page otherwise.
        /// </summary>
        private static void GoHomePageExecuted()
        {
            if (App.IsUserLoggedIn)
            {
                App.Current.GoHome(false);
            }
            else
                App.Current.GoIntro();
        }

        private static void GoLoginPageExecuted()
        {        
                App.Current.Logout(false);            
        }

        /// <summary>
        /// Forward navigation away from this page returns early; for other modes the connection
        /// check runs and its result is discarded.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
            try
            {
                if (parameters.GetNavigationMode() == NavigationMode.New)
                    return;

                Util.HasInternetConnection();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Coming back to this page keeps the mode, texts and stored client from the
                // earlier visit.
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    return;
                }

                OfflineMode = parameters.GetValue<string>("Mode");
                string exception = parameters.GetValue<string>("Error");

                EventProperties = new Dictionary<string, string>();

                // For a mode not listed below, the texts stay unset and both the refresh and
                // go-home buttons stay hidden.
                switch (OfflineMode)
                {
                    case "Offline":
                        OfflineTitle = AppDomain.Resources.OfflineResources.OfflineTitle;
                        OfflineMessage = AppDomain.Resources.OfflineResources.OfflineMessage;
                        OfflineImage = "Offline_NoConnection.png";
                        OfflineOk = AppDomain.Resources.OfflineResources.ButtonRefresh;
                        IsRefreshVisible = true;
                        // Only the Offline and NoServer modes set this flag; NoMemberLogin and
                        // UnhandledError leave it unchanged.
                        Constants.ItWasOfflineOrNoServer = true;
                        break;

                    case "NoServer":
                        OfflineTitle = AppDomain.Resources.OfflineResources.NoServerTitle;
                        OfflineMessage = AppDomain.Resources.OfflineResources.NoServerMessage;
                        OfflineImage = "Offline_NoServer.png";
                        OfflineOk = AppDomain.Resources.OfflineResources.ButtonRefresh;
                        TheClient = parameters.GetValue<Client>("TheClient");
                        MemberId = parameters.GetValue<string>("MemberId");
                        IsRefreshVisible = true;
                        Constants.ItWasOfflineOrNoServer = true;
                        break;

                    case "NoMemberLogin":
                        OfflineTitle = AppDomain.Resources.OfflineResources.NoMemberLoginTitle;
                        OfflineMessage = AppDomain.Resources.OfflineResources.NoMemberLoginMessage;
                        OfflineImage = "Offline_NoServer.png";
                        OfflineOk = AppDomain.Resources.OfflineResources.ButtonRefresh;
                        IsRefreshVisible = true;
                        TheClient = parameters.GetValue<Client>("TheClient");
                        MemberId = parameters.GetValue<string>("MemberId");
                        break;

                    // This mode hides refresh and shows go-home instead, and it reads the client
                    // but not MemberId.
                    case "UnhandledError":
                        OfflineTitle = AppDomain.Resources.OfflineResources.UnhandledErrorTitle;
                        OfflineMessage = AppDomain.Resources.OfflineResources.UnhandledErrorMessage;
                        OfflineImage = "Offline_NoServer.png";
                        OfflineOk = AppDomain.Resources.OfflineResources.ButtonRefresh;
                        IsRefreshVisible = false;
                        IsGoHomeVisible = true;
                        TheClient = parameters.GetValue<Client>("TheClient");
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }            
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            
        }

        /// <summary>
        /// Ends the process through the platform's IAppMethods implementation, resolved by
        /// DependencyService.
        /// </summary>
        private void CloseApp()
        {
            DependencyService.Get<IAppMethods>().KillApp();
        }

        /// <summary>
        /// The method is async void, so errors cannot reach the caller; the catch logs them and
        /// puts the button and content back into their normal state so the user can tap again.
        /// </summary>
        private async void CheckConnectionAndServer()
        {
            try
            {
                if (Util.HasInternetConnection())
                {
                    // Any other mode, such as Offline or UnhandledError, just navigates back once
                    // a connection is present, without contacting the server.
                    if (OfflineMode.Equals("NoServer") || OfflineMode.Equals("NoMemberLogin"))
                    {
                        // Without a member id there is no member to reload, so the user is logged
                        // out instead.
                        if (string.IsNullOrEmpty(MemberId))
                        {
                            App.Current.Logout(false);
                        }
                        else
                        {
                            string buttonOk = OfflineOk;
                            OfflineOk = Resources.CommonResources.BtnWaitText;
                            IsVisible = false;
                            IsSpinnerVisible = true;
                            // Throws if TheClient was not passed for this mode. Then the catch
                            // puts the button back, so the user can retry.
                            Member member = await baseService.GetMemberAsync(TheClient.DeviceTypeIds);
                            OfflineOk = buttonOk;
                            IsVisible = true;
                            IsSpinnerVisible = false;
                            // A null member leaves the user on this page with the button restored,
                            // so refresh can be tried again.
                            if (member != null)
                                await NavigationService.GoBackAsync();
                        }
                    }
                    else
                    {
                        // Es offline porque fallo internet
                        await NavigationService.GoBackAsync();
                    }
                }
                else
                {
                    // No Internet, coded delay to show some progress to user
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                        // Runs on the UI thread, so these property changes update the views there.
                        string buttonOk = OfflineOk;
                        // With no connection, the label shows the wait text for about 300 ms and
                        // is then restored, and the connection is not checked again afterwards.
                        OfflineOk = Resources.CommonResources.BtnWaitText;
                        IsVisible = false;
                        IsSpinnerVisible = true;
                        // The short delay keeps the wait state on screen long enough to be seen.
                        await System.Threading.Tasks.Task.Delay(300);
                        OfflineOk = buttonOk;
                        IsVisible = true;
                        IsSpinnerVisible = false;
                    });                   
                }
            }
            catch (Exception ex)
            {
                // The label is reset to the refresh text rather than a saved value; every mode
                // handled above uses that same text, so the button reads as it did before.
                Log.HandleError(ex);
                OfflineOk = AppDomain.Resources.OfflineResources.ButtonRefresh;
                IsVisible = true;
                IsSpinnerVisible = false;
            }
        }
    }
}
