/*
 * Backs the page that shows a single message. The message arrives as the "Message" navigation
 * parameter and is exposed through SelectedMessage for binding. Tapping the message offers its
 * links in an action sheet, and the chosen link opens in a browser. Arriving here by back
 * navigation pops this page again straight away. A missing parameter shows a general error alert
 * and then goes back.
 */
using System;
using System.Linq;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

namespace BrideRen.ViewModels
{
    public class MessageViewModel : BaseViewModel
    {

        //*************************************
        // Attributes
        //*************************************

        private Message _selectedMessage;
        
        //*************************************
        // Atributes Get & Set
        //*************************************

        public Message SelectedMessage
        {
            get => _selectedMessage;
            // Raises the change notification on every assignment, even when the same message is
            // assigned again, so the bound view always re-reads it.
            set
            {
                _selectedMessage = value;              
                RaisePropertyChanged("SelectedMessage");
            }
        }
        
        //*************************************
        // Commands with Get & Set
        //*************************************
        public DelegateCommand<Message> MessageSeletedCommand { get; }
        public DelegateCommand BackButtonCommand { get; }

        //*************************************
        // Constructor
        //*************************************

        public MessageViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
            : base(navigationService, baseService, pageDialogService)
        {
            try
            {

                MessageSeletedCommand = new DelegateCommand<Message>(OnMessageSelectedCommandExecuted);
                BackButtonCommand = new DelegateCommand(BackButtonCommandExecuted);

                // Starts with an empty Message so the bindings have an object to read before
                // OnNavigatedTo supplies the real one.
                SelectedMessage = new Message();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }


        //*************************************
        // Methods
        //*************************************


        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            // IsBusy is cleared after the try/catch rather than inside it, so it is reset whether
            // or not an exception was handled.
            IsBusy = true;
            try
            {
                // Returning to this page from one above it pops this page as well, so the user
                // lands past the message view rather than on it again.
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                    await NavigationService.GoBackAsync(animated: false);
                else
                {
                    // The loading indicator covers only the parameter read and is dismissed when
                    // the using block disposes it.
                    using (var userDialogsInstance = Acr.UserDialogs.UserDialogs.Instance.Loading(Resources.CommonResources.LoadingText))
                    {
                       
                        if (parameters.ContainsKey("Message"))
                        {
                            SelectedMessage = parameters.GetValue<Message>("Message");
                        }
                        else
                            DisplayErrorMessage();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            IsBusy = false;
        }
    


        /// <summary>
        /// Goes back with modal navigation, and errors reach HandleError with its second argument
        /// set to true, unlike the other handlers here.
        /// </summary>
        private async void BackButtonCommandExecuted()
        {
            try
            {
                await NavigationService.GoBackAsync(useModalNavigation: true, animated: false);
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
        }

        private async void OnMessageSelectedCommandExecuted(Message message)
        {
            try
            {
                // A null message or one without links ends the handler at once, so the action
                // sheet never opens with no choices.
                if (message == null || message.URLLinks.Count == 0)
                    return;

                // The links become the sheet's buttons, beside a cancel button and no destructive
                // button; the awaited result is the text of the button the user picked.
                var action = await Acr.UserDialogs.UserDialogs.Instance.ActionSheetAsync
                    (Resources.MessagesResources.MessagesGoToLinkTitle, Resources.CommonResources.ConfirmCancel,
                        null, null, message.URLLinks.ToArray());

                // Any answer other than the cancel text is a link, so picking the second link
                // passes that link's own string to OpenBrowser.
                if (!action.Equals(Resources.CommonResources.ConfirmCancel))
                {
                    //Open in the browser
                    await AppDomain.Helpers.Util.OpenBrowser(action);
                }


            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// This is async void, so OnNavigatedTo does not wait for it: the loader is disposed and
        /// IsBusy cleared while the alert is still open, and the page goes back only after the user
        /// dismisses the alert.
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
