/*
 * Shows the client's competitions that are not closed as a bindable list, and opens a detail page
 * when one is picked. OnNavigatedTo checks connectivity first. It loads the list on a first visit,
 * and on a return visit only when Constants.ItWasOfflineOrRedeemed is set. LoadCompetitions shows
 * a loading dialog and refreshes member state. It then sets the title and the empty-state text,
 * and requests competitions for the client's competition type and maximum count. Picking an item
 * goes through SelectedCompetition, which runs the selection command and clears itself.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

using AppDomain.Interfaces;
using AppDomain.Models;
using BrideRen.Resources;

namespace BrideRen.ViewModels
{
    public class CompetitionsViewModel : BaseViewModel
    {
        ObservableCollection<Competition> _competitionsFiltered;
        public ObservableCollection<Competition> CompetitionsFiltered
        {
            get { return _competitionsFiltered; }
            set
            {
                _competitionsFiltered = value;
                RaisePropertyChanged(nameof(CompetitionsFiltered));
            }
        }

        Competition _selectedCompetition;
        public Competition SelectedCompetition
        {
            get { return _selectedCompetition; }
            // A non-null value runs the selection command, then resets the field to null and
            // notifies, so the list shows no selection and the same item can be tapped again.
            // Assigning null only stores it, without notifying.
            set
            {
                _selectedCompetition = value;

                if (_selectedCompetition == null)
                    return;

                CompetitionSeletedCommand.Execute(_selectedCompetition);

                _selectedCompetition = null;
                RaisePropertyChanged(nameof(SelectedCompetition));
            }
        }

        public DelegateCommand<Competition> CompetitionSeletedCommand { get; }
        public DelegateCommand RefreshCompetitionsCommand { get; }

        public CompetitionsViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                CompetitionSeletedCommand = new DelegateCommand<Competition>(OnCompetitionSelectedCommandExecuted);
                CompetitionsFiltered = new ObservableCollection<Competition>();

                // The command's Execute does not await this lambda, so an exception that escapes
                // LoadCompetitions is not seen by the caller.
                RefreshCompetitionsCommand = new DelegateCommand(async () => await LoadCompetitions());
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
                // When HasInternetConnection returns false, nothing is loaded and the current list
                // stays.
                if (!HasInternetConnection(CompetitionsResources.NoServerText)) return;

                // A new navigation always loads. A back navigation reloads only while the flag is
                // set, and the flag is cleared afterwards so later returns skip the reload.
                if (parameters.GetNavigationMode() == NavigationMode.New)
                {
                    await LoadCompetitions();
                }
                else if (Constants.ItWasOfflineOrRedeemed)
                {
                    // The title is cleared first; BindPageItems inside LoadCompetitions sets it
                    // again through SetTitle.
                    Title = "";

                    await LoadCompetitions();

                    Constants.ItWasOfflineOrRedeemed = false;
                }
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        async Task LoadCompetitions()
        {
            try
            {
                // The finally block resets IsBusy on every exit, including the early return when
                // NoServer is true. The using block likewise closes the loading dialog on that
                // return.
                IsBusy = true;

                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync();

                    // This runs after the member check, so EmptyText matches the NoServer value
                    // that check leaves.
                    BindPageItems();

                    if (NoServer)
                        return;

                    // If TheClient is null because LoadClient failed, this line throws. The catch
                    // below then shows the list as empty.
                    var competitions = await BaseService.GetCompetitionsAsync(TheClient.CompetitionTypeId, TheClient.MaxCompetitions);

                    if (competitions != null && competitions.Count > 0)
                    {
                        // Closed competitions are dropped; if every one was closed the list is
                        // empty and IsEmpty becomes true.
                        var competitionsFiltered = competitions.Where(o => o.Status != CompetitionStatusEnum.Closed).ToList();

                        // The whole collection is replaced, and the setter raises a change
                        // notification for it. For example, 5 fetched with 2 closed gives 3 items
                        // and IsEmpty false.
                        CompetitionsFiltered = new ObservableCollection<Competition>(competitionsFiltered);

                        if (CompetitionsFiltered != null && CompetitionsFiltered.Count > 0)
                        {
                            IsEmpty = false;
                        }
                        else
                        {
                            IsEmpty = true;
                        }
                    }
                    else
                    {
                        IsEmpty = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures here are written to the console and shown as an empty list; they are
                // not passed to HandleError.
                System.Console.WriteLine(e);
                IsEmpty = true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        void BindPageItems()
        {
            try
            {
                SetTitle();

                EmptyText = NoServer ? CompetitionsResources.NoServerText : CompetitionsResources.EmptyText;
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        async void OnCompetitionSelectedCommandExecuted(Competition competition)
        {
            try
            {
                // Clearing here hits the setter's null early return, so it does not run the
                // command again.
                SelectedCompetition = null;

                await NavigationService.NavigateAsync("Competition", new NavigationParameters { { "Competition", competition } });
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }
    }
}
