/*
 * Backs the intro carousel screen. The constructor loads the page definition for
 * PageEnum.IntroPage, sets the second button's behaviour from that page's items, and fills
 * ClientIntro from App.DbService. BindPageItems reads ThePage.PageItems, so it runs after
 * LoadPage. The login command navigates to Login. The second button, after a connectivity check,
 * opens SignUp or a WebViewPage with the configured URL, depending on DoSignUp.
 */
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BrideRen.Resources;

namespace BrideRen.ViewModels
{
    public class IntroViewModel : BaseViewModel
    {
        #region strings
        /// <summary>
        /// These are plain auto-properties without change notification, set once during
        /// construction.
        /// </summary>
        public string Button1Text { get; set; }
        public string Button2Text { get; set; }
        public string NavigateURL { get; set; }
        #endregion

        #region bools
        private bool _isIndicatorVisible;
        public bool IsIndicatorVisible { get => _isIndicatorVisible; set => SetProperty(ref _isIndicatorVisible, value); }
        private int _position;
        public int Position { get => _position; set => SetProperty(ref _position, value); }
        private bool _doSignUp;
        public bool DoSignUp { get => _doSignUp; set => SetProperty(ref _doSignUp, value); }
        /// <summary>
        /// This stays false unless the page items contain a "Button2" entry.
        /// </summary>
        public bool NavigationEnabled { get; set; }
        #endregion

        #region collections
        /// <summary>
        /// LoadIntro replaces this empty instance with one built from the database list.
        /// </summary>
        public ObservableCollection<Intro> ClientIntro { get; set; }
        #endregion

        #region commands
        public DelegateCommand GotoLoginCommand { get; private set; }
        public DelegateCommand NavigationCommand { get; private set; }
        #endregion

        public IntroViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                NavigationCommand = new DelegateCommand(NavigationCommandExecuted);
                GotoLoginCommand = new DelegateCommand(GotoLoginCommandExecuted);

                ClientIntro = new ObservableCollection<Intro>();

                LoadPage(PageEnum.IntroPage);
                BindPageItems();
                LoadIntro();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private async void GotoLoginCommandExecuted()
        {
            try
            {
                await NavigationService.NavigateAsync("Login", null, true, false);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private async void NavigationCommandExecuted()
        {
            try
            {
                // With no connection the tap does nothing.
                if (!Util.HasInternetConnection(true, nameof(NavigationCommandExecuted)))
                {
                    return;
                }

                if (DoSignUp)
                {
                    await NavigationService.NavigateAsync("SignUp", null, true, false);
                }
                else
                {
                    // The URL comes from the "Button2" page item and is passed under the
                    // "NavigateURL" key.
                    await NavigationService.NavigateAsync("WebViewPage", new NavigationParameters() { { "NavigateURL", NavigateURL } }, true);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void BindPageItems()
        {
            try
            {
                NavigationEnabled = false;
                Button1Text = IntroResources.Button1;
                Button2Text = IntroResources.Button2;

                // Every "Button2" item is applied in turn, so the last one decides. An
                // IsBrowserBtn of 1 selects the browser URL; any other value selects sign-up.
                foreach (var item in ThePage.PageItems)
                {
                    if (item.ItemName == "Button2")
                    {
                        NavigationEnabled = true;
                        if (item.IsBrowserBtn == 1)
                        {
                            NavigateURL = item.BrowserURL;
                            DoSignUp = false;
                        }
                        else
                        {
                            DoSignUp = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void LoadIntro()
        {
            try
            {
                List<Intro> intro = App.DbService.GetIntro();
                // A null or empty list hides the indicator and keeps the empty collection from the
                // constructor.
                if (intro != null && intro.Count > 0)
                {
                    ClientIntro = new ObservableCollection<Intro>(intro);
                    IsIndicatorVisible = true;
                }
                else
                {
                    IsIndicatorVisible = false;
                }
            }
            catch (Exception ex)
            {
                // A failure while loading also hides the indicator before the error is handled.
                IsIndicatorVisible = false;
                HandleError(ex);
            }
        }
    }
}
