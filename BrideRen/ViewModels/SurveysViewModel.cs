/*
 * Loads the member's list of surveys and opens the chosen one on the Survey page. OnNavigatedTo
 * and RefreshSurveysCommand both go through LoadSurveys, which checks the connection and member,
 * sets the labels, fetches surveys from BaseService and fills SurveyItems or sets IsEmpty.
 * Selecting a list item sets SelectedSurvey, whose setter runs SurveySeletedCommand and clears
 * itself. The command passes the survey under the key Survey, the key SurveyViewModel reads.
 */
using Acr.UserDialogs;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace BrideRen.ViewModels
{
    public class SurveysViewModel : BaseViewModel
    {
        Survey _selectedSurvey;
        ObservableCollection<Survey> _surveyItems;




        public Survey SelectedSurvey
        {
            get { return _selectedSurvey; }
            // A non-null value is acted on at once and then cleared, and the change notice lets
            // the list drop its highlight so the same survey can be tapped again; assigning null
            // just stores it without a notice.
            set
            {
                _selectedSurvey = value;

                if (_selectedSurvey == null)
                    return;

                SurveySeletedCommand.Execute(_selectedSurvey);
                _selectedSurvey = null;
                RaisePropertyChanged(nameof(SelectedSurvey));
            }
        }

        public ObservableCollection<Survey> SurveyItems
        {
            get => _surveyItems;

            set => SetProperty(ref _surveyItems, value);
        }


        public DelegateCommand RefreshSurveysCommand { get; }

        public DelegateCommand<Survey> SurveySeletedCommand { get; }



        public SurveysViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                RefreshSurveysCommand = new DelegateCommand(async () => await LoadSurveys());
                SurveySeletedCommand = new DelegateCommand<Survey>(OnSurveySelectedCommandExecuted);

            }
            catch (Exception ex)
            {
                HandleError(ex);

            }
        }


        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // With no connection nothing is loaded and the list keeps what it had.
                if (!HasInternetConnection(Resources.SurveysResources.NoServerText))
                    return;

                // load if back or new page
                if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.Back)
                    await LoadSurveys();

                // Only back and new navigation reload; other modes leave the current list.
                if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.New)
                    await LoadSurveys();

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        async Task LoadSurveys()
        {
            try
            {
                IsBusy = true;

                using (UserDialogs.Instance.Loading(Resources.CommonResources.LoadingText, null, null, true))
                {
                    await CheckInternetAndGetMemberAsync();
                    BindPageItems();

                    // Returning here still runs finally, so IsBusy is cleared and the using block
                    // hides the loading dialog.
                    if (NoServer)
                        return;

                    List<Survey> surveys = await BaseService.GetSurveysAsync();

                    if (surveys != null && surveys.Count > 0)
                    {
                        // Reading each SurveyName's length throws on a null name, which sends the
                        // whole load to the catch and shows the empty state instead of a partial
                        // list.
                        foreach (var item in surveys)
                        {
                            _ = item.SurveyName.Length;
                        }

                        SurveyItems = new ObservableCollection<Survey>(surveys);
                        IsEmpty = false;

                        // The menu item gets the highest SurveyID, e.g. 7 for IDs 3, 7 and 5; Max
                        // relies on the non-empty check above.
                        App.Current.UpdateMenuItem("Surveys", surveys.Max(m => m.SurveyID));
                    }
                    else
                    {
                        IsEmpty = true;
                        // With no surveys, the member check runs again under its own loading
                        // dialog and the labels are rebound so EmptyText follows the latest
                        // NoServer value.
                        using (UserDialogs.Instance.Loading(Resources.CommonResources.LoadingText, null, null, true))
                        {
                            await CheckInternetAndGetMemberAsync();
                        }
                        BindPageItems();
                    }
                }

            }
            catch (Exception ex)
            {
                // Load failures are written to the console and shown as the empty state rather
                // than passed to HandleError.
                Console.WriteLine(ex);
                IsEmpty = true;
            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// A null survey throws on the first line and ends in HandleError; otherwise the Survey
        /// page is pushed, not modal and without animation, carrying the survey as its Survey
        /// parameter.
        /// </summary>
        private async void OnSurveySelectedCommandExecuted(Survey survey)
        {
            try
            {
                var items = survey.SurveyQuestions;

                // Assigning null returns early in the setter, so this does not re-enter the
                // command.
                SelectedSurvey = null;

                await NavigationService.NavigateAsync("Survey",
                    new NavigationParameters
                    {
                        {"Survey", survey},
                    }, false, false);

            }
            catch (Exception ex)
            {
                HandleError(ex);

            }
        }

        void BindPageItems()
        {
            try
            {
                SetTitle(null);
                EmptyText = NoServer ? Resources.SurveysResources.NoServerText : Resources.SurveysResources.EmptyText;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
    }
}
