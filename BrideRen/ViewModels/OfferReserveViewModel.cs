/*
 * Backs the offer detail page. The offer arrives as the "Offer" navigation parameter, and the page
 * fetches the member and the offer's server details. From these it sets the unit counters, the
 * button and terms texts, and CanRedeem, which the redeem command observes to enable itself.
 * Redeeming checks the points and opens "OfferReservePopup" with the offer, after setting its
 * PointsBalance from the member. After a reservation the popup sends "OfferReserved", and the
 * constructor's subscription reloads the details until Destroy removes it.
 */
using System;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using BrideRen;
using Xamarin.Forms;

namespace BrideRen.ViewModels
{
    public class OfferReserveViewModel : BaseViewModel
    {

        //*************************************
        // Constructor
        //*************************************

        public OfferReserveViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
            : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                // ObservesProperty re-evaluates RedeemCommandCanExecute whenever CanRedeem raises
                // a change, so setting CanRedeem alone enables or disables the bound button.
                RedeemCommand = new DelegateCommand(OnRedeemCommandExecuted, RedeemCommandCanExecute)
                    .ObservesProperty(() => CanRedeem);

                // The handler reloads the details for the current SelectedOffer but does not call
                // BindPageItems, so only the counters and CanRedeem set by the reload change.
                MessagingCenter.Subscribe<App, string>(App.Current, "OfferReserved", async (snd, arg) =>
                {
                    await GetMemberPointsBalanceAndOfferDetailsAsync(SelectedOffer.OfferId);
                });
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        //******************************************
        // Attributes affected by Get & Set        *
        //******************************************

        private Offer _selectedOffer;
        private bool _unitsEarnedVisible;
        private int _unitsAvailable;
        private int _unitsActivated;
        private string _button1Text;
        private string _Label1Text;

        //*************************************
        // Atributes Get & Set
        //*************************************

 


        public Offer SelectedOffer
        {
            get => _selectedOffer;
            set
            {
                _selectedOffer = value;
                RaisePropertyChanged("SelectedOffer");
            }
        }

        public bool UnitsEarnedVisible
        {
            get => _unitsEarnedVisible;
            // When the value changes, both the callback and SetProperty raise the notification, so
            // bindings get it twice; an unchanged value raises none. The two unit properties below
            // work the same way.
            set => SetProperty(ref _unitsEarnedVisible, value, () => { RaisePropertyChanged("UnitsEarnedVisible"); });
        }

        public int UnitsAvailable
        {
            get => _unitsAvailable;
            set => SetProperty(ref _unitsAvailable, value, () => { RaisePropertyChanged("UnitsAvailable"); });
        }

        public int UnitsActivated
        {
            get => _unitsActivated;
            set => SetProperty(ref _unitsActivated, value, () => { RaisePropertyChanged("UnitsActivated"); });
        }

        public string Button1Text
        {
            get => _button1Text;
            set
            {
                _button1Text = value;
                RaisePropertyChanged("Button1Text");
            }
        }

        public string Label1Text
        {
            get => _Label1Text;
            set
            {
                _Label1Text = value;
                RaisePropertyChanged("Label1Text");
            }
        }

      

        //*************************************
        // Commands with Get & Set
        //*************************************

        public DelegateCommand RedeemCommand { get; }

        //*************************************
        // Methods
        //*************************************

        private bool RedeemCommandCanExecute()
        {
            return CanRedeem;
        }

        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The detail load also clears IsBusy in its own finally, so the page stops showing
            // busy before BindPageItems runs; this final reset covers the other paths.
            IsBusy = true;
            try
            {

                // Returning to this page from one above it pops this page too, as in the message
                // page.
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                    await NavigationService.GoBackAsync(animated: false);
                else
                {
                    using (var userDialogsInstance = Acr.UserDialogs.UserDialogs.Instance.Loading(Resources.CommonResources.LoadingText))
                    {
                        if (parameters.ContainsKey("Offer"))
                        {
                            SelectedOffer = parameters.GetValue<Offer>("Offer");
                            // A parameter that is present but null shows the error alert and goes
                            // back.
                            if(SelectedOffer == null)
                            {
                                DisplayErrorMessage();
                            }
                            else
                            {
                                // Server details must load before BindPageItems, which reads
                                // MaxUnits, UnitsEarned and FreeItems from SelectedOffer. A failed
                                // load leaves the page empty.
                                await GetMemberPointsBalanceAndOfferDetailsAsync(SelectedOffer.OfferId);
                                // When the server returns no details the load does not throw, so
                                // binding still runs, with CanRedeem already false.
                                if (!IsEmpty)
                                    BindPageItems();
                            }

                        }
                        else
                            DisplayErrorMessage();
                    }
                }

                


            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            IsBusy = false;
        }










        /// <summary>
        /// Gets the member's points balance and Offer Details
        /// </summary>
        private async System.Threading.Tasks.Task GetMemberPointsBalanceAndOfferDetailsAsync(int offerId)
        {
            try
            {
                // The load sets IsBusy itself because the "OfferReserved" handler calls it without
                // OnNavigatedTo around it.
                IsBusy = true;
                // Make sure the user has an internet connection

                using (var userDialogsInstance = Acr.UserDialogs.UserDialogs.Instance.Loading(Resources.CommonResources.BtnWaitText))
                {

                    //get the member information that is stored in the Base View Model
                    await CheckInternetAndGetMemberAsync();

                    // Update the page's title with the incentive's title
                    SetTitle();

                    // The server copy supplies only units earned, free items and max units; the
                    // rest of SelectedOffer, such as PointsCost and TandC, stays as it was passed
                    // in.
                    var resOffer = await BaseService.GetOfferDetailsAsync(offerId);
                    if(resOffer != null)
                    {
                        SelectedOffer.UnitsEarned = resOffer.UnitsEarned;
                        SelectedOffer.FreeItems = resOffer.FreeItems;
                        SelectedOffer.MaxUnits = resOffer.MaxUnits;
                        // PointsBalance comes from TheMember after the member fetch above; the
                        // popup uses it to limit the number of entries.
                        SelectedOffer.PointsBalance = TheMember.PointsBalance;

                        UnitsActivated = resOffer.UnitsEarned;
                        UnitsAvailable = resOffer.FreeItems;


                        // A positive limit allows redeeming while fewer units are earned than the
                        // limit, so a limit of 3 allows it with 2 earned and refuses it with 3.
                        // With MaxUnits 0 it depends on the balance covering one unit's cost. A
                        // negative MaxUnits leaves CanRedeem unchanged.
                        if (resOffer.MaxUnits > 0)
                        {
                            CanRedeem = resOffer.MaxUnits > resOffer.UnitsEarned;

                        }
                        else
                        {
                            if (resOffer.MaxUnits == 0)
                                CanRedeem = TheMember.PointsBalance >= SelectedOffer.PointsCost;
                        }


                    }
                    else
                    {
                        //could not retrieve Offer's info from server
                        CanRedeem = false;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
                IsEmpty = true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Binds the items of the XAML Page
        /// </summary>
        private void BindPageItems()
        {
            try
            {
                // The label shows the shared terms text only when the offer has terms; otherwise
                // it is empty.
                Label1Text = (string.IsNullOrEmpty(SelectedOffer.TandC)) ? "" : Resources.CommonResources.TAndC;
                // Replaces the points tag in the button text with PointsCost in the current
                // culture's number format with group separators, so 2500 becomes "2,500".
                Button1Text = DynamicTagHelper.PopulateDynamicTag(Resources.OffersReserveResources.Button1, Resources.CommonResources.PointsTag, string.Format("{0:n0}", SelectedOffer.PointsCost));
                // The points check, like the unit limit below, can only turn off what the server
                // details allowed, never turn it on.
                CanRedeem = CanRedeem && TheMember.PointsBalance >= SelectedOffer.PointsCost;
                // Rewrites the counters from SelectedOffer, which the load has just updated from
                // the server values.
                UnitsActivated = SelectedOffer.UnitsEarned;
                UnitsAvailable = SelectedOffer.FreeItems;

                if (SelectedOffer.MaxUnits > 0)
                {
                    var unitsLeft = SelectedOffer.MaxUnits - SelectedOffer.UnitsEarned;

                    // Nothing left, such as MaxUnits 2 with 2 earned giving 0, disables redeeming.
                    if (unitsLeft <= 0)
                    {
                        CanRedeem = false;                     
                    }
                }



                

                // Reached only when no step above threw; an exception leaves IsEmpty unchanged.
                IsEmpty = false;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }





        /// <summary>
        /// Executes the redeem Offer action
        /// </summary>
        private async void OnRedeemCommandExecuted()
        {
            try
            {
                using (var userDialogsInstance = Acr.UserDialogs.UserDialogs.Instance.Loading(Resources.CommonResources.BtnWaitText))
                {
                    //get the member information that is stored in the Base View Model
                    if (TheMember == null)
                    {
                        // The member is fetched only when none is loaded; otherwise the balance
                        // from the last fetch is used for the check.
                        await CheckInternetAndGetMemberAsync();
                    }

                    // Only a single unit's cost is checked here; the popup rechecks the balance
                    // against all chosen entries before redeeming.
                    if (TheMember.PointsBalance < SelectedOffer.PointsCost)
                    {
                        await PageDialogService.DisplayAlertAsync(Resources.CommonResources.InsufficientPointsTitle, Resources.CommonResources.InsufficientPointsMessage, Resources.CommonResources.ConfirmOk);
                        return;
                    }

                    // Load the selected Offer's info
                    SelectedOffer.PointsBalance = TheMember.PointsBalance;

                    // The popup reads PointsBalance from this offer to limit how many entries can
                    // be chosen.
                    await NavigationService.NavigateAsync("OfferReservePopup", new NavigationParameters { { "Offer",SelectedOffer } });
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }


        /// <summary>
        /// The page is gone, so its offer is no longer refreshed after a reservation.
        /// </summary>
        public override void Destroy()
        {
            // Uses the same sender and message name as the Subscribe call in the constructor.
            MessagingCenter.Unsubscribe<App, string>(App.Current, "OfferReserved");
        }

        /// <summary>
        /// This is async void, so OnNavigatedTo does not wait for it: the loader is disposed and
        /// IsBusy cleared while the alert is open, and the page goes back after the user dismisses
        /// the alert.
        /// </summary>
        private async void DisplayErrorMessage()
        {
            try
            {
                await PageDialogService.DisplayAlertAsync(Resources.CommonResources.GeneralErrorTitle, 
                    Resources.CommonResources.GeneralErrorMessage, Resources.CommonResources.ConfirmOk);
                await NavigationService.GoBackAsync();

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }



    }
}
