/*
 * Lists rewards with two pickers that narrow the list by points range and by category. LoadRewards
 * fetches the member and rewards, keeps the full list in RewardsItems and a displayed copy in
 * RewardsFiltered, rebuilds the category choices and selects the first points range. Picker
 * selections arrive through setters that run a filter command and then clear themselves, so the
 * same choice can be picked again; both commands end in LoadRewardsFiltered, which applies a
 * points bound and a category to RewardsItems. The static _showFilterAllText switch decides
 * whether the "All" choice is shown as picker text or as empty text. Tapping a reward opens the
 * reward page, and a static flag set there triggers a reload on return.
 */
using AppDomain.Helpers;
using AppDomain.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrideRen.Resources;
using AppDomain.Interfaces;
using AppDomain.Services;
using Acr.UserDialogs;
using BrideRen.Views;
using Reward = AppDomain.Models.Reward;

namespace BrideRen.ViewModels
{
    public class RewardsViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so it is shared by every instance; it is true until the first load and is then
        /// copied from TheClient on each LoadRewards. When false, "All" is displayed as empty text,
        /// and the filter methods map empty text back to PickerAllText before filtering.
        /// </summary>
        private static bool _showFilterAllText = true;

        private ObservableCollection<string> _categoryFilterItems;
        public ObservableCollection<string> CategoryFilterItems
        {
            get => _categoryFilterItems;
            set
            {
                _categoryFilterItems = value;
                RaisePropertyChanged(nameof(CategoryFilterItems));
            }
        }
        private string _categoryFilterText;
        public string CategoryFilterText
        {
            get => _categoryFilterText;
            set => SetProperty(ref _categoryFilterText, value);
        }
        private string _selectedCategoryFilter;
        public string SelectedCategoryFilter
        {
            get => _selectedCategoryFilter;
            // The value is forwarded to FilterByCategoryCommand and the field cleared, so choosing
            // the same category again still fires; no change notification is raised.
            set
            {
                _selectedCategoryFilter = value;
                if (_selectedCategoryFilter == null) return;
                FilterByCategoryCommand.Execute(_selectedCategoryFilter);
                _selectedCategoryFilter = null;
            }
        }

        public DelegateCommand<string> FilterByCategoryCommand { get; }

        public ObservableCollection<PointsFilterItem> PointsFilterItems { get; set; }
        private string _pointsFilterText;
        public string PointsFilterText
        {
            get => _pointsFilterText;
            set => SetProperty(ref _pointsFilterText, value);
        }
        private PointsFilterItem _selectedPtsFilter;
        public PointsFilterItem SelectedPtsFilter
        {
            get => _selectedPtsFilter;
            // Same pattern as SelectedCategoryFilter: run the points filter, then clear so the
            // same range can be chosen again.
            set
            {
                _selectedPtsFilter = value;
                if (_selectedPtsFilter == null) return;
                FilterByPointsCommand.Execute(_selectedPtsFilter);
                _selectedPtsFilter = null;
            }
        }
        public DelegateCommand<PointsFilterItem> FilterByPointsCommand { get; }

        /// <summary>
        /// The list shown to the user; it is always replaced with a new collection, never edited in
        /// place.
        /// </summary>
        private ObservableCollection<Reward> _rewardsFiltered;
        public ObservableCollection<Reward> RewardsFiltered
        {
            get => _rewardsFiltered;
            set
            {
                _rewardsFiltered = value;
                RaisePropertyChanged(nameof(RewardsFiltered));
            }
        }

        /// <summary>
        /// Full list from the service and the source of every filter; filtering relies on it having
        /// been loaded, and an exception from a null list is caught by the filter methods'
        /// handlers.
        /// </summary>
        private ObservableCollection<Reward> _rewardsItems;
        public ObservableCollection<Reward> RewardsItems
        {
            get => _rewardsItems;
            set
            {
                _rewardsItems = value;
                RaisePropertyChanged(nameof(RewardsItems));
            }
        }

        private Reward _selectedReward;
        public Reward SelectedReward
        {
            get => _selectedReward;
            // Selection opens the reward through RewardSeletedCommand, then is reset to null and
            // announced so the list shows no selected row.
            set
            {
                _selectedReward = value;
                if (_selectedReward == null) return;
                RewardSeletedCommand.Execute(_selectedReward);
                _selectedReward = null;
                RaisePropertyChanged(nameof(SelectedReward));
            }
        }
        public DelegateCommand<Reward> RewardSeletedCommand { get; }

        public DelegateCommand RefreshRewardsCommand { get; }

        /// <summary>
        /// Plain auto-properties; BindPageItems raises their change notifications by hand after
        /// setting them.
        /// </summary>
        public string Picker1Text { get; set; }
        public string Picker2Text { get; set; }
        private string _picker1Button;
        public string Picker1Button
        {
            get => _picker1Button;
            set => SetProperty(ref _picker1Button, value);
        }
        private string _picker2Button;
        public string Picker2Button
        {
            get => _picker2Button;
            set => SetProperty(ref _picker2Button, value);
        }
        private bool _isFilterVisible;
        public bool IsFilterVisible
        {
            get => _isFilterVisible;
            set
            {
                SetProperty(ref _isFilterVisible, value, () =>
                {
                    RaisePropertyChanged(nameof(IsFilterVisible));
                });
            }
        }

        public RewardsViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
            : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                // The commands must exist before LoadPointsFilterItems and before any picker
                // setter calls Execute on them.
                FilterByPointsCommand = new DelegateCommand<PointsFilterItem>(OnFilterByPointsCommandExecuted);
                FilterByCategoryCommand = new DelegateCommand<string>(OnFilterByCategoryCommandExecuted);
                RewardSeletedCommand = new DelegateCommand<Reward>(OnRewardSelectedCommandExecuted);

                PointsFilterItems = new ObservableCollection<PointsFilterItem>();
                RewardsFiltered = new ObservableCollection<Reward>();
                CategoryFilterItems = new ObservableCollection<string>();

                RefreshRewardsCommand = new DelegateCommand(async () => await LoadRewards());

                // Points ranges are read once from the local database here, not on every load.
                LoadPointsFilterItems();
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
                if (!HasInternetConnection(RewardsResources.NoServerText))
                    return;

                // A fresh navigation always loads; a back navigation reloads only when the reward
                // page set the redeemed flag, with the title cleared first and the flag reset
                // afterwards so later returns do not reload.
                if(parameters.GetNavigationMode() == NavigationMode.New)
                {
                    await LoadRewards();
                } else if(Constants.ItWasOfflineOrRedeemed)
                {
                    Title = "";
                    await LoadRewards();
                    Constants.ItWasOfflineOrRedeemed = false;
                }
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        async Task LoadRewards()
        {
            try
            {
                IsBusy = true;

                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync();

                    BindPageItems();

                    if (NoServer)
                    {
                        IsEmpty = true;
                        return;
                    }

                    // Copied before any filter runs, because every filter method reads this
                    // switch.
                    _showFilterAllText = TheClient.ShowFilterAllText;

                    var rewards = await BaseService.GetRewardsAsync("2", 0);

                    // A null or empty result shows the empty state and leaves the previous lists
                    // untouched.
                    if (rewards != null && rewards.Count > 0)
                    {
                        RewardsItems = new ObservableCollection<Reward>(rewards);
                        RewardsFiltered = new ObservableCollection<Reward>(rewards);

                        if (!_showFilterAllText)
                        {
                            CategoryFilterText = string.Empty;
                            PointsFilterText = string.Empty;
                        }
                        else
                        {
                            CategoryFilterText = CommonResources.PickerAllText;
                            PointsFilterText = CommonResources.PickerAllText;
                        }
                        // A points bound of 0 means no bound, so every category in RewardsItems is
                        // offered.
                        SelectFilterCategoryItems(0);

                        if (PointsFilterItems != null && PointsFilterItems.Count > 0)
                        {
                            // Assigning the property runs FilterByPointsCommand, which applies the
                            // first range and rebuilds the category choices; for a range with
                            // FilterPoints 0 every reward stays listed.
                            SelectedPtsFilter = PointsFilterItems.FirstOrDefault();
                        }

                        IsEmpty = false;
                    }
                    else
                    {
                        IsEmpty = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during loading leaves the page in its empty state.
                Console.WriteLine(ex);
                IsEmpty = true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void BindPageItems()
        {
            try
            {
                SetTitle();

                EmptyText = NoServer ? RewardsResources.NoServerText : RewardsResources.EmptyText;

                Picker1Text = RewardsResources.Picker1;
                Picker2Text = RewardsResources.Picker2;
                RaisePropertyChanged(nameof(Picker1Text));
                RaisePropertyChanged(nameof(Picker2Text));
                // The resource text holds a literal " \n " sequence; it becomes a real line break
                // and the text is upper-cased, so "Points \n Range" gives "POINTS" over "RANGE".
                Picker1Button = RewardsResources.Picker1Text.Replace(" \\n ", System.Environment.NewLine).ToUpper();
                Picker2Button = RewardsResources.Picker2Text.Replace(" \\n ", System.Environment.NewLine).ToUpper();

                IsFilterVisible = TheClient.ShowRewardsFilter;
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        async void OnRewardSelectedCommandExecuted(Reward reward)
        {
            try
            {
                SelectedReward = null;

                await NavigationService.NavigateAsync("Reward", new NavigationParameters { { "Reward", reward } });
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        void OnFilterByPointsCommandExecuted(PointsFilterItem item)
        {
            try
            {
                var categoryFilterText = CategoryFilterText;

                if (!_showFilterAllText)
                {
                    // With the switch off, "All" is displayed as empty text, while an empty
                    // category is turned back into PickerAllText so the filter still means every
                    // category.
                    PointsFilterText = item.FilterText == CommonResources.PickerAllText ? string.Empty : item.FilterText;
                    categoryFilterText = CategoryFilterText == string.Empty ? CommonResources.PickerAllText : CategoryFilterText;
                }
                else
                {
                    PointsFilterText = item.FilterText;
                }

                // A "+" in the range text marks a lower bound, and anything else an upper bound;
                // for example, FilterPoints 5000 keeps rewards of at least 5000 with "+",
                // otherwise at most 5000.
                var pointsAbove = item.FilterText.Contains("+") ? true : false;
                // The default last argument also rebuilds the category list to match the new
                // points range.
                LoadRewardsFiltered(categoryFilterText, item.FilterPoints, pointsAbove);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        void OnFilterByCategoryCommandExecuted(string categoryText)
        {
            try
            {
                // The current range is found by its displayed text; when "All" is shown as empty
                // text nothing matches, and the else branch below filters with no points bound,
                // the same result as the "All" range.
                var selectedPointPicker = PointsFilterItems.ToList().FirstOrDefault(o => o.FilterText == PointsFilterText);

                var categoryFilterText = categoryText;
                if (!_showFilterAllText)
                {
                    CategoryFilterText = categoryText == CommonResources.PickerAllText ? string.Empty : categoryText;
                    categoryFilterText = CategoryFilterText == string.Empty ? CommonResources.PickerAllText : CategoryFilterText;
                }
                else
                {
                    CategoryFilterText = categoryText;
                }

                if (selectedPointPicker != null)
                {
                    var pointsAbove = selectedPointPicker.FilterText.Contains("+") ? true : false;

                    // Passing false keeps the category choices unchanged while a category is being
                    // chosen.
                    LoadRewardsFiltered(categoryFilterText, selectedPointPicker?.FilterPoints ?? 0, pointsAbove, false);
                }
                else
                {
                    LoadRewardsFiltered(categoryFilterText, 0, false, false);
                }
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        void LoadPointsFilterItems()
        {
            try
            {
                // A null result leaves the empty collection created in the constructor.
                var filterRangeItems = App.DbService.GetPointsFilterItems();

                if (filterRangeItems == null)
                {
                    return;
                }

                foreach (var item in filterRangeItems)
                {
                    // Stored texts contain the English words "All" and "Up To"; they are swapped
                    // for localized text so later comparisons with PickerAllText match.
                    item.FilterText = item.FilterText.Replace("All", CommonResources.PickerAllText).Replace("Up To", CommonResources.PickerUpToText);
                }

                PointsFilterItems = new ObservableCollection<PointsFilterItem>(filterRangeItems);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        /// <summary>
        /// A points bound of 0 and the category PickerAllText each switch their condition off. For
        /// example, with rewards costing 1000, 5000 and 9000 and a bound of 5000, pointsAbove false
        /// keeps 1000 and 5000, while true keeps 5000 and 9000.
        /// </summary>
        void LoadRewardsFiltered(string categoryFilter, int pointsFilter, bool pointsAbove = false, bool FilterCategoriesByPoints = true)
        {
            try
            {
                var rewardsList = new List<Reward>();

                if (pointsAbove)
                {
                    rewardsList = RewardsItems.Where(o => o.Points >= pointsFilter || pointsFilter == 0)
                                               .Where(o => o.Category == categoryFilter || categoryFilter == CommonResources.PickerAllText)
                                               .ToList();
                }
                else
                {
                    rewardsList = RewardsItems.Where(o => o.Points <= pointsFilter || pointsFilter == 0)
                                               .Where(o => o.Category == categoryFilter || categoryFilter == CommonResources.PickerAllText)
                                               .ToList();
                }

                RewardsFiltered = new ObservableCollection<Reward>(rewardsList);

                if (FilterCategoriesByPoints)
                {
                    SelectFilterCategoryItems(pointsFilter, pointsAbove);
                }
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        void SelectFilterCategoryItems(int pointsFilter, bool pointsAbove = false)
        {
            try
            {
                // Categories are limited the same way as the rewards: by a lower bound for "N+"
                // ranges, else by an upper bound. "All" is inserted first so it stays at the top
                // after Distinct.
                var categoriesList = RewardsItems.Where(x => (pointsAbove ? x.Points >= pointsFilter : x.Points <= pointsFilter) || pointsFilter == 0).Select(x => x.Category).Distinct().ToList();
                categoriesList.Insert(0, CommonResources.PickerAllText);

                // A new collection is assigned so the setter's change notification refreshes the
                // picker.
                CategoryFilterItems = new ObservableCollection<string>(categoriesList);

                // The current category text is kept unless blank; a blank one becomes empty text
                // or PickerAllText, depending on the switch.
                if (!_showFilterAllText)
                    CategoryFilterText = string.IsNullOrWhiteSpace(CategoryFilterText) ? string.Empty : CategoryFilterText;
                else
                    CategoryFilterText = string.IsNullOrWhiteSpace(CategoryFilterText) ? CommonResources.PickerAllText : CategoryFilterText;
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }
    }
}
