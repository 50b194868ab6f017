/*
 * Lets the member write a message and send it as an email through BaseService. The constructor
 * creates both commands and sets the send caption. OnNavigatedTo refreshes the member when online
 * and re-runs BindPageItems so the empty-state text follows NoServer. OnContactUsCommandExecuted
 * validates the message, blocks repeat sends through IsBusy and IsButtonTapped, swaps the caption
 * for a wait text and sends the email. Success goes home, while a failure or a missing reply
 * restores the caption and the flags so the message can be sent again.
 */
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using Acr.UserDialogs;
using BrideRen.Resources;
using Xamarin.Forms;

namespace BrideRen.ViewModels
{
    public class ContactUsViewModel : BaseViewModel
    {
        #region Globals

        private string _button1Text;
        private string _message;

        public string Button1Text
        {
            get => _button1Text;
            set => SetProperty(ref _button1Text, value);
        }

        /// <summary>
        /// Set while a send is in progress and left set after a successful send; ValidateForm
        /// refuses to send while it is true, so a second tap cannot send the message twice. It
        /// raises no change notification.
        /// </summary>
        public bool IsButtonTapped { get; set; }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        /// <summary>
        /// Receives a contact type string from the view and hands it to Util.OpenContactType.
        /// </summary>
        public DelegateCommand<string> ContactTappedCommand { get; }
        public DelegateCommand ContactUsSendCommand { get; }

        #endregion Globals


        #region Constructors

        public ContactUsViewModel(INavigationService navigationService, IBaseService baseService,
            IPageDialogService pageDialogService) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                // Created without a can-execute test, so the command itself can always run; the
                // checks in ValidateForm are made inside the handler instead.
                ContactUsSendCommand = new DelegateCommand(OnContactUsCommandExecuted);

                ContactTappedCommand = new DelegateCommand<string>(OnContactTappedCommandExecuted);
                BindPageItems();
            }
            catch (Exception exception)
            {
                HandleError(exception, true);
            }
        }

        #endregion Constructors


        #region Prism Navigation Methods

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Arriving offline shows the empty state and skips the member refresh.
                if (!Util.HasInternetConnection(true))
                {
                    IsEmpty = true;
                    return;
                }

                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync(false, nameof(OnNavigatedTo));

                    // Run again after the member refresh so that EmptyText reflects the current
                    // NoServer state.
                    BindPageItems();

                    if (NoServer)
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                HandleError(exception);
            }
        }

        #endregion Prism Navigation Methods


        #region Form Events

        private async void OnContactTappedCommandExecuted(string contactType)
        {
            try
            {
                await Util.OpenContactType(contactType);
            }
            catch (Exception exception)
            {
                HandleError(exception);
            }
        }

        private bool ContactUsCommandCanExecute()
        {
            return ValidateForm();
        }

        private bool ValidateForm()
        {
            try
            {
                // Sending is allowed only with non-blank text and no send already in progress; any
                // exception counts as invalid.
                return !string.IsNullOrWhiteSpace(Message) && !IsBusy && !IsButtonTapped;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async void OnContactUsCommandExecuted()
        {
            try
            {
                // A failed check resets the busy flag and does nothing else.
                if (!ContactUsCommandCanExecute())
                {
                    IsBusy = false;
                    return;
                }

                IsBusy = true;

                using (UserDialogs.Instance.Loading(CommonResources.BtnWaitText))
                {
                    IsButtonTapped = true;

                    var btn1Text = Button1Text;

                    Button1Text = CommonResources.BtnWaitText;

                    // The email goes to the client's address, with the typed text as its body.
                    Email email = new Email
                    {
                        TransTypeId = 4, EmailAddressTo = TheClient.EmailAddress, BodyMessage = Message
                    };

                    var response = await BaseService.SendEmailAsync(email);

                    // A null response is taken as no server reply. The toast shows only when the
                    // device is online, since offline was already reported by the connection
                    // check. IsBusy, IsButtonTapped and the button caption are reset so the
                    // message can be sent again.
                    if (response == null)
                    {
                        if (Util.HasInternetConnection(true))
                        {
                            Util.ShowToast(AppDomain.Resources.OfflineResources.NoServerMessage);
                        }
                        IsButtonTapped = false;
                        Button1Text = btn1Text;
                        IsBusy = false;
                        return;
                    }

                    if (response.Success)
                    {
                        await PageDialogService.DisplayAlertAsync(ContactUsResources.ContactUsTitle, ContactUsResources.ContactUsMessage,
                            CommonResources.ConfirmOk);

                        // After a successful send the app returns home, so the flags and caption
                        // are not restored on this path.
                        App.Current.GoHome(false);
                    }
                    else
                    {
                        await PageDialogService.DisplayAlertAsync(CommonResources.GeneralErrorTitle, response.ErrorMessage,
                            CommonResources.ConfirmOk);

                        IsButtonTapped = false;

                        Button1Text = btn1Text;

                        IsBusy = false;
                    }
                }
            }
            catch (Exception exception)
            {
                HandleError(exception, true);
            }
        }

        private void BindPageItems()
        {
            try
            {
                Button1Text = ContactUsResources.ButtonSend;
                // EmptyText is the no-server text when NoServer is set, and empty otherwise.
                EmptyText = NoServer ? ContactUsResources.NoServerText : "";
            }
            catch (Exception exception)
            {
                HandleError(exception, true);
            }
        }

        #endregion Form Events
    }
}
