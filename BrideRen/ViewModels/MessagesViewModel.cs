/*
 * Backs the message list page. On a new navigation it checks the connection and loads messages
 * from BaseService into MessageItems, and RefreshMessagesCommand runs the same load. Selecting a
 * list item goes through the SelectedMessage setter, which runs MessageSeletedCommand and then
 * clears the selection. The command navigates to the "Message" page with the chosen message as a
 * parameter. EmptyText and IsEmpty switch the page between the list, an empty notice and a
 * no-server notice.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace BrideRen.ViewModels
{
    public class MessagesViewModel : BaseViewModel
    {

        //*************************************
        // Attributes
        //*************************************

        private Message _selectedMessage;
        private ObservableCollection<Message> _messageItems;


        //*************************************
        // Atributes Get & Set
        //*************************************


        public Message SelectedMessage
        {
            get => _selectedMessage;
            set
            {
                _selectedMessage = value;
                // A null assignment, as made by the command handler, is stored without a
                // notification and without navigating.
                if (_selectedMessage == null)
                    return;

                // Runs the navigation command for the picked item, then resets the field to null
                // and notifies, so the list shows no selection and tapping the same message again
                // counts as a new selection.
                MessageSeletedCommand.Execute(_selectedMessage);
                _selectedMessage = null;
                RaisePropertyChanged("SelectedMessage");
            }
        }

        

        public ObservableCollection<Message> MessageItems
        {
            get => _messageItems;
            // SetProperty raises a change only when a different collection is assigned, and each
            // load assigns a new one.
            set => SetProperty(ref _messageItems, value);
        }



        //*************************************
        // Commands with Get & Set
        //*************************************


        public DelegateCommand RefreshMessagesCommand { get; }

        public DelegateCommand<Message> MessageSeletedCommand { get; }


        //*************************************
        // Constructor
        //*************************************


        public MessagesViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
            : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                // DelegateCommand takes a synchronous action, so the Task-returning load is
                // wrapped in an async lambda; LoadMessages handles its own exceptions.
                RefreshMessagesCommand = new DelegateCommand(async () => await LoadMessages());

                MessageSeletedCommand = new DelegateCommand<Message>(OnMessageSelectedCommandExecuted);

                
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
            try
            {
                // Without a connection nothing is loaded, not even on the first navigation to the
                // page.
                if (!HasInternetConnection(BrideRen.Resources.MessagesResources.NoServerText))
                {
                    return;
                }

                // Only a fresh navigation loads; coming back from the message page keeps the
                // existing list instead of reloading it.
                if (parameters.GetNavigationMode() == NavigationMode.New)
                {
                    await LoadMessages();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }


        // Load Messages
        private async System.Threading.Tasks.Task LoadMessages()
        {
            try
            {
                // IsBusy is set before the first await and cleared in finally, so every exit path
                // resets it, including the early return on NoServer.
                IsBusy = true;

                
                using (var userDialogsInstance = Acr.UserDialogs.UserDialogs.Instance.Loading(Resources.CommonResources.LoadingText))
                {
                   
                    //get the member information that is stored in the Base View Model
                    await CheckInternetAndGetMemberAsync();

                    //Bind the Page Items
                    BindPageItems();

                    //Check failure status
                    if (NoServer) return;

                    var messages = await BaseService.GetMessagesAsync();

                    // A null result and an empty list are handled alike and lead to the empty
                    // state.
                    if (messages != null && messages.Count > 0)
                    {
                        foreach (var message in messages)
                        {
                            // This only applies on iOS, and only when the text is not empty. A
                            // message with no body has an empty MessageText, never a null one.
                            if (message.MessageText.Length != 0 && (Device.RuntimePlatform == Device.iOS))
                            {
                                // Inserts a viewport meta tag right after the opening head tag so
                                // the HTML is scaled to the device width; text without a "<head>"
                                // tag is left unchanged by Replace.
                                message.MessageText = message.MessageText.Replace("<head>", "<head><meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1'>");
                            }
                        }
                        // A new collection replaces the old one rather than being edited in place,
                        // so the list gets one change for the whole set.
                        MessageItems = new ObservableCollection<Message>(messages);
                        IsEmpty = false;
                        // Passes the highest MessageId among the loaded messages to the "Messages"
                        // menu item; for IDs 4, 9 and 7 it passes 9.
                        App.Current.UpdateMenuItem("Messages", messages.Max(m => m.MessageId));
                    }
                    else // The list is empty
                    {
                        // The empty branch fetches the member again under a second loading
                        // indicator and then rebinds, so EmptyText reflects NoServer as it stands
                        // after this second fetch.
                        IsEmpty = true;
                        using (Acr.UserDialogs.UserDialogs.Instance.Loading(Resources.CommonResources.LoadingText))
                        {
                            await CheckInternetAndGetMemberAsync();
                        }

                        BindPageItems();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through HandleError and the page shows its empty state.
                HandleError(ex);
                IsEmpty = true;
            }
            finally
            {
                /* **************************
                 * Set the IsBusy property to false
                 * ************************** */
                IsBusy = false;
            }
        }

        private async void OnMessageSelectedCommandExecuted(Message message)
        {
            try
            {
                // Clears the selection first; the setter ignores null, so this raises no
                // notification and does not run the command again.
                SelectedMessage = null;

                // Passes the message object under the "Message" key, which MessageViewModel reads
                // in its OnNavigatedTo; the navigation is not modal.
                await NavigationService.NavigateAsync("Message", new NavigationParameters { { "Message", message } }, useModalNavigation: false, animated: false);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        // METHOD: This method sets all the page items
        private void BindPageItems()
        {
            try
            {
                // NoServer picks between the no-server text and the empty text, so LoadMessages
                // calls this after each member fetch.
                EmptyText = NoServer ? Resources.MessagesResources.NoServerText : Resources.MessagesResources.EmptyText;

                
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }




    }
}
