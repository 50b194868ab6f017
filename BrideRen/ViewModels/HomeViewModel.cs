/*
 * Builds the home screen's menu grid and points label. InitializePage runs from the constructor
 * and again on every navigation to the page whose mode is not New. It loads menu records from
 * App.DbService into up to three row collections, awaits CheckInternetAndGetMemberAsync, then
 * fills the labels. A menu tap passes the item's SeqNo as a string. That item is looked up across
 * the rows and checked against connectivity and offline-allowed pages. The tap then either shows
 * an out-of-date version alert or navigates to the item's target page.
 */
using Acr.UserDialogs;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrideRen.Resources;

namespace BrideRen.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        #region vars
        /// <summary>
        /// These are static, so every instance shares them, and each LoadMenuItems call overwrites
        /// them. Rows are clamped to at most 3 and columns to at most 5.
        /// </summary>
        private static int menu_rows;
        private static int menu_cols;
        #endregion

        #region strings
        private string _label1Text;
        public string Label1Text { get => _label1Text; set => SetProperty(ref _label1Text, value); }
        private string _label2Text;
        public string Label2Text { get => _label2Text; set => SetProperty(ref _label2Text, value); }
        private string _label3Text;
        public string Label3Text { get => _label3Text; set => SetProperty(ref _label3Text, value); }
        private string _label4Text;
        public string Label4Text { get => _label4Text; set => SetProperty(ref _label4Text, value); }
        #endregion

        #region collections
        /// <summary>
        /// The constructor creates each collection once. Reloads clear and refill the same
        /// instances, so bound lists keep their source.
        /// </summary>
        public ObservableCollection<HomeMenuItem> HomeMenuRow1Items { get; set; }
        public ObservableCollection<HomeMenuItem> HomeMenuRow2Items { get; set; }
        public ObservableCollection<HomeMenuItem> HomeMenuRow3Items { get; set; }
        #endregion

        #region bools
        private bool _isRow1Visible;
        /// <summary>
        /// LoadMenuItems sets these to true for each row it fills. Nothing in this class sets them
        /// back to false.
        /// </summary>
        public bool IsRow1Visible { get => _isRow1Visible; set => SetProperty(ref _isRow1Visible, value, () => { RaisePropertyChanged(nameof(IsRow1Visible)); }); }
        private bool _isRow2Visible;
        public bool IsRow2Visible { get => _isRow2Visible; set => SetProperty(ref _isRow2Visible, value, () => { RaisePropertyChanged(nameof(IsRow2Visible)); }); }
        private bool _isRow3Visible;
        public bool IsRow3Visible { get => _isRow3Visible; set => SetProperty(ref _isRow3Visible, value, () => { RaisePropertyChanged(nameof(IsRow3Visible)); }); }
        #endregion

        #region commands
        /// <summary>
        /// The parameter is the tapped item's SeqNo in string form.
        /// </summary>
        public DelegateCommand<string> MenuItemCommand { get; }
        #endregion

        public HomeViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                MenuItemCommand = new DelegateCommand<string>(OnMenuItemCommandExecuted);

                HomeMenuRow1Items = new ObservableCollection<HomeMenuItem>();
                HomeMenuRow2Items = new ObservableCollection<HomeMenuItem>();
                HomeMenuRow3Items = new ObservableCollection<HomeMenuItem>();

                InitializePage();
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // A New navigation is skipped because the constructor has already run
                // InitializePage. Returning to the page reloads the menu and labels.
                if(parameters.GetNavigationMode() == NavigationMode.New)
                {
                    return;
                }

                InitializePage();
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        /// <summary>
        /// IsBusy stays true across the await, and the finally block clears it even on failure.
        /// BindPageItems reads TheMember, so it runs only after the awaited member call has
        /// finished.
        /// </summary>
        public async void InitializePage()
        {
            try
            {
                IsBusy = true;

                LoadMenuItems();

                await CheckInternetAndGetMemberAsync(true, nameof(InitializePage));

                BindPageItems();
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void LoadMenuItems()
        {
            try
            {
                // For example, HomeMenuRows 4 and HomeMenuRowItems 7 give 3 rows of 5. A zero or
                // negative value returns before the clear, so any earlier items are kept.
                menu_rows = TheClient.HomeMenuRows > 3 ? 3 : TheClient.HomeMenuRows;
                menu_cols = TheClient.HomeMenuRowItems > 5 ? 5 : TheClient.HomeMenuRowItems;
                if (menu_rows <= 0 || menu_cols <= 0)
                {
                    return;
                }

                HomeMenuRow1Items.Clear();
                HomeMenuRow2Items.Clear();
                HomeMenuRow3Items.Clear();

                List<HomeMenuItem> homemenu = App.DbService.GetHomeMenu();
                // The record count must equal rows times columns exactly; a 2 by 4 layout, for
                // instance, needs 8 records. A null list or a mismatch returns after the clear,
                // which leaves all rows empty.
                if (menu_rows * menu_cols != homemenu?.Count)
                {
                    return;
                }

                foreach (HomeMenuItem item in homemenu)
                {
                    // Spaces are stripped to form the resource key, so "My Points" looks up
                    // "MyPoints" in the Constants.DefaultCultureInfo culture. A key that is
                    // missing or empty blanks the item's text.
                    string itemName = item.MenuItemText1.Replace(" ", "");
                    string itemText = MenuResources.ResourceManager.GetString(itemName, new System.Globalization.CultureInfo(Constants.DefaultCultureInfo));
                    if(string.IsNullOrEmpty(itemText))
                    {
                        item.MenuItemText1 = "";
                    }
                    else
                    {
                        item.MenuItemText1 = itemText ?? item.MenuItemText1;
                    }
                }
                
                int i = 0;
                // Items are split by position. With 3 rows of 4, indices 0 to 3 go to row 1, 4 to
                // 7 to row 2, and 8 to 11 to row 3.
                switch (menu_rows)
                {
                    case 1:
                        foreach (HomeMenuItem item in homemenu)
                        {
                            HomeMenuRow1Items.Add(item);
                        }
                        IsRow1Visible = true;
                        break;
                    case 2:
                        foreach (HomeMenuItem item in homemenu)
                        {
                            if (i < menu_cols)
                            {
                                HomeMenuRow1Items.Add(item);
                            }
                            else
                            {
                                HomeMenuRow2Items.Add(item);
                            }
                            i++;
                        }
                        IsRow1Visible = true;
                        IsRow2Visible = true;
                        break;
                    case 3:
                        foreach (HomeMenuItem item in homemenu)
                        {
                            if (i < menu_cols)
                            {
                                HomeMenuRow1Items.Add(item);
                            }
                            else if(i < menu_cols * 2)
                            {
                                HomeMenuRow2Items.Add(item);
                            }
                            else
                            {
                                HomeMenuRow3Items.Add(item);
                            }
                            i++;
                        }
                        IsRow1Visible = true;
                        IsRow2Visible = true;
                        IsRow3Visible = true;
                        break;
                }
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
                // DoDynamicTags is applied only to Label1 here and to the Label3 fallback.
                Label1Text = DoDynamicTags(HomeResources.Label1);
                Label2Text = HomeResources.Label2;
                Label4Text = HomeResources.Label4;
                
                // With a member, Label3 shows the points balance; without one, it shows the Label3
                // resource text.
                if (TheMember != null)
                {
                    SetLabelPointsWithAnimation(TheMember.PointsBalance);
                }
                else
                {
                    Label3Text = DoDynamicTags(HomeResources.Label3);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        private async void OnMenuItemCommandExecuted(string menuId)
        {
            string pageName = "";
            try
            {
                // The id is parsed with int.Parse, so a non-numeric id throws and ends in
                // HandleError. The rows are searched in order, and the first SeqNo match wins.
                if (string.IsNullOrEmpty(menuId))
                {
                    return;
                }
                
                HomeMenuItem item = HomeMenuRow1Items.FirstOrDefault(x => x.SeqNo == int.Parse(menuId)) ?? HomeMenuRow2Items.FirstOrDefault(x => x.SeqNo == int.Parse(menuId)) ?? HomeMenuRow3Items.FirstOrDefault(x => x.SeqNo == int.Parse(menuId));
                if (item == null)
                {
                    return;
                }

                if (!CheckInternetAndAllowedOfflinePages(item.TargetPage))
                {
                    return;
                }

                // pageName is set only after the checks pass. An early return therefore still
                // reaches the finally block, which logs an empty name.
                pageName = item.MenuItemText1;

                // A stored out-of-date flag takes precedence. The user gets a version alert
                // pointing to the app-store address instead of the target page.
                if (Pref.GetPreference("IsOutOfDate", false))
                {
                    await ShowOutOfDateVersionAlert(new DisplayAlert()
                    {
                        Title = HomeResources.AppVersionOutOfDate,
                        Message = HomeResources.AppVersionQuestion,
                        AcceptButton = CommonResources.ConfirmYes,
                        CancelButton = CommonResources.ConfirmNo
                    }, Util.GetAppStoreUrl("com.jalbetor.brideren", "pa"));
                }
                else if (item.IsBrowserItem)
                {
                    // Browser items hand their TargetUrl to the target page under the
                    // "NavigateURL" key.
                    await NavigationService.NavigateAsync($"Index/Navigation/{item.TargetPage}", new NavigationParameters() { { "NavigateURL", item.TargetUrl } }, false);
                }
                else
                {
                    await NavigationService.NavigateAsync($"Index/Navigation/{item.TargetPage}", null, false);
                }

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

        /// <summary>
        /// Shows the balance with group separators. The format "##,###" renders zero as an empty
        /// string, which is why non-positive balances are written as "0". In an en-US culture, 1234
        /// shows as "1,234".
        /// </summary>
        private void SetLabelPointsWithAnimation(int pointsBalance)
        {
            try
            {
                if (pointsBalance >= 100)
                {
                    // For 100 or more, a count-up is queued on the UI thread. The final value is
                    // written immediately below, then overwritten by the counting values once the
                    // queued work runs, ending at the same figure.
                    Device.BeginInvokeOnMainThread(async () => {

                        int steps = Util.GetPointsBalanceAnimationSteps(pointsBalance);
                        for (int i = 0; i < pointsBalance; i += steps)
                        {
                            // The one-millisecond await yields between updates so each
                            // intermediate value can be drawn.
                            await Task.Delay(1);
                            Label3Text = i.ToString("##,###");
                        }

                        Label3Text = pointsBalance.ToString("##,###");
                    });
                }

                Label3Text = pointsBalance > 0 ? pointsBalance.ToString("##,###") : "0";
            }
            catch (Exception ex)
            {
                // On failure the label falls back to "0", and the error goes to Log.HandleError
                // rather than HandleError.
                Label3Text = "0";
                Log.HandleError(ex);
            }
        }
    }
}
