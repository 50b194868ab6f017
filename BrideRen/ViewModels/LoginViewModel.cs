/*
 * Drives the login screen. The login command first checks the field values and a time-based
 * lockout stored in preferences. ValidateMemberAsync then sends the trimmed credentials to the
 * base service, and either calls App.Current.Login or shows a lock, error or no-server message.
 * While a request runs, IsBusy is set and the main button caption shows a wait text, and both are
 * put back afterwards. The forgot-password command uses the same lockout pattern with its own
 * preference keys before opening the ForgotPwd page with the current username. Captions come from
 * LoginResources at construction, and OnNavigatedTo can fill in the username from navigation
 * parameters.
 */
namespace BrideRen.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Acr.UserDialogs;
    using AppDomain.Helpers;
    using AppDomain.Interfaces;
    using AppDomain.Models;
    using Prism.Commands;
    using Prism.Common;
    using Prism.Navigation;
    using Prism.Services;
    using Resources;
    using BrideRen.Views;
    using Xamarin.Forms.Internals;

    [Preserve(AllMembers = true)]
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Caption of the main login button. It shows a wait text while a request runs and is put
        /// back when the request ends.
        /// </summary>
        private string _button1Text;
        private bool _isButton1Enabled;
        private bool _isEmailValid;
        private bool _isPwdValid;
        private string _userName;
        private string _password;

        public string Button1Text
        {
            get => _button1Text;
            set => SetProperty(ref _button1Text, value);
        }

        public bool IsButton1Enabled
        {
            get => _isButton1Enabled;
            set => SetProperty(ref _isButton1Enabled, value);
        }

        public string Button2Text { get; set; }

        public string Entry1Text { get; set; }

        public string Entry2Text { get; set; }

        public bool IsEmailValid
        {
            get => _isEmailValid;
            set => SetProperty(ref _isEmailValid, value, () => RaisePropertyChanged(nameof(IsEmailValid)));
        }

        public bool IsPwdValid
        {
            get => _isPwdValid;
            set => SetProperty(ref _isPwdValid, value, () => RaisePropertyChanged(nameof(IsPwdValid)));
        }

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        /// <summary>
        /// Built without a can-execute delegate, so the command itself is always enabled.
        /// OnLoginCommandExecuted runs LoginCommandCanExecute itself and returns quietly when the
        /// check fails.
        /// </summary>
        public DelegateCommand LoginCommand { get; }

        public DelegateCommand BackButtonCommand { get; }

        public DelegateCommand ForgotPwdCommand { get; }

        public LoginViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
            : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                LoginCommand = new DelegateCommand(OnLoginCommandExecuted);
                ForgotPwdCommand = new DelegateCommand(ForgotPwdCommandExecuted);
                BackButtonCommand = new DelegateCommand(BackButtonCommandExecuted);
                BindPageItems();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Returns true only when both fields have non-blank text, both validity flags are set and
        /// no request is running. The IsBusy term stops a second tap from starting a parallel
        /// request. Any exception gives false.
        /// </summary>
        private bool LoginCommandCanExecute()
        {
            try
            {
                return !(string.IsNullOrWhiteSpace(UserName) || string.IsNullOrWhiteSpace(Password) || !IsEmailValid || !IsPwdValid || IsBusy);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }
        }

        private async void OnLoginCommandExecuted()
        {
            try
            {
                if (!LoginCommandCanExecute()) return;
                // A stored lock time that parses as a date starts a 5-minute window, measured
                // against the current UTC clock. For example, a lock stored 3 minutes ago shows
                // the lock message and stops. A lock stored 6 minutes ago is cleared, the attempt
                // counter is reset to 1 and validation goes ahead. An empty or unparsable value
                // goes straight to validation.
                var hasLastLoginLockDate = Pref.GetPreference("LastLoginLockDate");
                if (!string.IsNullOrEmpty(hasLastLoginLockDate) && DateTime.TryParse(hasLastLoginLockDate, out var lastLoginAttemptLockDate))
                {
                    var elapsedTime = DateTime.UtcNow.Subtract(lastLoginAttemptLockDate);
                    if (elapsedTime.TotalMinutes < 5)
                    {
                        await PageDialogService.DisplayAlertAsync(LoginResources.LoginTitle, LoginResources.LoginLockMessage, CommonResources.ConfirmOk);
                        return;
                    }
                    Pref.SetPreference("LastLoginLockDate", null);
                    Pref.SetPreference("LastLoginAttempt", 1);
                    await ValidateMemberAsync();
                }
                else
                {
                    await ValidateMemberAsync();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private async Task ValidateMemberAsync()
        {
            try
            {
                // With no connection the method does nothing more, and IsBusy and the caption are
                // left as they are.
                if (Util.HasInternetConnection(true))
                {
                    IsBusy = true;
                    // The current caption is saved so it can be put back once the request
                    // finishes.
                    var btn1Text = Button1Text;
                    Button1Text = CommonResources.BtnWaitText;
                    // The loading dialog is disposed when the using block ends, including when the
                    // awaited request throws.
                    using (UserDialogs.Instance.Loading(CommonResources.BtnWaitText))
                    {
                        // if succeeds then go to home page (page depends on user device registration)
                        var memberLogin = new MemberLogin { Username = UserName.Trim(), Password = Password.Trim() };
                        var member = await BaseService.ValidateMemberAsync(memberLogin);
                        // A null result is treated as the server being unreachable. Otherwise
                        // IsMemberUIdCreated decides between logging in and explaining why the
                        // login was refused.
                        if (member == null)
                        {
                            Util.ShowToast(global::AppDomain.Resources.OfflineResources.NoServerMessage, true);
                        }
                        else switch (member.IsMemberUIdCreated)
                        {
                            case true:
                                App.Current.Login();
                                break;
                            default:
                            {
                                // The member's lock flag picks the lock message. Any other refusal
                                // goes to the generic or new-login alert.
                                if (member.IsLoginLocked)
                                {
                                    await PageDialogService.DisplayAlertAsync(LoginResources.LoginTitle, LoginResources.LoginLockMessage, CommonResources.ConfirmOk);
                                }
                                else
                                {
                                    await ShowLoginErrorAlert();
                                }
                                break;
                            }
                        }

                        // The caption and busy flag are restored here on the normal path, and
                        // by the catch when the request throws.
                        Button1Text = btn1Text;
                        IsBusy = false;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
                // On failure the default resource caption is restored rather than the saved one,
                // and IsBusy is cleared so the login command can run again.
                Button1Text = LoginResources.Button1;
                IsBusy = false;
            }
        }

        private async Task ShowLoginErrorAlert()
        {
            try
            {
                // IsNewLoginRequired is a one-shot flag. When it is set, the login-required
                // message is shown once and the flag is cleared, so the next failure shows the
                // normal login error.
                if (!Constants.IsNewLoginRequired)
                {
                    await PageDialogService.DisplayAlertAsync(LoginResources.LoginErrorTitle, LoginResources.LoginErrorMessage, CommonResources.ConfirmOk);
                }
                else
                {
                    Constants.IsNewLoginRequired = false;
                    await PageDialogService.DisplayAlertAsync(LoginResources.LoginTitle, LoginResources.LoginRequired, CommonResources.ConfirmOk);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private async void ForgotPwdCommandExecuted()
        {
            try
            {
                // Same 5-minute lockout as the login command, but on the forgot-password keys.
                // Once the lock has expired, the lock time is cleared and the attempt counter is
                // reset to 1 before navigating.
                var hasLastPasswordLockDate = Pref.GetPreference("LastForgotPasswordLockDate");
                if (!string.IsNullOrEmpty(hasLastPasswordLockDate) && DateTime.TryParse(hasLastPasswordLockDate, out var lastForgotPasswordAttemptLockDate))
                {
                    var elapsedTime = DateTime.UtcNow.Subtract(lastForgotPasswordAttemptLockDate);
                    if (elapsedTime.TotalMinutes < 5)
                    {
                        await PageDialogService.DisplayAlertAsync(ForgotPwdResources.ForgotPwdLockTitle, ForgotPwdResources.ForgotPwdLockMessage, CommonResources.ConfirmOk);
                        return;
                    }
                    Pref.SetPreference("LastForgotPasswordLockDate", null);
                    Pref.SetPreference("LastForgotPasswordAttempt", 1);
                    // Passes the trimmed username to the ForgotPwd page, or an empty string when
                    // none was typed. The boolean arguments ask for modal navigation without
                    // animation.
                    await NavigationService.NavigateAsync("ForgotPwd", new NavigationParameters { { "username", !string.IsNullOrEmpty(UserName) ? UserName.Trim() : "" } }, true, false);
                }
                else
                {
                    await NavigationService.NavigateAsync("ForgotPwd", new NavigationParameters { { "username", !string.IsNullOrEmpty(UserName) ? UserName.Trim() : "" } }, true, false);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private async void BackButtonCommandExecuted()
        {
            try
            {
                // Goes back without parameters. A navigation failure is passed to HandleError
                // instead of leaving the async void handler.
                await NavigationService.GoBackAsync(null, true);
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
                // The Button1 caption set here is also the value the error path in
                // ValidateMemberAsync restores.
                Entry1Text = LoginResources.Entry1;
                Entry2Text = LoginResources.Entry2;
                Button1Text = LoginResources.Button1;
                Button2Text = LoginResources.Button2;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void EnableMockData()
        {
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // The username is only overwritten when the caller passed a "username" key.
                // Navigation without that key leaves the current value.
                if (parameters.ContainsKey("username"))
                {
                    UserName = parameters.GetValue<string>("username");
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
    }
}
