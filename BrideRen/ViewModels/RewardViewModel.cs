/*
 * Shows one reward passed in through navigation parameters and lets the member redeem it when
 * their points balance covers its cost. On arrival, OnNavigatedTo loads the member, resets the
 * page text through BindPageItems, fills the button text with the reward's points and sets
 * CanRedeem, which also enables or disables RedeemCommand. Redeeming asks for confirmation,
 * fetches the member again to recheck the balance, calls the redeem service, refreshes state
 * through CheckIfStillCanPlay and shows the returned message. A non-empty message sets
 * Constants.ItWasOfflineOrRedeemed before going back, which makes RewardsViewModel reload its
 * list. A missing reward or member ends in DisplayErrorMessage, which alerts and navigates back.
 */
using AppDomain.Helpers;
using AppDomain.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using BrideRen.Resources;
using BrideRen.Views;
using Reward = AppDomain.Models.Reward;
using AppDomain.Interfaces;
using AppDomain.Services;
using Acr.UserDialogs;

namespace BrideRen.ViewModels
{
    public class RewardViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only from the "Reward" navigation parameter; a null value sends the page down the
        /// error path instead of binding.
        /// </summary>
        private Reward _selectedReward;
        public Reward SelectedReward
        {
            get => _selectedReward;
            set
            {
                _selectedReward = value;
                RaisePropertyChanged(nameof(SelectedReward));
            }
        }
        public DelegateCommand RedeemCommand { get; }

        private bool _canRedeem;
        /// <summary>
        /// RedeemCommand observes this property, so every change here re-evaluates whether the
        /// redeem button is enabled.
        /// </summary>
        public bool CanRedeem
        {
            get => _canRedeem;
            set
            {
                SetProperty(ref _canRedeem, value, () =>
                {
                    RaisePropertyChanged(nameof(CanRedeem));
                });
            }
        }

        /// <summary>
        /// Holds a resource template until OnNavigatedTo replaces the points tag inside it with the
        /// reward's formatted cost.
        /// </summary>
        private string _button1Text;

        public string Button1Text
        {
            get => _button1Text;
            set
            {
                _button1Text = value;
                RaisePropertyChanged(nameof(Button1Text));
            }
        }
        private string _Label1Text;

        public string Label1Text
        {
            get => _Label1Text;
            set
            {
                _Label1Text = value;
                RaisePropertyChanged(nameof(Label1Text));
            }
        }

        public RewardViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
            : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                // ObservesProperty raises CanExecuteChanged whenever CanRedeem changes, so no code
                // has to refresh the command by hand.
                RedeemCommand = new DelegateCommand(OnRedeemCommandExecuted, RedeemCommandCanExecute)
                                    .ObservesProperty(() => CanRedeem);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }
        
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Both flags are restored in the finally block, including on the early returns
                // below.
                IsBusy = true;
                IsNotNavigating = false;

                // A back navigation onto this page does not redisplay it; it passes straight back
                // to the previous page.
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    await NavigationService.GoBackAsync();
                    return;
                }

                // The loading dialog is disposed when the using block ends, including on the
                // returns inside it.
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync();

                    // BindPageItems resets Button1Text to the unfilled template and IsEmpty to
                    // true, so the tag substitution below starts from the template on every visit.
                    BindPageItems();

                    if (NoServer)
                    {
                        return;
                    }
                    if (parameters.ContainsKey("Reward"))
                    {
                        SelectedReward = parameters.GetValue<Reward>("Reward");
                        if (SelectedReward == null)
                        {
                            DisplayErrorMessage();
                            return;
                        }

                        // For example, Points 12500 with "{0:n0}" gives "12,500" in a culture
                        // using commas as group separators, and that text replaces the points tag
                        // in the template.
                        Button1Text = DynamicTagHelper.PopulateDynamicTag(Button1Text, CommonResources.PointsTag, string.Format("{0:n0}", SelectedReward.Points));
                        // For example, a balance of 10000 against a cost of 12500 gives false and
                        // leaves the redeem button disabled.
                        CanRedeem = TheMember.PointsBalance >= SelectedReward.Points;
                        IsEmpty = false;
                    }
                    else
                    {
                        // Without a "Reward" key there is nothing to show, so the page alerts and
                        // goes back.
                        DisplayErrorMessage();
                    }
                }
            }
            catch (Exception e)
            {
                HandleError(e);
            }
            finally
            {
                IsBusy = false;
                IsNotNavigating = true;
            }
        }

        private void BindPageItems()
        {
            try
            {
                SetTitle();
                
                Label1Text = CommonResources.TAndC;
                Button1Text = RewardsResources.Button1;
                
                IsEmpty = true;
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }
        
        private bool RedeemCommandCanExecute()
        {
            return CanRedeem;
        }

        /// <summary>
        /// Runs as async void from the command; every exception is caught here, and IsBusy is
        /// cleared in finally whether or not the user confirmed.
        /// </summary>
        async void OnRedeemCommandExecuted()
        {
            try
            {
                if (Util.HasInternetConnection(true, "OnRedeemCommandExecuted"))
                {
                    IsBusy = true;

                    // The alert returns true only for the accept button; cancelling skips all
                    // remaining steps.
                    if (await PageDialogService.DisplayAlertAsync(
                        RewardsResources.RedeemConfirmTitle,
                        string.Format(RewardsResources.RedeemConfirmMessage, string.Format("{0:n0}", SelectedReward.Points)),
                        CommonResources.ConfirmOk,
                        CommonResources.ConfirmCancel))
                    {
                        using (UserDialogs.Instance.Loading(CommonResources.BtnWaitText))
                        {
                            // The member is fetched again instead of reusing TheMember, so the
                            // balance is rechecked right before redeeming.
                            var member = await BaseService.GetMemberAsync(TheClient.DeviceTypeIds, true);
                            if (member != null)
                            {
                                CanRedeem = member.PointsBalance >= SelectedReward.Points;

                                if (CanRedeem)
                                {
                                    // Clearing CanRedeem disables the command while the redeem
                                    // call runs, so a second tap cannot start another redemption;
                                    // CheckIfStillCanPlay then sets it from the refreshed balance.
                                    CanRedeem = false;

                                    var redeemOutput = await BaseService.RedeemRewardAsync(SelectedReward.RewardId);

                                    await CheckIfStillCanPlay();

                                    var title = string.IsNullOrEmpty(redeemOutput.Title) ? RewardsResources.RedeemConfirmTitle : redeemOutput.Title;

                                    // An empty message is treated as a failure: a generic error is
                                    // shown and the page stays open.
                                    if (string.IsNullOrEmpty(redeemOutput.Message))
                                    {
                                        await PageDialogService.DisplayAlertAsync(
                                            CommonResources.GeneralErrorTitle,
                                            Constants.ErrorMessage,
                                            CommonResources.ConfirmOk);
                                    }
                                    else
                                    {
                                        await PageDialogService.DisplayAlertAsync(
                                            title,
                                            redeemOutput.Message,
                                            CommonResources.ConfirmOk);
                                    }

                                    // The static flag makes RewardsViewModel reload its list when
                                    // this back navigation lands on it.
                                    if (!string.IsNullOrEmpty(redeemOutput.Message))
                                    {
                                        Constants.ItWasOfflineOrRedeemed = true;
                                        await NavigationService.GoBackAsync();
                                    }
                                }
                                else
                                {
                                    DisplayErrorMessage();
                                }
                            }
                            else
                            {
                                DisplayErrorMessage();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                HandleError(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reloads the member and recomputes CanRedeem; any exception leaves CanRedeem false so
        /// redeeming stays disabled.
        /// </summary>
        private async Task CheckIfStillCanPlay()
        {
            try
            {
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync();
                }

                // A missing member counts as not enough points; for example, a refreshed balance
                // of 5000 against a cost of 12500 sets false.
                if (TheMember != null && TheMember.PointsBalance >= SelectedReward.Points)
                {
                    CanRedeem = true;
                }
                else
                {
                    CanRedeem = false;
                }
                SetTitle();
            }
            catch (Exception e)
            {
                CanRedeem = false;
                HandleError(e);
            }
        }

        /// <summary>
        /// Being async void, callers continue immediately after calling it, so their finally blocks
        /// run before this alert is dismissed and before the back navigation happens.
        /// </summary>
        private async void DisplayErrorMessage()
        {
            try
            {
                await PageDialogService.DisplayAlertAsync(
                    RewardsResources.RewardErrorTitle,
                    RewardsResources.RewardErrorMessage,
                    CommonResources.ConfirmOk);

                await NavigationService.GoBackAsync();
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }
    }
}
