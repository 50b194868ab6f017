/*
 * Builds the main menu from the locally stored menu. Each item's text is translated through
 * MenuResources, and the Messages entry gets an unread-count badge. The badge state is kept in
 * static properties shared by all instances, so a fetched count survives the view model being
 * recreated. It lasts until ClearMessagesBadge resets it or the app sends "CheckNewMessages". When
 * a count must be fetched, LoadMessages publishes MainMenuItems after the request; otherwise
 * CheckMenuNotifications publishes it directly. Selecting an item runs the navigate command, which
 * checks connectivity and the app version before opening a browser URL or an app page, and logs
 * the page access.
 */
namespace BrideRen.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using AppDomain.Helpers;
    using AppDomain.Interfaces;
    using AppDomain.Models;
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using Resources;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using MenuItem = AppDomain.Models.MenuItem;
    using Log = AppDomain.Helpers.Log;

    [Preserve(AllMembers = true)]
    public class MainViewModel : BaseViewModel
    {
        private ObservableCollection<MenuItem> _mainMenuItems;
        private MenuItem _selectedItem;

        public ObservableCollection<MenuItem> MainMenuItems
        {
            get => _mainMenuItems;
            set
            {
                _mainMenuItems = value;
                RaisePropertyChanged(nameof(MainMenuItems));
            }
        }

        public MenuItem SelectedItem
        {
            get => _selectedItem;
            // Selecting an item runs NavigateCommand, then sets the selection back to null and
            // raises the change, so the same item can be chosen again. Assigning null returns
            // early without raising anything.
            set
            {
                _selectedItem = value;
                if (_selectedItem == null) return;
                NavigateCommand.Execute(_selectedItem);
                _selectedItem = null;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public string Button1Text { get; set; }

        /// <summary>
        /// These are static, so the values are shared across MainViewModel instances.
        /// IsMessagesLoaded is true once a fetch has started. IsMessagesBadgeHidden marks the badge
        /// as dismissed or the count as zero. MessagesTotal holds the last unread count.
        /// </summary>
        private static bool IsMessagesLoaded { get; set; }
        private static bool IsMessagesBadgeHidden { get; set; }
        private static int MessagesTotal { get; set; }

        /// <summary>Forgets the member's message count at log out, so the next member's badge counts theirs.</summary>
        public static void ClearMessagesBadge()
        {
            IsMessagesLoaded = false;
            IsMessagesBadgeHidden = false;
            MessagesTotal = 0;
        }

        public DelegateCommand<MenuItem> NavigateCommand { get; }

        public DelegateCommand LogoutCommand { get; }

        public MainViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : 
            base(navigationService, baseService, pageDialogService)
        {
            try
            {
                NavigateCommand = new DelegateCommand<MenuItem>((item) => OnNavigateCommandExecuted(item));
                LogoutCommand = new DelegateCommand(OnLogoutCommandExecuted);
                InitializePage();
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        private void InitializePage()
        {
            try
            {
                BindPageItems();

                // Subscribe a message back from app class (ex. check new messages)
                if (!IsMessagesLoaded)
                {
                    // The subscription is only made while no count has been loaded. When App sends
                    // "CheckNewMessages", the loaded flag is cleared and the menu is rebuilt,
                    // which fetches the count again.
                    MessagingCenter.Subscribe<App>(this, "CheckNewMessages", (sender) =>
                    {
                        IsMessagesLoaded = false;
                        LoadMenuItems();
                    });
                }
                LoadMenuItems();
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        private void BindPageItems()
        {
            try
            {
                Button1Text = MenuResources.Signout;
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        private void LoadMenuItems()
        {
            try
            {
                var localMenu = App.DbService.GetMenu();
                // A null menu from the database leaves MainMenuItems as it was.
                if (localMenu == null) return;
                foreach (var item in localMenu)
                {
                    // The resource key is the stored text with its spaces removed: "My Card" looks
                    // up "MyCard" in the default culture. When no resource exists, the stored text
                    // is kept.
                    var itemName = item.MenuItemText1.Replace(" ", "");
                    var itemText = MenuResources.ResourceManager.GetString(itemName, new System.Globalization.CultureInfo(Constants.DefaultCultureInfo));
                    item.MenuItemText1 = itemText ?? item.MenuItemText1;
                }

                CheckMenuNotifications(localMenu);
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        private void CheckMenuNotifications(List<MenuItem> menuItems)
        {
            try
            {
                var isFetching = false;
                foreach (var item in menuItems)
                {
                    // Check if TargetPage is "Messages"
                    if (item.IsBadgeVisible && item.TargetPage.Equals("Messages"))
                    {
                        // Only a Messages item flagged for a badge is handled here. Its badge is
                        // hidden first so that no stale count shows while a fetch is pending.
                        item.IsBadgeVisible = false;
                        if (!IsMessagesLoaded)
                        {
                            // In this case LoadMessages publishes the menu after the fetch,
                            // instead of this method.
                            isFetching = true;
                            item.IsBadgeVisible = false;
                            LoadMessages(item.LastTargetPageId, menuItems);
                        }
                        else
                        {
                            // When a count is already loaded, the cached total is reused. The
                            // badge shows only if the total is above zero and the badge has not
                            // been dismissed.
                            item.BadgeText = MessagesTotal.ToString();
                            item.IsBadgeVisible = !IsMessagesBadgeHidden && MessagesTotal > 0;
                        }

                        continue;
                    }
                }

                if (!isFetching)
                {
                    MainMenuItems = new ObservableCollection<MenuItem>(menuItems);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        private async void LoadMessages(int lastTargetPageId, List<MenuItem> menuItems)
        {
            try
            {
                // Set before the first await, so a rebuild during the request takes the cached
                // branch instead of starting a second fetch.
                IsMessagesLoaded = true;
                var messages = await BaseService.GetMessagesAsync();
                foreach (var item in menuItems)
                {
                    if (!item.TargetPage.Equals("Messages")) continue;
                    if (messages != null && messages.Count > 0)
                    {
                        // Counts messages whose id is greater than lastTargetPageId. For example,
                        // with lastTargetPageId 10 and ids 8, 11 and 12, the badge shows "2" and
                        // stays visible.
                        var messagesCount = messages.Count(x => x.MessageId > lastTargetPageId);
                        MessagesTotal = messagesCount;
                        item.BadgeText = messagesCount.ToString();
                        item.IsBadgeVisible = messagesCount > 0;
                        IsMessagesBadgeHidden = messagesCount == 0;

                    }
                    else
                    {
                        // A null or empty result gives a total of zero and a hidden badge.
                        // BadgeText keeps its previous value.
                        MessagesTotal = 0;
                        item.IsBadgeVisible = false;
                    }
                }

                MainMenuItems = new ObservableCollection<MenuItem>(menuItems);
            }
            catch (Exception ex)
            {
                // A failed fetch still publishes the menu, and the next rebuild fetches again.
                IsMessagesLoaded = false;
                MainMenuItems = new ObservableCollection<MenuItem>(menuItems);
                HandleError(ex, false);
            }
        }

        private async void OnNavigateCommandExecuted(MenuItem item)
        {
            var pageName = "";
            try
            {
                if (item == null) return;
                // Stops when the base check for connectivity and allowed offline pages fails.
                // pageName is still empty at that point, so the finally block logs an empty name.
                if (!CheckInternetAndAllowedOfflinePages(item.TargetPage)) return;
                pageName = item.MenuItemText1;
                // When the stored IsOutOfDate flag is set, no navigation happens. The user is
                // asked to update instead, and the store link for this app is passed along.
                if (Pref.GetPreference("IsOutOfDate", false))
                {
                    await ShowOutOfDateVersionAlert(new DisplayAlert
                    {
                        Title = HomeResources.AppVersionOutOfDate,
                        Message = HomeResources.AppVersionQuestion,
                        AcceptButton = CommonResources.ConfirmYes,
                        CancelButton = CommonResources.ConfirmNo
                    }, Util.GetAppStoreUrl("com.jalbetor.brideren", "pa"));
                    return;
                }

                // Clear badge counter if Badge is on and target page is "Messages"
                if (!IsMessagesBadgeHidden && item.TargetPage.Equals("Messages"))
                {
                    IsMessagesBadgeHidden = true;
                }

                if (item.IsBrowserItem)
                {
                    await Util.OpenBrowser(item.TargetUrl);
                }
                else
                {
                    // Pages that are not browser items are opened under the Index/Navigation path,
                    // without modal navigation or animation.
                    await NavigationService.NavigateAsync($"Index/Navigation/{item.TargetPage}", null, false, false);
                }

                SelectedItem = null;

            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
            finally
            {
                Log.LogEventPageAccess(pageName);
            }
        }

        public async void OnLogoutCommandExecuted()
        {
            try
            {
                // Logs out only when the user confirms. The finally block logs the sign-out action
                // whether or not they confirmed.
                if (await PageDialogService.DisplayAlertAsync(MenuResources.LogoutConfirmTitle,
                    MenuResources.LogoutConfirmMessage, CommonResources.ConfirmYes, CommonResources.ConfirmNo))
                {
                    App.Current.Logout(false);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
            finally
            {
                Log.LogEventPageAction(EPageAction.Sign_out);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // This is an empty method that can be overwritten if need to validate or pass params
        }
    }
}
