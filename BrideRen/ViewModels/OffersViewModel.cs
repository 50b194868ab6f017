/*
 * Loads the member's current offers on first navigation, on manual refresh, or on a return
 * navigation after the shared ItWasOfflineOrRedeemed flag was set. LoadOffers checks the
 * connection and member, binds the title and empty text, then fetches, filters and sorts the
 * offers. SetOffersStamps decides for each offer whether its stamps show as icon lists or as a
 * text line, and then OffersFiltered is replaced as a whole. Selecting a row goes through the
 * SelectedOffer setter, which runs OfferSeletedCommand and then clears itself; the command
 * navigates to the "Offer" page with the offer as a parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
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
    /// <summary>
    /// Lists the member's current stamp-card offers, showing earned stamps as icons when they fit
    /// on the card and as text otherwise.
    /// </summary>
    public class OffersViewModel : BaseViewModel
    {
        public OffersViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
        : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                // The handler is async void, so Execute returns before navigation completes, and
                // any error is handled inside the handler.
                OfferSeletedCommand = new DelegateCommand<Offer>(OnOfferSelectedCommandExecuted);
                // Starts as an empty collection so the list has something to bind to before the
                // first load finishes.
                OffersFiltered = new ObservableCollection<Offer>();
                // A manual refresh runs the full load, including the member check.
                RefreshOffersCommand = new DelegateCommand(async () => await LoadOffers());
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        #region -- Public Commands --
        public DelegateCommand<Offer> OfferSeletedCommand { get; }
        public DelegateCommand RefreshOffersCommand { get; }
        #endregion

        #region -- Private and Public Properties --
        ObservableCollection<Offer> _offersFiltered;
        /// <summary>
        /// The collection is always replaced rather than changed in place, so the explicit
        /// RaisePropertyChanged is what makes the list redraw.
        /// </summary>
        public ObservableCollection<Offer> OffersFiltered
        {
            get { return _offersFiltered; }
            set
            {
                _offersFiltered = value;
                RaisePropertyChanged(nameof(OffersFiltered));
            }
        }
        Offer _selectedOffer;
        /// <summary>
        /// Acts as a trigger. A non-null value runs the selection command, then the field is
        /// cleared and the change raised. Setting null only stores null and returns, with no
        /// command and no change notification.
        /// </summary>
        public Offer SelectedOffer
        {
            get => _selectedOffer;
            set
            {
                _selectedOffer = value;
                if (_selectedOffer == null)
                {
                    return;
                }
                OfferSeletedCommand.Execute(_selectedOffer);
                _selectedOffer = null;
                RaisePropertyChanged(nameof(SelectedOffer));
            }
        }
        public string Picker1Text { get; set; }
        bool _isFilterVisible;
        public bool IsFilterVisible
        {
            get { return _isFilterVisible; }
            set { SetProperty(ref _isFilterVisible, value, () => { RaisePropertyChanged(nameof(IsFilterVisible)); }); }
        }
        string _homeStore;
        public string HomeStore
        {
            get { return _homeStore; }
            set { SetProperty(ref _homeStore, value); }
        }
        #endregion

        #region -- Overrides --
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // When no connection is reported, nothing loads and the shared flag is left
                // untouched, so a later return can still reload.
                if (!HasInternetConnection(OffersResources.NoServerText))
                    return;

                if (parameters.GetNavigationMode() != NavigationMode.New)
                {
                    // On return navigation, offers are reloaded only when ItWasOfflineOrRedeemed
                    // is set. The flag is cleared only after the load finishes.
                    if (!Constants.ItWasOfflineOrRedeemed)
                        return;

                    await LoadOffers();
                    // LoadOffers catches its own errors, so the flag is cleared even when the load
                    // failed or came back empty.
                    Constants.ItWasOfflineOrRedeemed = false;
                }
                else
                    await LoadOffers();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        #endregion

        #region -- Private Methods --
        async Task LoadOffers()
        {
            try
            {
                // The finally block resets IsBusy on every path, including the early NoServer
                // return inside the loading dialog.
                IsBusy = true;
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync();
                    BindPageItems();
                    // Returning here leaves the previously shown OffersFiltered in place; only
                    // IsEmpty changes.
                    if (NoServer)
                    {
                        IsEmpty = true;
                        return;
                    }

                    // Unlike the reserve screen, offers are fetched without a station id.
                    var ListAll = await BaseService.GetCurrentOffersByMemberWithDetailsAsync();
                    // A null or empty result sets only IsEmpty, so the old list stays bound behind
                    // the empty view.
                    if (ListAll != null && ListAll.Count > 0)
                    {
                        // Keeps type 50 offers that have not ended, with the latest end date
                        // first. A null EndDate compares as false, so offers with no end date are
                        // dropped.
                        List<Offer> offersFiltered = ListAll
                            .Where(x => x.OfferTypeId == Constants.OfferType50 && x.EndDate >= DateTime.Now)
                            .OrderByDescending(x => x.EndDate)
                            .ToList();
                        // The same Offer objects are changed in place, and the same list instance
                        // comes back.
                        offersFiltered = SetOffersStamps(offersFiltered);
                        OffersFiltered = new ObservableCollection<Offer>(offersFiltered);
                        IsEmpty = false;
                    }
                    else
                        IsEmpty = true;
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
        /// Sets the stamp display for each offer in place. The icon and text flags are reset first
        /// so that earlier values never linger. An exception is logged, and the list is returned as
        /// far as it was processed.
        /// </summary>
        static List<Offer> SetOffersStamps(List<Offer> offersFiltered)
        {
            try
            {
                foreach (var offer in offersFiltered)
                {
                    offer.IsOfferTextStamp = false;
                    offer.IsOfferIconStamp = false;
                    if (offer.OfferTypeId == Constants.OfferType50 || offer.OfferTypeId == Constants.OfferType76)
                    {
                        // A type 50 card with fewer than 13 slots draws one icon per slot, and the
                        // first UnitsEarned are checked. Example: Multiple 8 with UnitsEarned 3
                        // gives 3 checked and 5 unchecked.
                        if (offer.OfferTypeId == Constants.OfferType50 && offer.Multiple < 13)
                        {
                            var OfferIconStampList1 = new List<string>();
                            offer.IsOfferIconStamp = true;
                            offer.IsOfferTextStamp = false;
                            // Example: when Multiple is 0 the icon list stays empty. When
                            // UnitsEarned is greater than Multiple, every slot is checked.
                            for (int i = 1; i <= offer.Multiple; i++)
                            {
                                OfferIconStampList1.Add(i <= offer.UnitsEarned ? "Icon_Checked.png" : "Icon_Unchecked.png");
                            }
                            offer.OfferIconStampList1 = OfferIconStampList1;
                        }
                        else if (offer.OfferTypeId == Constants.OfferType76 && offer.UnitsEarned < 21)
                        {
                            var OfferIconStampList1 = new List<string>();
                            var OfferIconStampList2 = new List<string>();
                            offer.IsOfferIconStamp = true;
                            offer.IsOfferTextStamp = false;
                            // Only earned units get icons, with no unchecked slots. The first ten
                            // go to the first row and the rest to the second. Example: UnitsEarned
                            // 14 gives 10 icons and 4 icons, and UnitsEarned 0 gives two empty
                            // lists.
                            for (int i = 1; i <= offer.UnitsEarned; i++)
                            {
                                if (i <= 10)
                                    OfferIconStampList1.Add("Icon_Checked.png");
                                else
                                    OfferIconStampList2.Add("Icon_Checked.png");
                            }
                            offer.OfferIconStampList1 = OfferIconStampList1;
                            offer.OfferIconStampList2 = OfferIconStampList2;
                        }
                        else
                        {
                            // Reached by a type 50 card with 13 or more slots, or a type 76 card
                            // with 21 or more earned units. Example: a type 50 card with
                            // UnitsEarned 5 and Multiple 15 fills "{0}" with 5 and "{1}" with 15
                            // in Offer50Title.
                            offer.IsOfferIconStamp = false;
                            offer.IsOfferTextStamp = true;
                            var offerText = "";
                            if (offer.OfferTypeId == Constants.OfferType50)
                                offerText = OffersResources.Offer50Title.Replace("{0}", offer.UnitsEarned.ToString()).Replace("{1}", offer.Multiple.ToString());
                            else if (offer.OfferTypeId == Constants.OfferType76)
                                offerText = OffersResources.Offer76Title.Replace("{0}", offer.UnitsEarned.ToString());
                            offer.OfferTextStamp = offerText;
                        }
                    }
                }
                return offersFiltered;
            }
            catch (Exception ex)
            {
                // The method is static, so it cannot call the instance HandleError and logs
                // through Log instead. Offers after the failing one keep the flags reset at the
                // top of the loop only if the loop had reached them.
                Log.HandleError(ex);
                return offersFiltered;
            }
        }
        void BindPageItems()
        {
            try
            {                
                SetTitle();
                // The choice between the no-server text and the empty text follows the NoServer
                // value set by the member check just before.
                EmptyText = NoServer ? OffersResources.NoServerText : OffersResources.EmptyText;
                // The home store label is updated only when a member was loaded, so it keeps its
                // previous value otherwise.
                if (TheMember != null)
                {
                    HomeStore = TheMember.HomeStore;
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        /// <summary>
        /// Declared async void to match the command's action signature. Exceptions therefore must
        /// be caught here, because no caller awaits them.
        /// </summary>
        async void OnOfferSelectedCommandExecuted(Offer offer)
        {
            try
            {
                // Setting null takes the setter's early return, so the selection command does not
                // run again.
                SelectedOffer = null;
                await NavigationService.NavigateAsync("Offer", new NavigationParameters { { "Offer", offer } });
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }        
        #endregion
    }
}
