/*
 * Shows one offer received through the navigation parameter "Offer" and runs its redemption.
 * OnNavigatedTo stores the offer in SelectedOffer and builds the title from its type, so it must
 * run before redemption or CheckIfStillCanPlay read that offer. Redemption asks the user to
 * confirm, fetches the member and compares the points balance with the offer's cost. It then calls
 * the redeem service, recomputes CanRedeem from the refreshed member and shows the server's reply.
 * Failures in these paths lead to DisplayErrorMessage, which alerts and navigates back.
 */
using System;
using Acr.UserDialogs;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using BrideRen.Resources;

namespace BrideRen.ViewModels
{
    public class OfferViewModel : BaseViewModel
    {
        private Offer _selectedOffer;

        public Offer SelectedOffer
        {
            get { return _selectedOffer; }
            set { _selectedOffer = value; RaisePropertyChanged("SelectedOffer"); }
        }

        private bool _canRedeem;

        public bool CanRedeem
        {
            get
            {
                return _canRedeem;
            }
            set
            {
                // Unlike the other setters here, this one goes through SetProperty, which compares
                // the old and new value before the callback raises the change notification.
                SetProperty(ref _canRedeem, value, () => RaisePropertyChanged("CanRedeem"));
                
            }
        }

        private string _button1Text;

        public string Button1Text
        {
            get { return _button1Text; }
            set { _button1Text = value; RaisePropertyChanged("Button1Text"); }
        }

        private string _Label1Text;

        public string Label1Text
        {
            get { return _Label1Text; }
            set { _Label1Text = value; RaisePropertyChanged("Label1Text"); }
        }

        public DelegateCommand RedeemCommand { get; }
        /// <summary>
        /// Reports CanRedeem as it is at the moment of the call, so it is false while a redemption
        /// request is running.
        /// </summary>
        private bool RedeemCommandCanExecute() => CanRedeem;

        public OfferViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : base(navigationService, baseService,pageDialogService)
        {
           
        }

        /// <summary>
        /// The method is async void, so nothing awaits it; every failure is handled in the catch,
        /// and the finally clears IsBusy on every path, including the early returns.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            IsBusy = true;
            try
            {
                // Coming back to this page makes it pop itself at once, so the user lands on the
                // page before it instead of seeing this offer again.
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    
                    await NavigationService.GoBackAsync();
                    return;
                }

                // The loading dialog is disposed when the using block exits, which also covers the
                // returns inside it.
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    if (parameters.ContainsKey("Offer"))
                    {
                        SelectedOffer = parameters.GetValue<Offer>("Offer");
                        // The key can be present but hold null; that is treated like a missing
                        // offer.
                        if (SelectedOffer == null)
                        {
                            DisplayErrorMessage();
                            return;
                        }

                        // Only these two offer types set a title here; any other type keeps
                        // whatever title the page already has.
                        if (SelectedOffer.OfferTypeId == Constants.OfferType50)
                        {
                            // Placeholders are filled by plain Replace, not string.Format: with
                            // UnitsEarned 3 and Multiple 2, "{0}" becomes "3" and "{1}" becomes
                            // "2", and any other braces stay as written.
                            SetTitle(OffersResources.Offer50Title.Replace("{0}", SelectedOffer.UnitsEarned.ToString()).Replace("{1}", SelectedOffer.Multiple.ToString()));
                        }
                        else
                            if (SelectedOffer.OfferTypeId == Constants.OfferType76)
                        {
                            SetTitle(OffersResources.Offer76Title.Replace("{0}", SelectedOffer.UnitsEarned.ToString()));
                        }

                        IsEmpty = false;

                    }
                    else
                    {
                        DisplayErrorMessage();
                        return;
                    }
                }

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sets the default button label and marks the page empty; any error goes to HandleError.
        /// </summary>
        private void BindPageItems()
        {
            try
            {
                Button1Text = OffersResources.Button1;
                IsEmpty = true;

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Does nothing without an internet connection. IsBusy is reset when that path finishes,
        /// also after an exception.
        /// </summary>
        private async void OnRedeemCommandExecuted()
        {
            try
            {
                if (Util.HasInternetConnection())
                {
                    IsBusy = true;

                    // If the user cancels, the method skips straight to clearing IsBusy.
                    if (await PageDialogService.DisplayAlertAsync(
                        OffersResources.OfferConfirmTitle,
                        OffersResources.OfferConfirmMessage,
                        CommonResources.ConfirmOk,
                        CommonResources.ConfirmCancel))
                    {
                        // The balance is fetched fresh here rather than read from TheMember.
                        var member = await BaseService.GetMemberAsync(TheClient.DeviceTypeIds);
                        if (member != null)
                        {
                            // Example: a balance of 500 against a cost of 300 makes this true; a
                            // balance of 200 makes it false and leads to the error alert and back
                            // navigation.
                            CanRedeem = member.PointsBalance >= SelectedOffer.PointsCost;
                            if (CanRedeem)
                            {
                                // CanRedeem stays false for the whole service call, and the
                                // original button label is kept so it can be restored afterwards.
                                CanRedeem = false;
                                string sButtonText = Button1Text;
                                Button1Text = CommonResources.BtnWaitText;

                                var oRedeemOutput = await BaseService.RedeemOfferAsync(SelectedOffer.OfferId, 0);
                                // Recomputes CanRedeem from the refreshed member: redeeming a
                                // 300-point offer from 500 leaves 200, so CanRedeem ends up false.
                                await CheckIfStillCanPlay();

                                Button1Text = sButtonText;

                                // An empty title falls back to the confirm title, and an empty
                                // message falls back to Constants.ErrorMessage.
                                var sTitle = string.IsNullOrEmpty(oRedeemOutput.Title) ? OffersResources.OfferConfirmTitle : oRedeemOutput.Title;
                                await PageDialogService.DisplayAlertAsync(
                                        sTitle,
                                        string.IsNullOrEmpty(oRedeemOutput.Message) ? Constants.ErrorMessage : oRedeemOutput.Message,
                                        CommonResources.ConfirmOk);

                                // Only a non-empty message sets the shared flag and pops the page;
                                // otherwise the user stays here after the alert.
                                if (!string.IsNullOrEmpty(oRedeemOutput.Message))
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
                    // Not reached after an exception, which is why the catch clears IsBusy too.
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                HandleError(ex);
            }
        }

        /// <summary>
        /// Refreshes TheMember through the base helper while a loading dialog is shown, then sets
        /// CanRedeem only if a member exists and can still cover the cost. SetTitle(null) clears
        /// the title afterwards, and any exception leaves CanRedeem false.
        /// </summary>
        private async System.Threading.Tasks.Task CheckIfStillCanPlay()
        {
            try
            {
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync();
                }

                
                if (TheMember != null && TheMember.PointsBalance >= SelectedOffer.PointsCost)
                {
                    CanRedeem = true;
                }
                else
                    CanRedeem = false;

                SetTitle(null);
            }
            catch (Exception ex)
            {
                CanRedeem = false;
                HandleError(ex);
            }
        }

        /// <summary>
        /// Being async void, this returns to its caller at the first await, so the caller's return
        /// and its finally, such as clearing IsBusy, run while the alert is still open; the back
        /// navigation happens only after the alert is dismissed.
        /// </summary>
        private async void DisplayErrorMessage()
        {
            try
            {
                await PageDialogService.DisplayAlertAsync(
                                CommonResources.GeneralErrorTitle,
                                CommonResources.GeneralErrorMessage,
                                CommonResources.ConfirmOk);

                await NavigationService.GoBackAsync();

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
    }
}
