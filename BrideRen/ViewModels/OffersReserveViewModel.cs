/*
 * Drives a page listing offers a member can reserve at one store, with a store picker and a status
 * picker narrowing what is shown. Navigation loads offers for a store id in
 * LoadOffersByStoreAsync, which keeps, sorts and labels them and stores them in OffersItems. The
 * status filter then copies either all of them or only activated ones into OffersFiltered, the
 * collection the view shows. Picker and list selections arrive through setters that run a command
 * and then clear themselves. Static store and status values let a return to the page, or a
 * refresh, reload the same store and reapply the last status.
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
using Xamarin.Forms;

namespace BrideRen.ViewModels
{
    public class OffersReserveViewModel : BaseViewModel
    {
        public OffersReserveViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
        : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                FilterByStoreCommand = new DelegateCommand<Store>(async (store) => await OnFilterByStoresCommandExecuted(store));
                FilterByStatusCommand = new DelegateCommand<string>(OnFilterByStatusCommandExecuted);
                OfferSeletedCommand = new DelegateCommand<Offer>(async (offer) => await OnOfferSelectedCommandExecuted(offer));
                OffersFiltered = new ObservableCollection<Offer>();
                // The store id is read when the command runs, not here: the chosen store if one
                // has been picked, otherwise the home store.
                RefreshOffersCommand = new DelegateCommand(async () => await RefreshOffersCommandExecuted(SelectedStoreId == 0 ? HomeStoreId : SelectedStoreId));
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        #region -- Public Commands --
        public DelegateCommand<Store> FilterByStoreCommand { get; }
        public DelegateCommand<string> FilterByStatusCommand { get; }
        public DelegateCommand<Offer> OfferSeletedCommand { get; }
        public DelegateCommand RefreshOffersCommand { get; }
        #endregion

        #region -- Private and Public Properties --
        ObservableCollection<Offer> _offersFiltered;
        /// <summary>
        /// Holds the subset of OffersItems the view displays. It is replaced with a new collection
        /// rather than edited, so this setter's change notification is what updates the view.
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
        /// <summary>
        /// Sorted, labelled list from the last non-empty load; the status filter reads from it, so
        /// a load must fill it before filtering can produce a list.
        /// </summary>
        public List<Offer> OffersItems { get; set; }

        Offer _selectedOffer;
        public Offer SelectedOffer
        {
            get => _selectedOffer;
            // A non-null selection is turned straight into navigation through OfferSeletedCommand.
            // The field is then cleared and the change is raised, so a two-way binding reads back
            // null. A null assignment stores null and raises nothing.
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
        bool _isFilterVisible;
        public bool IsFilterVisible
        {
            get { return _isFilterVisible; }
            set { SetProperty(ref _isFilterVisible, value, () => { RaisePropertyChanged(nameof(IsFilterVisible)); }); }
        }        
        string _picker1Button;
        public string Picker1Button
        {
            get { return _picker1Button; }
            set { SetProperty(ref _picker1Button, value); }
        }
        string _picker1Text;
        public string Picker1Text
        {
            get { return _picker1Text; }
            set { SetProperty(ref _picker1Text, value); }
        }
        string _picker2Button;
        public string Picker2Button
        {
            get { return _picker2Button; }
            set { SetProperty(ref _picker2Button, value); }
        }
        string _picker2Text;
        public string Picker2Text
        {
            get { return _picker2Text; }
            set { SetProperty(ref _picker2Text, value); }
        }
        ObservableCollection<Store> _StoreFilterItems;
        public ObservableCollection<Store> StoreFilterItems
        {
            get => _StoreFilterItems;
            set
            {
                _StoreFilterItems = value;
                RaisePropertyChanged(nameof(StoreFilterItems));
            }
        }
        ObservableCollection<string> _statusFilterItems;
        public ObservableCollection<string> StatusFilterItems
        {
            get => _statusFilterItems;
            set
            {
                _statusFilterItems = value;
                RaisePropertyChanged(nameof(StatusFilterItems));
            }
        }
        string _StoreFilterText;
        public string StoreFilterText
        {
            get { return _StoreFilterText; }
            set { SetProperty(ref _StoreFilterText, value); }
        }
        string _StatusFilterText;
        public string StatusFilterText
        {
            get { return _StatusFilterText; }
            set { SetProperty(ref _StatusFilterText, value); }
        }
        Store _selectedStoreFilter;
        public Store SelectedStoreFilter
        {
            get => _selectedStoreFilter;
            // Works like SelectedOffer: a picked store runs FilterByStoreCommand and the field
            // goes back to null, but this setter raises no change notification.
            set
            {
                _selectedStoreFilter = value;
                if (_selectedStoreFilter == null)
                {
                    return;
                }
                FilterByStoreCommand.Execute(_selectedStoreFilter);
                _selectedStoreFilter = null;
            }
        }
        string _selectedStatusFilter;
        public string SelectedStatusFilter
        {
            get => _selectedStatusFilter;
            // A picked status runs FilterByStatusCommand and the field goes back to null; null
            // assignments do nothing more.
            set
            {
                _selectedStatusFilter = value;
                if (_selectedStatusFilter == null)
                {
                    return;
                }
                FilterByStatusCommand.Execute(_selectedStatusFilter);
                _selectedStatusFilter = null;
            }
        }
        /// <summary>
        /// These are static, so the home station, chosen station and chosen status carry over to
        /// later instances of this view model; a new navigation's status filter resets the status.
        /// </summary>
        private static int HomeStoreId { get; set; }
        private static int SelectedStoreId { get; set; }
        private static string SelectedStatus { get; set; }
        #endregion

        #region -- Overrides --
        /// <summary>
        /// A return to the page (any mode but New) reloads only when the shared
        /// ItWasOfflineOrRedeemed flag is set, clearing the flag first so the reload happens once.
        /// It then reloads the chosen or home store and reapplies the remembered status. A new
        /// navigation resolves the home store, loads it and builds both pickers.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                if (!HasInternetConnection(OffersReserveResources.NoServerText))
                    return;

                if (parameters.GetNavigationMode() != NavigationMode.New)
                {
                    // The "OfferReserved" subscription on App.Current is removed on every return,
                    // before the flag is checked.
                    MessagingCenter.Unsubscribe<App, string>(App.Current, "OfferReserved");

                    if (!AppDomain.Models.Constants.ItWasOfflineOrRedeemed)
                        return;
                    else
                        AppDomain.Models.Constants.ItWasOfflineOrRedeemed = false;

                    Title = "";
                    using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                    {
                        await CheckInternetAndGetMemberAsync();
                        BindPageItems();
                        // With no server, the page is marked empty and no offers are requested;
                        // BindPageItems has just set EmptyText to the no-server message.
                        if (NoServer)
                        {
                            IsEmpty = true;
                            return;
                        }
                        // SelectedStoreId stays 0 until a store has been picked, so the home store
                        // is the fallback.
                        await LoadOffersByStoreAsync(SelectedStoreId == 0 ? HomeStoreId : SelectedStoreId);

                        OnFilterByStatusCommandExecuted(SelectedStatus);
                    }
                }
                else
                {
                    using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                    {
                        await CheckInternetAndGetMemberAsync(false);
                        BindPageItems();
                        if (NoServer)
                        {
                            IsEmpty = true;
                            return;
                        }
                        // HomeStoreId must be set before the load below, and a result of 0 makes
                        // that load report empty.
                        SetHomeStoreId();
                        await LoadOffersByStoreAsync(HomeStoreId);
                        // LoadStatusFilter runs first, so StatusFilterText already reads "all" if
                        // choosing the home store in LoadStoresFilterAsync triggers a reload that
                        // reapplies it.
                        if (!IsEmpty)
                        {
                            LoadStatusFilter();
                            await LoadStoresFilterAsync(HomeStoreId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        #endregion

        #region -- Private Methods --
        void SetHomeStoreId()
        {
            try
            {
                // The member's home store id wins when it parses as an int. Otherwise the saved
                // preference is parsed, and a missing or non-numeric value such as "abc" leaves
                // HomeStoreId at 0, which the offer load treats as empty.
                if (!string.IsNullOrEmpty(TheMember?.HomeStoreId) && int.TryParse(TheMember.HomeStoreId, out int storeId))
                    HomeStoreId = storeId;
                else
                {
                    int.TryParse(Pref.GetKey(Pref.Keys.HomeStoreId), out storeId);
                    HomeStoreId = storeId;
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        /// <summary>
        /// Resets the status picker, and the status a reload reapplies, to "all".
        /// </summary>
        void LoadStatusFilter()
        {
            try
            {
                // Literal backslash-n sequences in the resource mark a line break. For a value
                // "Pick \n store", Picker2Text becomes "Pick store", while Picker2Button becomes
                // "PICK" and "STORE" on two lines.
                Picker2Text = OffersReserveResources.Picker2.Replace("\\n ", "");
                Picker2Button = OffersReserveResources.Picker2.Replace(" \\n ", System.Environment.NewLine).ToUpper();
                StatusFilterItems = new ObservableCollection<string>
                {
                    OffersReserveResources.StatusFilterAll,
                    OffersReserveResources.StatusFilterActivated
                };
                StatusFilterText = OffersReserveResources.StatusFilterAll;
                SelectedStatus = StatusFilterText;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        async Task RefreshOffersCommandExecuted(int storeId)
        {
            try
            {
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await LoadOffersByStoreAsync(storeId);
                    // Keeps the status shown applied to the refreshed list.
                    OnFilterByStatusCommandExecuted(StatusFilterText);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        async Task LoadStoresFilterAsync(int storeId)
        {
            try
            {
                IsBusy = true;

                Picker1Text = OffersReserveResources.Picker1.Replace("\\n ", "");
                // Same text handling as the status picker: the label loses the break marker and
                // the button gets a real newline and upper case.
                Picker1Button = OffersReserveResources.Picker1.Replace(" \\n ", System.Environment.NewLine).ToUpper();

                // A null or empty store list sets IsEmpty; an exception does the same after
                // HandleError. IsBusy is cleared in every case.
                var StoreList = await BaseService.GetStoresAsync();
                if (StoreList != null && StoreList.Count > 0)
                {
                    StoreFilterItems = new ObservableCollection<Store>(StoreList);
                    // Assigning SelectedStoreFilter runs FilterByStoreCommand, which records the
                    // store in SelectedStoreId and shows its display name. If the store is not in
                    // the list, only the text is set, from the member's home store name, and
                    // SelectedStoreId keeps its value.
                    var store = StoreList.FirstOrDefault(x => x.StoreId == storeId);
                    if (store != null)
                        SelectedStoreFilter = store;
                    else
                        StoreFilterText = TheMember.HomeStore;
                    return;
                }
                IsEmpty = true;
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
        async Task LoadOffersByStoreAsync(int storeId)
        {
            try
            {
                // A store id of 0 means no store could be resolved. The finally block still runs
                // on this and every other early return, so the filter is hidden and IsBusy is
                // cleared.
                if (storeId == 0)
                {
                    IsEmpty = true;
                    return;
                }
                IsBusy = true;
                var ListAll = await BaseService.GetCurrentOffersByMemberWithDetailsAsync(storeId);
                if (ListAll != null && ListAll.Count > 0)
                {
                    // Keeps offers of type 79 whose start is not in the future, cheapest first,
                    // with ties broken by the higher id. For example, (cost 100, id 5), (cost 100,
                    // id 9) and (cost 50, id 2) come out as ids 2, 9, 5.
                    List<Offer> offersFiltered = ListAll.Where(x => x.OfferTypeId == 79 && x.StartDate <= DateTime.Now)
                                                        .OrderBy(x => x.PointsCost)
                                                        .ThenByDescending(x => x.OfferId).ToList();
                    if (!offersFiltered.Any())
                    {
                        IsEmpty = true;
                        return;
                    }

                    foreach (var offer in offersFiltered)
                    {
                        // Any units earned labels an offer as activated; the activated status
                        // filter compares against exactly this label.
                        offer.VoucherStatus = offer.UnitsEarned > 0 ? OffersReserveResources.VoucherActivatedStatus : OffersReserveResources.VoucherActivateStatus;
                        if (offer.EndDate == null)
                        {
                            offer.VoucherValidText = "";
                            continue;
                        }
                        // Only whole days count: an end 3 days 20 hours away gives "3", which
                        // replaces {days} in the resource text.
                        var days = (offer.EndDate - DateTime.Now)?.Days.ToString();
                        offer.VoucherValidText = OffersReserveResources.VoucherValidText2.Replace("{days}", days);
                    }

                    // Both collections are replaced only after a non-empty result, so a failed or
                    // empty load leaves the previous OffersItems in place.
                    OffersItems = offersFiltered;
                    OffersFiltered = new ObservableCollection<Offer>(offersFiltered);
                    IsEmpty = !offersFiltered.Any();
                }
                else
                    IsEmpty = true;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                IsEmpty = true;
            }
            finally
            {
                // The filter is shown only when the load ended with offers, whether the load
                // succeeded, returned early or failed.
                IsFilterVisible = !IsEmpty;
                IsBusy = false;
            }
        }
        void BindPageItems()
        {
            try
            {
                SetTitle();
                // EmptyText depends on NoServer, so this must run after the member check that sets
                // it.
                EmptyText = NoServer ? OffersReserveResources.NoServerText : OffersReserveResources.EmptyText;                
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        async Task OnFilterByStoresCommandExecuted(Store store)
        {
            try
            {
                // The picker text and SelectedStoreId are updated even when no reload follows, so
                // a later refresh or return uses this store.
                StoreFilterText = store.StoreDisplayName;
                var shownStoreId = SelectedStoreId == 0 ? HomeStoreId : SelectedStoreId;
                SelectedStoreId = store.StoreId;
                // Choosing the station already shown does not reload; on first navigation that
                // is the home station, whose offers were just loaded.
                if (shownStoreId != store.StoreId)
                {
                    using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                    {
                        await LoadOffersByStoreAsync(store.StoreId);
                        // Keeps the status shown applied to the new station's list.
                        OnFilterByStatusCommandExecuted(StatusFilterText);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        void OnFilterByStatusCommandExecuted(string status)
        {
            try
            {
                // A null or empty status, such as SelectedStatus before any status was chosen, is
                // treated as "all". The result is stored in the static SelectedStatus so a later
                // return reapplies it.
                if (string.IsNullOrEmpty(status))
                    status = OffersReserveResources.StatusFilterAll;
                SelectedStatus = status;
                StatusFilterText = status;
                if (status.Equals(OffersReserveResources.StatusFilterAll))
                    OffersFiltered = new ObservableCollection<Offer>(OffersItems);
                else
                {
                    // Any status other than the "all" text shows only offers the last load
                    // labelled as activated. Both branches read OffersItems, so if no load has
                    // filled it, the exception goes to HandleError and OffersFiltered is left
                    // unchanged.
                    var offersFiltered = OffersItems.Where(x => x.VoucherStatus == OffersReserveResources.VoucherActivatedStatus);
                    OffersFiltered = new ObservableCollection<Offer>(offersFiltered);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        async Task OnOfferSelectedCommandExecuted(Offer offer)
        {
            try
            {
                // Clearing SelectedOffer here takes the setter's null branch, so it runs no
                // command and raises no change. The offer is then passed to the "OfferReserve"
                // page under the key "Offer".
                SelectedOffer = null;
                await NavigationService.NavigateAsync("OfferReserve", new NavigationParameters { { "Offer", offer } });
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        #endregion
    }
}
