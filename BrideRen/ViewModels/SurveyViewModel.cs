/*
 * Shows one survey passed in by navigation, lets the user confirm and send its answered questions,
 * and reports the outcome. OnNavigatedTo reads the Survey parameter into SelectedSurvey,
 * SurveyName and SurveyQuestions. BindPageItems sets the title, button caption and empty-state
 * text, and both OnNavigatedTo and LoadSurveys run CheckInternetAndGetMemberAsync before it.
 * SubmitSurveyCommandExecuted reads answers straight from SelectedSurvey, so the survey must
 * arrive before submission is useful. IsBusy and SubmitSurveyText are shared by page setup and
 * submission: the caption shows a wait text while a request is out and is restored afterwards.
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

namespace BrideRen.ViewModels
{
    public class SurveyViewModel : BaseViewModel
    {
        Survey _selectedSurvey;
        ObservableCollection<SurveyQuestion> _surveyQuestions;


        public Survey SelectedSurvey
        {
            get { return _selectedSurvey; }
            // Raises the change on every assignment, even when the same survey is assigned again.
            set { _selectedSurvey = value; RaisePropertyChanged(nameof(SelectedSurvey)); }
        }

        public ObservableCollection<SurveyQuestion> SurveyQuestions
        {
            get => _surveyQuestions;
            set => SetProperty(ref _surveyQuestions, value);
        }


        public DelegateCommand<Survey> SurveySeletedCommand { get; }
        public DelegateCommand SubmitSurveyCommand { get; }
        public DelegateCommand RefreshSurveysCommand { get; }

        string _SubmitSurveyText;
        public string SubmitSurveyText { get { return _SubmitSurveyText; } set { _SubmitSurveyText = value; this.RaisePropertyChanged("SubmitSurveyText"); } }



        string _SurveyName;
        public string SurveyName { get { return _SurveyName; } set { _SurveyName = value; this.RaisePropertyChanged("SurveyName"); } }


        public SurveyViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                SurveySeletedCommand = new DelegateCommand<Survey>(OnSurveySelectedCommandExecuted);
                SubmitSurveyCommand = new DelegateCommand(SubmitSurveyCommandExecuted);
                // Refreshing only rechecks the connection and member and rebinds the labels; it
                // does not reload the survey's questions.
                RefreshSurveysCommand = new DelegateCommand(async () => await LoadSurveys());

                // Gives submission an object to read before a survey arrives; OnNavigatedTo
                // replaces it when the Survey parameter is present.
                SelectedSurvey = new Survey();

            }
            catch (Exception ex)
            {
                HandleError(ex);

            }
        }

        async System.Threading.Tasks.Task LoadSurveys()
        {
            await CheckInternetAndGetMemberAsync();
            BindPageItems();
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                IsBusy = true;

                // When the page is reached by back navigation it pops itself at once, without
                // animation, and skips loading.
                if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.Back)
                {
                    await NavigationService.GoBackAsync(null, null, false);
                    return;
                }

                // The loading dialog is hidden when the using block disposes it, even if a step
                // inside throws.
                using (UserDialogs.Instance.Loading(Resources.CommonResources.LoadingText, null, null, true))
                {
                    await CheckInternetAndGetMemberAsync();
                    BindPageItems();

                    // Without a Survey parameter there is nothing to show, so the general error
                    // dialog runs and the page goes back.
                    if (parameters.ContainsKey("Survey"))
                    {
                        SelectedSurvey = parameters.GetValue<Survey>("Survey");

                        // bind items
                        SurveyName = SelectedSurvey.SurveyName;

                        // A new collection is built from the received survey's question list, so
                        // SurveyQuestions matches the survey just assigned.
                        SurveyQuestions = new ObservableCollection<SurveyQuestion>(SelectedSurvey.SurveyQuestions.Questions);
                    }
                    else
                        DisplayErrorMessage();
                }

            }
            catch (Exception ex)
            {
                HandleError(ex);

            }
            finally
            {
                // Cleared in finally so a failed load still leaves the page usable.
                IsBusy = false;
            }
        }

        /// <summary>
        /// EmptyText takes the no-server text when NoServer is set; callers run the member check
        /// first so the flag is current.
        /// </summary>
        void BindPageItems()
        {
            try
            {
                IsBusy = true;
                SetTitle(null);
                SubmitSurveyText = Resources.SurveysResources.SubmitSurvey;
                EmptyText = NoServer ? Resources.SurveysResources.NoServerText : Resources.SurveysResources.EmptyText;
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


        private async void SubmitSurveyCommandExecuted()
        {
            try
            {
                // A submission still in progress is not sent a second time.
                if (IsBusy || !AppDomain.Helpers.Util.HasInternetConnection(true))
                    return;

                if (!await PageDialogService.DisplayAlertAsync(Resources.SurveysResources.SurveyConfirmTitle, Resources.SurveysResources.SurveyConfirmMessage, Resources.CommonResources.ConfirmOk, Resources.CommonResources.ConfirmCancel))
                    return;

                await AppDomain.Helpers.Pref.GetSecureStorage(AppDomain.Helpers.Pref.Keys.ApiToken);

                var surveyId = SelectedSurvey.SurveyID;

                SurveyQuestions = new ObservableCollection<SurveyQuestion>(SelectedSurvey.SurveyQuestions.Questions);


                // Each question becomes a QuestionNo and Answer pair; a null answer becomes an
                // empty string and is then dropped, so five questions with two answered give a
                // list of two.
                List<SurveyAnswers> surveyAnswers = SelectedSurvey.SurveyQuestions.Questions.Select(x => new SurveyAnswers
                {
                    QuestionNo = x.QuestionNo,
                    Answer = x.Answer ?? ""
                }).Where(x => x.Answer != "").ToList();


                // When nothing was answered the service is given null rather than an empty list.
                if (surveyAnswers.Count == 0)
                    surveyAnswers = null;


                // The current caption is kept so it can be restored once the service replies, on
                // success or on failure.
                string submitText = SubmitSurveyText;
                SubmitSurveyText = Resources.CommonResources.BtnWaitText;
                // Set only after confirmation, this is the flag the guard at the top checks to
                // stop a second submission.
                IsBusy = true;

                PartnerResponse pResponse = await BaseService.EnterSurveyAsync(surveyId, surveyAnswers);


                // An empty ErrorMessage means success: the points are shown with group separators,
                // such as 1500 as 1,500 in an English culture, and the page then goes back.
                if (string.IsNullOrEmpty(pResponse.ErrorMessage))
                {
                    await PageDialogService.DisplayAlertAsync(Resources.SurveysResources.SurveyConfirmTitle, string.Format(Resources.SurveysResources.SurveySuccessMessage, string.Format("{0:n0}", SelectedSurvey.PointsAwarded)) ?? "", Resources.CommonResources.ConfirmOk);



                    await NavigationService.GoBackAsync();
                }
                else
                {
                    // On failure the service's message is shown and the user stays on the page to
                    // try again.
                    await PageDialogService.DisplayAlertAsync(Resources.SurveysResources.SurveyConfirmTitle, pResponse.ErrorMessage, Resources.CommonResources.ConfirmOk);
                }

                SubmitSurveyText = submitText;
                IsBusy = false;

                SetTitle(null);

            }
            catch (Exception ex)
            {
                // The label is put back to the caption BindPageItems gave it.
                SubmitSurveyText = Resources.SurveysResources.SubmitSurvey;
                IsBusy = false;
                HandleError(ex, true);
            }
        }


        /// <summary>
        /// Shows an action sheet titled with the go-to-link text and, unless the cancel text is
        /// chosen, opens the chosen value in the browser; a null survey does nothing.
        /// </summary>
        private async void OnSurveySelectedCommandExecuted(Survey survey)
        {
            try
            {
                if (survey == null)
                    return;

                var action = await UserDialogs.Instance.ActionSheetAsync(Resources.SurveysResources.SurveysGoToLinkTitle, Resources.CommonResources.ConfirmCancel, null);

                if (!action.Equals(Resources.CommonResources.ConfirmCancel))
                {
                    await AppDomain.Helpers.Util.OpenBrowser(action);
                }


            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Declared async void, so callers do not wait for it; it shows the general error dialog
        /// and then leaves the page.
        /// </summary>
        private async void DisplayErrorMessage()
        {
            try
            {
                await PageDialogService.DisplayAlertAsync(Resources.CommonResources.GeneralErrorTitle, Resources.CommonResources.GeneralErrorMessage, Resources.CommonResources.ConfirmOk);

                await NavigationService.GoBackAsync();
            }
            catch (Exception ex)
            {
                HandleError(ex);

            }
        }







    }
}
