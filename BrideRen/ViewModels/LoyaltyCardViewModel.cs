/*
 * Shows the member's loyalty card. On navigation it refreshes the member, binds the captions,
 * reads the stored card number from secure storage and rebuilds it with a fixed prefix and a
 * computed check digit. A switch toggles IsSwitched, whose setter picks the switch caption from
 * the QR-code and barcode labels. A copy command puts the displayed number on the clipboard.
 * IsEmpty marks the page empty when no card number is stored or loading fails, and IsBusy covers
 * the whole load.
 */
namespace BrideRen.ViewModels
{
    using System;
    using System.Windows.Input;
    using Acr.UserDialogs;
    using AppDomain.Helpers;
    using AppDomain.Interfaces;
    using AppDomain.Models;
    using Prism.Common;
    using Prism.Navigation;
    using Prism.Services;
    using Resources;
    using Xamarin.Forms;

    public class LoyaltyCardViewModel : BaseViewModel
    {
        private string _label1Text;
        private string _label2Text;
        private string _label3Text;
        private string _switchText;
        private bool _isSwitchVisible;
        private string _cardNumber;
        private bool _isSwitched;

        public string Label1Text
        {
            get => _label1Text;
            set => SetProperty(ref _label1Text, value);
        }

        public string Label2Text
        {
            get => _label2Text;
            set => SetProperty(ref _label2Text, value);
        }
        public string Label3Text
        {
            get => _label3Text;
            set => SetProperty(ref _label3Text, value);
        }

        public string SwitchText
        {
            get => _switchText;
            set => SetProperty(ref _switchText, value);
        }

        public bool IsSwitchVisible
        {
            get => _isSwitchVisible;
            set => SetProperty(ref _isSwitchVisible, value, () => RaisePropertyChanged(nameof(IsSwitchVisible)));
        }

        public string CardNumber
        {
            get => _cardNumber;
            set => SetProperty(ref _cardNumber, value);
        }

        public bool IsSwitched
        {
            get => _isSwitched;
            // The setter always updates the caption and raises the change, even when the value has
            // not changed.
            set
            {
                _isSwitched = value;
                RenderSwitchText(_isSwitched);
                RaisePropertyChanged(nameof(IsSwitched));
            }
        }

        public ICommand SwitchCommand { get; private set; }

        public ICommand CopyCardNumberCommand { get; private set; }

        public LoyaltyCardViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
            : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                SwitchCommand = new Command(SwitchCommandExecuted);
                CopyCardNumberCommand = new Command(CopyCardNumber);
                // Placeholder shown until OnNavigatedTo loads a stored card number. It stays when
                // no number is stored.
                CardNumber = "0";
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                IsBusy = true;
                IsEmpty = false;
                // Arriving here by back navigation goes straight back again and returns before any
                // loading happens.
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    await NavigationService.GoBackAsync(null);
                    return;
                }

                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync();
                    SetTitle();
                    BindPageItems();

                    var cardNumber = await Pref.GetSecureStorage(Pref.Keys.CardNumber);
                    // A missing or empty stored number marks the page empty and leaves CardNumber
                    // unchanged. The finally block still clears IsBusy.
                    if (string.IsNullOrEmpty(cardNumber))
                    {
                        IsEmpty = true;
                        return;
                    }

                    if (cardNumber.Length > 0)
                    {
                        // The last character of the stored number is dropped and "8018" is put in
                        // front. For example, a stored "1234567" gives the prefix "8018123456".
                        // The digit CardNumberValidation computes from that prefix is then
                        // appended.
                        var cardPrefix = "8018" + cardNumber.Remove(cardNumber.Length - 1, 1);
                        var cardCheckSum = new CardNumberValidation().GetCheckSumDigit(cardPrefix);
                        cardNumber = cardPrefix + cardCheckSum;
                    }

                    CardNumber = cardNumber;
                    // Runs after BindPageItems, because the caption is copied from Label2Text and
                    // would be null before the labels are set.
                    RenderSwitchText(false);
                }
            }
            catch (Exception ex)
            {
                IsEmpty = true;
                HandleError(ex, false);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void CopyCardNumber()
        {
            try
            {
                // The number copied is the rebuilt one, with its prefix and check digit.
                await Util.SendToClipboard(CardNumber);
                Util.ShowToast(LoyaltyCardResources.CopyCardNumber, false);
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
            finally
            {
                // The page action is logged whether or not the copy succeeded.
                Log.LogEventPageAction(EPageAction.Loyalty_Card);
            }
        }

        private void BindPageItems()
        {
            try
            {
                Label1Text = DoDynamicTags(LoyaltyCardResources.CardNumber);
                Label2Text = LoyaltyCardResources.QRCode;
                Label3Text = LoyaltyCardResources.Barcode;
                // Whether the switch is shown comes from the client configuration.
                IsSwitchVisible = TheClient.ShowBarCodeSwitch;
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        private void RenderSwitchText(bool showQrCode)
        {
            try
            {
                // True picks the barcode caption (Label3Text) and false picks the QR-code caption
                // (Label2Text).
                SwitchText = showQrCode ? Label3Text : Label2Text;
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }

        private void SwitchCommandExecuted()
        {
            try
            {
                IsSwitched = !IsSwitched;
            }
            catch (Exception ex)
            {
                HandleError(ex, false);
            }
        }
    }
}
