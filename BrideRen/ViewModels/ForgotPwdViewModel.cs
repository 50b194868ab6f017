/*
 * Drives a password-reset screen. The constructor wires two commands and fills the captions from
 * ForgotPwdResources, and OnNavigatedTo can prefill the address from a "username" navigation
 * parameter. The reset command sends the trimmed address to BaseService.ForgotPasswordAsync and
 * branches on the returned string: it shows a toast or an alert, and for accepted or locked
 * results it then navigates back. While the request runs, IsBusy is set, the button caption
 * becomes a wait text and a loading dialog is shown.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using AppDomain.Interfaces;
using BrideRen.Resources;
using AppDomain.Helpers;
using Acr.UserDialogs;
using AppDomain.Models;

namespace BrideRen.ViewModels
{
    public class ForgotPwdViewModel : BaseViewModel
    {
        #region strings
        /// <summary>
        /// These captions are plain auto-properties with no change notification. They are filled
        /// once in the constructor through BindPageItems.
        /// </summary>
        public string Label1Text { get; set; }
        public string Label2Text { get; set; }
        private string _button1Text;
        /// <summary>
        /// This caption notifies the view because the reset command swaps it to a wait text during
        /// the request and then restores it.
        /// </summary>
        public string Button1Text { get => _button1Text; set => SetProperty(ref _button1Text, value); }
        public string Entry1Text { get; set; }
        #endregion

        #region bools
        private bool _isEmailValid;
        /// <summary>
        /// Nothing in this class assigns this flag. ValidateForm requires it to be true before a
        /// reset request can go out.
        /// </summary>
        public bool IsEmailValid { get => _isEmailValid; set => SetProperty(ref _isEmailValid, value, () => { RaisePropertyChanged(nameof(IsEmailValid)); }); }
        #endregion

        #region vars
        private string _emailAddress;
        public string EmailAddress { get => _emailAddress; set => SetProperty(ref _emailAddress, value); }
        #endregion

        #region commands
        public DelegateCommand ResetPwdCommand { get; private set; }
        public DelegateCommand BackButtonCommand { get; }
        #endregion

        public ForgotPwdViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                ResetPwdCommand = new DelegateCommand(OnResetPwdCommandExecuted);
                BackButtonCommand = new DelegateCommand(BackButtonCommandExecuted);

                BindPageItems();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // A missing key, or a null or empty value, leaves EmailAddress unchanged.
                if (parameters.ContainsKey("username"))
                {
                    string email = parameters.GetValue<string>("username");
                    if (!string.IsNullOrEmpty(email))
                    {
                        EmailAddress = email;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void BindPageItems()
        {
            try
            {
                Label1Text = ForgotPwdResources.Label1;
                Label2Text = ForgotPwdResources.PageTitle;
                Entry1Text = ForgotPwdResources.Entry1;
                Button1Text = ForgotPwdResources.Button1;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private bool ResetPwdCommandCanExecute()
        {
            return ValidateForm();
        }

        private bool ValidateForm()
        {
            try
            {
                // Both conditions must hold. For example, an address of "  " fails even when
                // IsEmailValid is true.
                return (!string.IsNullOrWhiteSpace(EmailAddress)) && (IsEmailValid);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async void BackButtonCommandExecuted()
        {
            try
            {
                // Errors from the async navigation are routed to HandleError, because an exception
                // in an async void method would otherwise escape.
                await NavigationService.GoBackAsync(null, true);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private async void OnResetPwdCommandExecuted()
        {
            try
            {
                // The command was built without a can-execute delegate, so the form is checked
                // here instead. An invalid form returns silently.
                if (!ResetPwdCommandCanExecute())
                {
                    return;
                }

                // Without a connection the method does nothing further, and IsBusy and the caption
                // stay unchanged.
                if (Util.HasInternetConnection(true, nameof(OnResetPwdCommandExecuted)))
                {
                    IsBusy = true;

                    // The current caption is saved so it can be put back once the service answers.
                    string saveBtn1Text = Button1Text;
                    Button1Text = CommonResources.BtnWaitText;

                    // Disposing the handle closes the loading dialog when the block exits, which
                    // is after the awaited alerts and navigation.
                    using (UserDialogs.Instance.Loading(CommonResources.BtnWaitText, null, null, true, null))
                    {
                        string resetPwdResult = await BaseService.ForgotPasswordAsync(EmailAddress.Trim(), 5);

                        // The caption is restored before any alert, whatever the result.
                        Button1Text = saveBtn1Text;
                        switch (resetPwdResult)
                        {
                            case "NoServer":
                                Util.ShowToast(AppDomain.Resources.OfflineResources.NoServerMessage, true);
                                break;

                            // "OK" and "WS110" are handled alike: a confirmation alert is shown,
                            // then the page navigates back.
                            case "OK":
                            case "WS110":
                                await PageDialogService.DisplayAlertAsync(ForgotPwdResources.ForgotPwdSentTitle, ForgotPwdResources.ForgotPwdSentMessage, CommonResources.ConfirmOk);
                                await NavigationService.GoBackAsync(null, true);
                                break;
                            case "ForgotPasswordLocked":
                                await PageDialogService.DisplayAlertAsync(ForgotPwdResources.ForgotPwdLockTitle, ForgotPwdResources.ForgotPwdLockMessage, CommonResources.ConfirmOk);
                                await NavigationService.GoBackAsync(null, true);
                                break;

                            // Any other result, including null, shows the generic error alert and
                            // stays on the page.
                            default:
                                await PageDialogService.DisplayAlertAsync(CommonResources.ErrorTitle, CommonResources.ErrorMessage, CommonResources.ConfirmOk);
                                break;
                        }
                        IsBusy = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // IsBusy and the caption are reset here as well, because an exception skips the
                // resets inside the using block.
                HandleError(ex);
                Button1Text = ForgotPwdResources.Button1;
                IsBusy = false;
            }
        }
    }
}
