/*
 * Fetches the member's transactions from BaseService for the transactions page, with an
 * empty-state text when there are none or no server. OnNavigatedTo, after a connection check, and
 * RefreshTransactionsCommand both run LoadTransactions. It checks the member, sets the labels, and
 * then either fills Transactions or sets IsEmpty.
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
using System.Threading.Tasks;


namespace BrideRen.ViewModels
{
    public class TransactionsViewModel : BaseViewModel
    {

        ObservableCollection<Transaction> _transactions;

        public ObservableCollection<Transaction> Transactions
        {
            get => _transactions;

            set
            {
                _transactions = value;
                // Raises the change on every assignment, even when the same collection is set
                // again.
                RaisePropertyChanged(nameof(Transactions));
            }
        }


        public DelegateCommand RefreshTransactionsCommand { get; }


        public TransactionsViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                RefreshTransactionsCommand = new DelegateCommand(async () => await LoadTransactions());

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
                if (!HasInternetConnection(Resources.TransactionsResources.NoServerText))
                    return;

                // Loads on every arrival, whatever the navigation mode.
                await LoadTransactions();

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        async System.Threading.Tasks.Task LoadTransactions()
        {
            try
            {
                IsBusy = true;

                using (UserDialogs.Instance.Loading(Resources.CommonResources.LoadingText, null, null, true))
                {
                    await CheckInternetAndGetMemberAsync();
                    BindPageItems();

                    // With no server the fetch is skipped; finally still clears IsBusy and the
                    // using block hides the loading dialog.
                    if (NoServer)
                        return;

                    List<Transaction> transactionsList = await BaseService.GetTransactionsAsync();

                    // A null or empty result only sets IsEmpty, so any earlier Transactions
                    // collection stays as it was.
                    if (transactionsList != null && transactionsList.Count > 0)
                    {
                        Transactions = new ObservableCollection<Transaction>(transactionsList);
                        IsEmpty = false;
                    }
                    else
                        IsEmpty = true;
                }

            }
            catch (Exception ex)
            {
                // Failures are only written to the console and shown as the empty state.
                Console.WriteLine(ex);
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
                SetTitle(null);
                EmptyText = NoServer ? Resources.TransactionsResources.NoServerText : Resources.TransactionsResources.EmptyText;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
    }
}
