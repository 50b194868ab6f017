/*
 * Drives the popup where the member chooses how many units of an offer to reserve and then
 * confirms. The offer arrives as the "Offer" navigation parameter. The decrease command stops at
 * 1, and the increase command adds a unit only while the offer's limit and the points balance
 * allow it. Playing confirms the count, refreshes the member to recheck the points, redeems that
 * many units through BaseService and reports the result. It then closes the popup and sends
 * "OfferReserved", which the offer page uses to reload its details. IsBusy and PlayButtonEnabled
 * are restored in finally however the play ends.
 */
using System;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace BrideRen.ViewModels
{
    public class OfferReservePopupViewModel : BaseViewModel
    {

        //*************************************
        // Constructor
        //*************************************


        public OfferReservePopupViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
            : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                // The Task-returning play handler is wrapped in an async lambda; TotalEntries
                // starts at one entry from its field initializer.
                PlayCommand = new DelegateCommand(async () => await OnPlayCommandExecuted());
                ButtonDecreaseCommand = new DelegateCommand(ButtonDecrease);
                ButtonIncreaseCommand = new DelegateCommand(ButtonIncrease);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }


        //*************************************
        // Attributes
        //*************************************
        private int _totalEntries = 1;
        /// <summary>
        /// The play button starts enabled and is turned off only while a play is in progress.
        /// </summary>
        private bool _playbuttonEnabled = true;

        //*************************************
        // Atributes Get & Set
        //*************************************


        public Offer SelectedOffer { get; set; }


        public int TotalEntries
        {
            get => _totalEntries;
            // Raises the notification on every assignment, including when an increase at the limit
            // stores the same value.
            set
            {
                _totalEntries = value;
                RaisePropertyChanged("TotalEntries");
            }
        }

        public bool PlayButtonEnabled
        {
            get => _playbuttonEnabled;
            set
            {
                _playbuttonEnabled = value;
                RaisePropertyChanged("PlayButtonEnabled");
            }
        }

        //*************************************
        // Commands with Get & Set
        //*************************************

        public DelegateCommand PlayCommand { get; }
        public DelegateCommand ButtonDecreaseCommand { get; }
        public DelegateCommand ButtonIncreaseCommand { get; }

        //*************************************
        // Methods
        //*************************************

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // The offer is read without checking that the key is present, and the counting and
                // play handlers all dereference SelectedOffer.
                SelectedOffer = parameters.GetValue<Offer>("Offer");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void ButtonDecrease()
        {
            try
            {
                var newEntries = TotalEntries - 1;

                // Clamps at one: from 1 the step gives 0, which is raised back to 1, so the count
                // never drops below a single entry.
                if (newEntries <= 0)
                    newEntries = 1;

                TotalEntries = newEntries;
            }
            catch (Exception ex)
            {
                // Any failure falls back to a single entry.
                TotalEntries = 1;
                HandleError(ex);
            }
        }

        private void ButtonIncrease()
        {
            try
            {
                // Max is the offer's own limit. It is the remaining units when MaxUnits is
                // positive and the points limit when MaxUnits is zero. A negative MaxUnits leaves
                // it at 0, which blocks any increase.
                int Max = 0;
                int maxByPoints;

                // A zero points cost is treated as 1 so the divisions below cannot divide by zero;
                // a cost of 0 with a balance of 300 allows 300 entries by points.
                var pointsCost = (SelectedOffer.PointsCost == 0) ? 1 : SelectedOffer.PointsCost;

                //is maximum by property
                if (SelectedOffer.MaxUnits > 0)
                {
                    //The user might have redeemed the deal in another device so re-check
                    Max = SelectedOffer.MaxUnits - SelectedOffer.UnitsEarned;
                }
                else if (SelectedOffer.MaxUnits == 0)
                    Max = SelectedOffer.PointsBalance / pointsCost;

                // Integer division gives the units the balance can pay for, and the allowed count
                // is the smaller of this and Max. With MaxUnits 5, 2 earned, a balance of 700 and
                // a cost of 300, Max is 3 and 700/300 is 2, so at most 2 entries are allowed.
                maxByPoints = SelectedOffer.PointsBalance / pointsCost;

                if (maxByPoints > Max)
                    maxByPoints = Max;

                var newEntries = TotalEntries + 1;

                // A step past the limit is undone, so TotalEntries keeps its current value rather
                // than being lowered to the limit.
                if (newEntries > maxByPoints)
                    newEntries--;

                TotalEntries = newEntries;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing offer, falls back to a single entry.
                TotalEntries = 1;
                HandleError(ex);
            }
        }

        /// <summary>
        /// Onlies when the member has enoug Points to play 
        /// </summary>
        /// <returns>The play command execution.</returns>
        private async System.Threading.Tasks.Task OnPlayCommandExecuted()
        {
            try
            {
                //  A.: Activate the loader
                IsBusy = true;

                //  B.: Enable/Disable the Play button
                PlayButtonEnabled = false;

                // Without a connection the method ends silently, and finally still restores the
                // loader and the button. The confirm prompt shows the entry count and the total
                // cost with thousands separators, so 3 entries at 1250 points show "3,750".
                if (Util.HasInternetConnection())
                {

                    //  C.: Ask is sure to play the offer
                    if (!await PageDialogService.DisplayAlertAsync(Resources.OffersReserveResources.PlayConfirmTitle,
                        string.Format(Resources.OffersReserveResources.PlayConfirmEntriesMessage, TotalEntries,
                            $"{TotalEntries * SelectedOffer.PointsCost:n0}"), Resources.OffersReserveResources.PopUpOkButton, Resources.OffersReserveResources.PopUpCancelButton))
                        return;

                    //   D.: Check again if member still has the necesarry points to play... Otherwise not continuous
                    await CheckIfStillCanPlay();

                   

                    // CheckIfStillCanPlay has just set CanPlay from the freshly fetched balance
                    // compared with cost times entries.
                    if (!SelectedOffer.CanPlay)
                    {
                        await PageDialogService.DisplayAlertAsync(Resources.CommonResources.InsufficientPointsTitle, Resources.CommonResources.InsufficientPointsMessage, Resources.CommonResources.ConfirmOk);
                        return;
                    }

                    //****************************************************
                    // ** All pre-play checks going well...
                    // **
                    // ** Redeem the Offer
                    // ***************
                    using (var userDialogsInstance = Acr.UserDialogs.UserDialogs.Instance.Loading(Resources.CommonResources.BtnWaitText))
                    {
                        // All TotalEntries are redeemed in one request. Whether it succeeds or
                        // fails, the member is refreshed, the popup closes and "OfferReserved" is
                        // sent, so the offer page reloads either way.
                        var redeemResult = await BaseService.RedeemOfferAsync(SelectedOffer.OfferId, TotalEntries);

                        if (redeemResult.Success)
                        {
                            // The shared flag in Constants is set only when the redeem succeeds.
                            Constants.ItWasOfflineOrRedeemed = true;

                            // The server's title is preferred and the resource title is the
                            // fallback; the server's message is shown either way.
                            var title = string.IsNullOrEmpty(redeemResult.Title) ? Resources.OffersResources.OfferConfirmTitle : redeemResult.Title;

                            await PageDialogService.DisplayAlertAsync(title, redeemResult.Message, Resources.CommonResources.ConfirmOk);
                        }
                        else
                        {
                            // Error code "WS16" shows the insufficient-points alert, while any
                            // other code, or no code at all, shows this general error title and
                            // message.
                            var title = Resources.CommonResources.ErrorTitle; //default
                            var message = Resources.CommonResources.ErrorMessage; //default
                            if (!string.IsNullOrEmpty(redeemResult.ErrorCode))
                            {
                                if (redeemResult.ErrorCode.Equals("WS16"))
                                {
                                    await PageDialogService.DisplayAlertAsync(Resources.CommonResources.InsufficientPointsTitle, Resources.CommonResources.InsufficientPointsMessage, Resources.CommonResources.ConfirmOk);
                                }
                                else
                                {
                                    await PageDialogService.DisplayAlertAsync(title, message, Resources.CommonResources.ConfirmOk);
                                }
                            }
                            else
                            {
                                await PageDialogService.DisplayAlertAsync(title, message, Resources.CommonResources.ConfirmOk);
                            }

                        }

                        //   E.: Check if still can play or rather has no more points
                        await CheckIfStillCanPlay();
                    }


                    //  F.: Close the pop-up window
                    await PopupNavigation.Instance.PopAsync();

                    //We need it so that when we re/open, the new info about Points is updated
                    MessagingCenter.Send<App, string>(App.Current, "OfferReserved", null);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                // This also runs after the early returns for a cancelled confirmation or
                // insufficient points, so the popup never stays busy or disabled.
                IsBusy = false;
                PlayButtonEnabled = true;
            }
        }


        /// <summary>
        /// Checks if the member still have the required Points to play
        /// </summary>
        private async System.Threading.Tasks.Task CheckIfStillCanPlay()
        {
            try
            {
                using (var userDialogsInstance = Acr.UserDialogs.UserDialogs.Instance.Loading(Resources.CommonResources.BtnWaitText))
                {
                    //get the member information that is stored in the Base View Model
                    await CheckInternetAndGetMemberAsync();
                }

                // Compares the balance with the cost of all chosen entries. A balance of 1000 with
                // a cost of 300 passes for 3 entries, which need 900, and fails for 4, which need
                // 1200. A null member also makes CanPlay false.
                if (TheMember != null && (TheMember.PointsBalance >= (SelectedOffer.PointsCost * TotalEntries)))
                {
                    SelectedOffer.CanPlay = true;
                }
                else
                {
                    SelectedOffer.CanPlay = false;

                }
            }
            catch (Exception ex)
            {
                // A failed check counts as unable to play.
                SelectedOffer.CanPlay = false;
                HandleError(ex);
            }
        }







    }
}
