/*
 * Shows one competition passed in through navigation and lets the member enter it by spending
 * points. On arrival OnNavigatedTo refreshes the member and loads the captions through
 * BindPageItems. It then uses the competition's status and the member's balance to set
 * ButtonPlayText and CanPlay. CanPlay drives PlayCommand's enabled state, and
 * OnPlayCommandExecuted confirms with the member, asks the skills question when there is one,
 * rechecks the balance, submits the entry and reports the server's reply. CheckIfStillCanPlay
 * refreshes the member and recomputes CanPlay both before and after each entry.
 */
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using BrideRen.Resources;
using Xamarin.Forms;

namespace BrideRen.ViewModels
{
    public class CompetitionViewModel : BaseViewModel
    {
        #region Global variables

        private Competition _selectedCompetition;
        private bool _canPlay;
        private string _ButtonPlayText;
        private string _button1Text;
        private string _Button2Text;
        private bool _IsPlayBtnLocked;

        public Competition SelectedCompetition
        {
            get => _selectedCompetition;
            set
            {
                _selectedCompetition = value;
                RaisePropertyChanged(nameof(SelectedCompetition));
            }
        }

        public bool CanPlay
        {
            get => _canPlay;
            // SetProperty raises the change for CanPlay and the callback raises it again;
            // PlayCommand observes this property, so each change makes the command re-read
            // PlayCommandCanExecute and enables or disables the play button.
            set => SetProperty(ref _canPlay, value, () => RaisePropertyChanged(nameof(CanPlay)), nameof(CanPlay));
        }

        public string ButtonPlayText
        {
            get => _ButtonPlayText;
            set
            {
                _ButtonPlayText = value;
                RaisePropertyChanged(nameof(ButtonPlayText));
            }
        }

        public string Button1Text
        {
            get => _button1Text;
            set
            {
                _button1Text = value;
                RaisePropertyChanged(nameof(Button1Text));
            }
        }

        public string Button2Text
        {
            get => _Button2Text;
            set
            {
                _Button2Text = value;
                RaisePropertyChanged(nameof(Button2Text));
            }
        }

        public bool IsPlayBtnLocked
        {
            get => _IsPlayBtnLocked;
            set
            {
                _IsPlayBtnLocked = value;
                RaisePropertyChanged(nameof(IsPlayBtnLocked));
            }
        }


        /// <summary>
        /// Holds the terms header caption set by BindPageItems; it raises no change notification
        /// and is copied into the competition's TAndCHeader rather than bound directly.
        /// </summary>
        public string Label1Text { get; set; }

        public DelegateCommand PlayCommand { get; }

        /// <summary>
        /// Can-execute test for PlayCommand; it simply mirrors CanPlay.
        /// </summary>
        private bool PlayCommandCanExecute() => CanPlay;

        #endregion Global variables


        #region Constructors

        public CompetitionViewModel(INavigationService navigationService, IBaseService baseService,
            IPageDialogService pageDialogService) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                // ObservesProperty ties the command's enabled state to CanPlay, so each time
                // OnNavigatedTo or CheckIfStillCanPlay sets CanPlay, the play button's state is
                // re-evaluated.
                PlayCommand = new DelegateCommand(OnPlayCommandExecuted, PlayCommandCanExecute)
                    .ObservesProperty(() => CanPlay);
            }
            catch (Exception exception)
            {
                HandleError(exception);
            }
        }

        #endregion Constructors


        #region Prism Navigation Methods

        /// <summary>
        /// IsBusy stays true for the whole load and is cleared in the finally block on every path,
        /// including the early return when no server is reachable.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            IsBusy = true;
            try
            {
                // Arriving here by back navigation sends the user one page further back without
                // animation, so this page is passed over rather than shown again.
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    await NavigationService.GoBackAsync(null, null, false);
                }
                else
                {
                    using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                    {
                        await CheckInternetAndGetMemberAsync(false, nameof(OnNavigatedTo));
                        // Captions must be loaded before the competition is read, because
                        // Label1Text, Button1Text and Button2Text are used below to build the
                        // header and the button text.
                        BindPageItems();

                        if (NoServer)
                        {
                            return;
                        }

                        // A missing Competition parameter, or one whose value is null, shows the
                        // general error and navigates back.
                        if (parameters.ContainsKey("Competition"))
                        {
                            SelectedCompetition = parameters.GetValue<Competition>("Competition");

                            if (SelectedCompetition == null)
                            {
                                DisplayErrorMessage();
                            }
                            else
                            {
                                // The terms header is shown only when the competition has terms
                                // text; otherwise it is blanked.
                                SelectedCompetition.TAndCHeader = !string.IsNullOrEmpty(SelectedCompetition.CompetitionTermsConditions) ? Label1Text : "";
                                // Competition raises no change of its own, so the bound header is read again through this.
                                RaisePropertyChanged(nameof(SelectedCompetition));

                                if (SelectedCompetition.Status == CompetitionStatusEnum.Active)
                                {
                                    // The points tag inside the play caption is replaced by the
                                    // cost formatted with group separators; for example, a cost of
                                    // 1500 gives 1,500 under an English culture.
                                    ButtonPlayText =
                                        DynamicTagHelper.PopulateDynamicTag(Button1Text, CommonResources.PointsTag,
                                            $"{SelectedCompetition.PointsCost:n0}");

                                    // An active competition can be played when the balance is at
                                    // least the cost: a balance of 1500 against a cost of 1500
                                    // allows play, and 1499 does not.
                                    CanPlay = TheMember.PointsBalance >= SelectedCompetition.PointsCost;
                                }
                                else if (SelectedCompetition.Status == CompetitionStatusEnum.Future)
                                {
                                    // A future competition shows the coming-soon caption and stays
                                    // locked.
                                    ButtonPlayText = Button2Text;
                                    CanPlay = false;
                                }

                                // Set only when a competition was loaded; statuses other than
                                // Active and Future leave the button text and CanPlay
                                // unchanged.
                                IsEmpty = false;
                            }
                        }
                        else
                        {
                            DisplayErrorMessage();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                HandleError(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion Prism Navigation Methods


        #region Form Events

        /// <summary>
        /// Sets the page title and loads the caption texts from resources; errors go to HandleError
        /// instead of stopping the navigation handler.
        /// </summary>
        private void BindPageItems()
        {
            try
            {
                SetTitle();
                Label1Text = CommonResources.TAndC;
                Button1Text = CompetitionsResources.ButtonPlay;
                Button2Text = CompetitionsResources.ButtonComingSoon;
            }
            catch (Exception exception)
            {
                HandleError(exception);
            }
        }

        /// <summary>
        /// Handles the play button. Nothing happens when the device is offline or CanPlay is false.
        /// Each dialog the member cancels ends the method before any points are spent or the
        /// caption changes.
        /// </summary>
        private async void OnPlayCommandExecuted()
        {
            try
            {
                if (Util.HasInternetConnection(true))
                {
                    if (CanPlay)
                    {
                        // A competition counts as skills type when it carries a non-empty
                        // question; this flag also decides below how the server's reply is shown.
                        bool isCompetitionSkillsType = !string.IsNullOrEmpty(SelectedCompetition.CompetitionQuestions?.QuestionDescription);

                        if (isCompetitionSkillsType)
                        {
                            // For skills type, the confirmation uses the cost message as its title
                            // and the skills alert as its body, with a next button in place of OK.
                            if (!await PageDialogService.DisplayAlertAsync(String.Format(CompetitionsResources.PlayConfirmMessage, $"{SelectedCompetition.PointsCost:n0}") ?? "", CompetitionsResources.SkillsTypeAlert, CompetitionsResources.SkillsTypeNextButton, CommonResources.ConfirmCancel))
                            {
                                return;
                            }

                            // Answers are offered as an action sheet with a cancel entry; the
                            // choice comes back as the answer's text, not as an index.
                            string answer = await PageDialogService.DisplayActionSheetAsync(SelectedCompetition.CompetitionQuestions.QuestionDescription, CommonResources.ConfirmCancel, null, SelectedCompetition.CompetitionQuestions.QuestionAnswers.Select(x => x.AnswerDescription.ToString()).ToArray());

                            // An empty result and the cancel caption both mean no answer was
                            // picked.
                            if (string.IsNullOrEmpty(answer) || answer.Equals(CommonResources.ConfirmCancel))
                            {
                                return;
                            }

                            // The picked text is matched back to its answer by description, and
                            // the answer id is stored on the competition for the entry sent below.
                            SelectedCompetition.AnswerId = SelectedCompetition.CompetitionQuestions.QuestionAnswers
                                .First(x => x.AnswerDescription.Equals(answer)).AnswerID;
                        }
                        else
                        {
                            if (!await PageDialogService.DisplayAlertAsync(CompetitionsResources.PlayConfirmTitle,
                                String.Format(CompetitionsResources.PlayConfirmMessage, $"{SelectedCompetition.PointsCost:n0}") ?? "",
                                CommonResources.ConfirmOk, CommonResources.ConfirmCancel))
                            {
                                return;
                            }
                        }

                        // The balance is refreshed just before entering, so points spent elsewhere
                        // since the page loaded are counted. A competition whose PointsEarn
                        // converts to a positive number stays playable whatever the balance.
                        await CheckIfStillCanPlay(Convert.ToInt32(SelectedCompetition.PointsEarn) > 0);

                        if (CanPlay == false)
                        {
                            await PageDialogService.DisplayAlertAsync(CommonResources.InsufficientPointsTitle, CommonResources.InsufficientPointsMessage, CommonResources.ConfirmOk);
                            return;
                        }

                        // The current caption is kept so it can be restored after the server
                        // replies, whatever the outcome.
                        var buttonPlayText = ButtonPlayText;
                        ButtonPlayText = CommonResources.BtnWaitText;

                        CompetitionEntry competitionEntry = new CompetitionEntry {AnswerId = SelectedCompetition.AnswerId};

                        PartnerResponse response = await BaseService.EnterCompetitionAsync(SelectedCompetition.CompetitionID, competitionEntry);

                        // A null response, or one without Success, goes to the error branch.
                        if (response?.Success == true)
                        {
                            // For skills type the server's own message is shown, and the success
                            // sound plays only when that message contains the success keyword;
                            // other entries show the fixed success text.
                            if (isCompetitionSkillsType && !string.IsNullOrEmpty(response.Message))
                            {
                                if (response.Message.Contains(CompetitionsResources.PlaySuccessKeyWord))
                                {
                                    Util.PlayAudioFile("Competition_Success.mp3");
                                }

                                await PageDialogService.DisplayAlertAsync("", response.Message, CommonResources.ConfirmOk);
                            }
                            else
                            {
                                await PageDialogService.DisplayAlertAsync(CompetitionsResources.PlaySuccessTitle,
                                    CompetitionsResources.PlaySuccessMessage, CommonResources.ConfirmOk);
                            }

                            // Either entry spent points, so the list reloads the balance on return.
                            Constants.ItWasOfflineOrRedeemed = true;
                        }
                        else
                        {
                            // The two recognised error codes get their own messages under the
                            // competitions title; any other code shows the general error.
                            if (response?.ErrorCode != null)
                            {
                                switch (response.ErrorCode)
                                {
                                    case "WS32":
                                        await PageDialogService.DisplayAlertAsync(MenuResources.Competitions, ApiErrorsResources.WS32,
                                            CommonResources.ConfirmOk);
                                        break;
                                    case "WS68":
                                        await PageDialogService.DisplayAlertAsync(MenuResources.Competitions, ApiErrorsResources.WS68,
                                            CommonResources.ConfirmOk);
                                        break;
                                    default:
                                        await PageDialogService.DisplayAlertAsync(CommonResources.GeneralErrorTitle, CommonResources.GeneralErrorMessage,
                                            CommonResources.ConfirmOk);
                                        break;
                                }
                            }
                            else
                            {
                                // With no error code, the server's message is shown when present,
                                // and otherwise the general error text.
                                await PageDialogService.DisplayAlertAsync(
                                    CommonResources.GeneralErrorTitle,
                                    string.IsNullOrEmpty(response?.Message) ? CommonResources.GeneralErrorMessage : response.Message,
                                    CommonResources.ConfirmOk);
                            }
                        }

                        ButtonPlayText = buttonPlayText;

                        // CanPlay is recomputed after the entry so the button reflects the balance
                        // left after spending points.
                        await CheckIfStillCanPlay(Convert.ToInt32(SelectedCompetition.PointsEarn) > 0);
                    }
                }
            }
            catch (Exception exception)
            {
                HandleError(exception);
            }
        }

        /// <summary>
        /// Refreshes the member behind a loading dialog, then sets CanPlay. It is true when
        /// isPointsEarn is true; otherwise it is true only when a member is loaded and the balance
        /// covers the cost, so a cost of 200 against a balance of 150 gives false. SetTitle runs
        /// again, and any exception leaves CanPlay false.
        /// </summary>
        private async Task CheckIfStillCanPlay(bool isPointsEarn)
        {
            try
            {
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync(false, nameof(CheckIfStillCanPlay));
                }

                if (isPointsEarn)
                {
                    CanPlay = true;
                }
                else if (TheMember != null && TheMember.PointsBalance >= SelectedCompetition.PointsCost)
                {
                    CanPlay = true;
                }
                else
                {
                    CanPlay = false;
                }
                SetTitle();
            }
            catch (Exception exception)
            {
                CanPlay = false;
                HandleError(exception);
            }
        }

        /// <summary>
        /// Shows the general error and then navigates back; callers do not await it, so
        /// OnNavigatedTo carries on while the alert is open.
        /// </summary>
        private async void DisplayErrorMessage()
        {
            try
            {
                await PageDialogService.DisplayAlertAsync(CommonResources.GeneralErrorTitle, CommonResources.GeneralErrorMessage, CommonResources.ConfirmOk);
                await NavigationService.GoBackAsync();
            }
            catch (Exception exception)
            {
                HandleError(exception);
            }
        }

        #endregion Form Events
    }
}
