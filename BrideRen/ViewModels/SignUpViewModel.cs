/*
 * Backs the sign-up form. It holds each entered field as a change-notifying property, loads the
 * picker lists from the app's local database service after a server probe succeeds, checks email,
 * card and mobile values against the server, and submits the registration. Navigating to the page
 * runs OnNavigatedTo, which calls Initialize; Initialize loads the lists before
 * ConfigureRequiredfields sets the Is...Required flags that the selection setters check
 * afterwards. Each Selected... setter copies the chosen item's id and text into separate
 * properties and then clears itself, so RegisterCommandExecuted sends those id/text pairs rather
 * than the selections. The page is driven through MessagingCenter messages that name a picker or
 * "GoBackPicker".
 */
using AppDomain;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Xamarin.Forms;

using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Acr.UserDialogs;
using System;
using BrideRen.Resources;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using BrideRen.Views;
using System.Linq;

namespace BrideRen.ViewModels
{
    /// <summary>
    /// Constructed with the navigation, base and page-dialog services, which are passed straight to
    /// BaseViewModel; the commands and services used below come through that base.
    /// </summary>
    public class SignUpViewModel : BaseViewModel
    {
        bool _isEmailValid;
        public bool IsEmailValid
        {
            get => _isEmailValid;
            set => SetProperty(ref _isEmailValid, value, () =>
            {
                RaisePropertyChanged("IsEmailValid");
            });
        }
        /// <summary>
        /// Set to true only by TAndCCommandExecuted, and only when a terms link exists; nothing
        /// here resets it, and registration checks TAndCAgree, not this flag.
        /// </summary>
        bool _viewedTAndCs;
        public bool ViewedTAndCs
        {
            get => _viewedTAndCs;
            set
            {
                _viewedTAndCs = value;
                RaisePropertyChanged("ViewedTAndCs");
            }
        }
        /// <summary>
        /// Filled by BindPageItems with the wait label text on each initialization pass.
        /// </summary>
        string _Label4Text;
        public string Label4Text
        {
            get => _Label4Text;
            set
            {
                _Label4Text = value;
                RaisePropertyChanged("Label4Text");
            }
        }
        string _firstname;
        public string FirstName
        {
            get => _firstname;
            set
            {
                _firstname = value;
                RaisePropertyChanged("FirstName");
            }
        }
        string _surname;
        public string Surname
        {
            get => _surname;
            set
            {
                _surname = value;
                RaisePropertyChanged("Surname");
            }
        }

        string _email;
        public string Email
        {
            get => _email;
            // Any edit clears the server-side email error, so the error shows only until the user
            // changes the value; ValidateIdentity must run again to flag the new text.
            set
            {
                _email = value;
                InvalidEmail = false;
                InvalidEmailText = "";
                RaisePropertyChanged("Email");
            }
        }
        string _password;
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }
        string _confirmpassword;
        public string ConfirmPassword
        {
            get => _confirmpassword;
            set
            {
                _confirmpassword = value;
                RaisePropertyChanged("ConfirmPassword");
            }
        }

        string _cardnumber;
        public string CardNumber
        {
            get => _cardnumber;
            // Editing the card number clears the card error set by ValidateIdentity, in the same
            // way as Email.
            set
            {
                _cardnumber = value;
                InvalidCardNo = false;
                InvalidCardNoText = "";
                RaisePropertyChanged("CardNumber");
            }
        }

        string _mobilenumber;
        public string MobileNumber
        {
            get => _mobilenumber;
            // Besides clearing the mobile validation error, an edit also clears
            // MobileCountryRequired, so the country prompt stays hidden until the next
            // mobile-country selection recomputes it.
            set
            {
                _mobilenumber = value;
                InvalidMobile = false;
                InvalidMobileText = "";
                MobileCountryRequired = false;
                RaisePropertyChanged("MobileNumber");
            }
        }

        string _addr1;
        public string Addr1
        {
            get => _addr1;
            set
            {
                _addr1 = value;
                RaisePropertyChanged("Addr1");
            }
        }

        string _addr2;
        public string Addr2
        {
            get => _addr2;
            set
            {
                _addr2 = value;
                RaisePropertyChanged("Addr2");
            }
        }

        string _addr3;
        public string Addr3
        {
            get => _addr3;
            set
            {
                _addr3 = value;
                RaisePropertyChanged("Addr3");
            }
        }
        string _addr4;
        public string Addr4
        {
            get => _addr4;
            set
            {
                _addr4 = value;
                RaisePropertyChanged("Addr4");
            }
        }

        /// <summary>
        /// Display form of the birth date, built with Constants.Dateformat or "dd/MM/yyyy"; an
        /// empty value is what SelectedDateOfBirth treats as a missing date.
        /// </summary>
        string _dateOfBirth;
        public string DateOfBirth
        {
            get => _dateOfBirth;
            set
            {
                _dateOfBirth = value;
                RaisePropertyChanged("DateOfBirth");
            }
        }
        /// <summary>
        /// Machine form of the birth date ("yyyy-MM-dd"), and the one passed to MemberRegister;
        /// CleanDateOfBirthPicker empties it together with DateOfBirth.
        /// </summary>
        string _dob;
        public string DOB
        {
            get => _dob;
            set
            {
                _dob = value;
                RaisePropertyChanged("DOB");
            }
        }
        /// <summary>
        /// Set once in the constructor to Constants.MaxDateOfBirth, the same value that seeds
        /// SelectedDateOfBirth.
        /// </summary>
        DateTime _maxDate;
        public DateTime MaxDateOfBirth
        {
            get => _maxDate;
            set
            {
                _maxDate = value;
                RaisePropertyChanged("MaxDateOfBirth");
            }
        }
        DateTime _selectedDate;
        public DateTime SelectedDateOfBirth
        {
            get => _selectedDate;
            // Each assignment reformats both text forms first, so when the date is required,
            // DOBRequired becomes false unless formatting threw and DateOfBirth stayed empty. For
            // example, 15 March 1990 gives DateOfBirth "15/03/1990" (default format) and DOB
            // "1990-03-15", so DOBRequired is set to false.
            set
            {
                _selectedDate = value;
                OnDateOfBirthChosen(_selectedDate);
                if (IsDOBRequired)
                {
                    if (string.IsNullOrEmpty(DateOfBirth))
                    {

                        DOBRequired = true;
                    }
                    else
                    {
                        DOBRequired = false;
                    }
                }
                RaisePropertyChanged("SelectedDateOfBirth");
            }
        }

        /// <summary>
        /// Zero, the int default, means no gender chosen; SelectedGender treats 0 as missing when
        /// gender is required.
        /// </summary>
        int _genderId;
        public int GenderId
        {
            get => _genderId;
            set
            {
                _genderId = value;
                RaisePropertyChanged("GenderId");
            }
        }

        string _gender;
        public string Gendertext
        {
            get => _gender;
            set
            {
                _gender = value;
                RaisePropertyChanged("Gendertext");
            }
        }

        Gender _selectedgender;
        public Gender SelectedGender
        {
            get => _selectedgender;
            // A null assignment returns at once and leaves GenderId and Gendertext unchanged. A
            // real item copies its id and text and recomputes GenderRequired only when
            // IsGenderRequired is set.
            set
            {
                _selectedgender = value;
                if (_selectedgender == null) return;
                GenderId = _selectedgender.GenderId;
                Gendertext = _selectedgender.GenderText;
                if (IsGenderRequired)
                {
                    if (GenderId == 0)
                    {
                        GenderRequired = true;
                    }
                    else
                    {
                        GenderRequired = false;
                    }
                }

                // Clearing the backing field makes the getter return null after every assignment,
                // so only GenderId and Gendertext record the choice.
                _selectedgender = null;
            }
        }
        ObservableCollection<Gender> _genders;
        public ObservableCollection<Gender> Genders
        {
            get => _genders;
            set => SetProperty(ref _genders, value, "Genders");
        }

        int _titleId;
        public int TitleId
        {
            get => _titleId;
            set
            {
                _titleId = value;
                RaisePropertyChanged("TitleId");
            }
        }

        string _title;
        public string Titletext
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged("Titletext");
            }
        }

        Title _selectedtitle;
        public Title SelectedTitle
        {
            get => _selectedtitle;
            // Works like SelectedGender: it copies the id and text, recomputes TitleRequired only
            // when titles are required, then clears itself so that TitleId and Titletext hold the
            // result.
            set
            {
                _selectedtitle = value;
                if (_selectedtitle == null) return;
                TitleId = _selectedtitle.TitleId;
                Titletext = _selectedtitle.TitleText;
                if (IsTitleRequired)
                {
                    // An item whose TitleId is 0 counts as no title, which raises the required
                    // prompt.
                    TitleRequired = TitleId == 0;
                }

                _selectedtitle = null;
            }
        }
        ObservableCollection<Title> _titles;
        public ObservableCollection<Title> Titles
        {
            get => _titles;
            set => SetProperty(ref _titles, value, "Titles");
        }

        ObservableCollection<Country> _mobilecountries;
        public ObservableCollection<Country> MobileCountries
        {
            get => _mobilecountries;
            set => SetProperty(ref _mobilecountries, value, "MobileCountries");
        }

        int _mobilecountryId;
        public int MobileCountryId
        {
            get => _mobilecountryId;
            set
            {
                _mobilecountryId = value;
                RaisePropertyChanged("MobileCountryId");
            }
        }

        string _countryCode;
        public string CountryCode
        {
            get => _countryCode;
            set
            {
                _countryCode = value;
                RaisePropertyChanged("CountryCode");
            }
        }

        Country _selectedMobileCountry;
        public Country SelectedMobileCountry
        {
            get => _selectedMobileCountry;
            // Copies the country id and the dialling CountryCode into their own properties for the
            // mobile number.
            set
            {
                _selectedMobileCountry = value;
                if (_selectedMobileCountry == null) return;
                MobileCountryId = _selectedMobileCountry.CountryId;
                CountryCode = _selectedMobileCountry.CountryCode;
                // The flag is cleared before the conditional so it ends false whenever mobile
                // country is not configured as required; otherwise it is true only for an id of 0.
                MobileCountryRequired = false;
                if (IsMobileCountryRequired)
                {
                    if (MobileCountryId == 0)
                    {
                        MobileCountryRequired = true;
                    }
                    else
                    {
                        MobileCountryRequired = false;
                    }
                }
                _selectedMobileCountry = null;
            }
        }

        int _countryId;
        public int CountryId
        {
            get => _countryId;
            set
            {
                _countryId = value;
                RaisePropertyChanged("CountryId");
            }
        }

        string _country;
        public string Country
        {
            get => _country;
            set
            {
                _country = value;
                RaisePropertyChanged("Country");
            }
        }

        Country _selectedCountry;
        public Country SelectedCountry
        {
            get => _selectedCountry;
            // Unlike the other selections, this one checks no required flag. It clears itself
            // before reloading counties, so the county list always follows the new CountryId.
            set
            {
                _selectedCountry = value;
                if (_selectedCountry == null) return;
                CountryId = _selectedCountry.CountryId;
                Country = _selectedCountry.CountryText;

                _selectedCountry = null;
                // Resets the chosen county and narrows FilteredCounties to the new country, so a
                // county from the previous country cannot stay selected.
                LoadCountiesFiltered(CountryId);
            }
        }
        ObservableCollection<Country> _countries;
        public ObservableCollection<Country> Countries
        {
            get => _countries;
            set => SetProperty(ref _countries, value, "Countries");
        }

        int _countyId;
        public int CountyId
        {
            get => _countyId;
            set
            {
                _countyId = value;
                RaisePropertyChanged("CountyId");
            }
        }

        string _county;
        public string County
        {
            get => _county;
            set
            {
                _county = value;
                RaisePropertyChanged("County");
            }
        }

        County _selectedCounty;
        public County SelectedCounty
        {
            get => _selectedCounty;
            // A null assignment, as made by LoadCountiesFiltered, returns early and only clears
            // the field; the caller resets CountyId and County itself.
            set
            {
                _selectedCounty = value;
                if (_selectedCounty == null) return;
                CountyId = _selectedCounty.CountyId;
                County = _selectedCounty.CountyText;
                if (IsCountyRequired)
                {
                    if (CountyId == 0)
                    {
                        CountyRequired = true;
                    }
                    else
                    {
                        CountyRequired = false;
                    }
                }

                _selectedCounty = null;
            }
        }
        ObservableCollection<County> _counties;
        public ObservableCollection<County> Counties
        {
            get => _counties;
            set => SetProperty(ref _counties, value, "Counties");
        }

        /// <summary>
        /// The list the county picker shows. It is rebuilt as a new collection by LoadCounties and
        /// LoadCountiesFiltered, while Counties keeps the full set used for filtering.
        /// </summary>
        ObservableCollection<County> _filteredCounties;
        public ObservableCollection<County> FilteredCounties
        {
            get => _filteredCounties;
            set
            {
                _filteredCounties = value;
                RaisePropertyChanged("FilteredCounties");
            }
        }
        int _homestoreId;
        public int HomeStoreId
        {
            get => _homestoreId;
            set
            {
                _homestoreId = value;
                RaisePropertyChanged("HomeStoreId");
            }
        }
        string _homestore;
        public string HomeStore
        {
            get => _homestore;
            set
            {
                _homestore = value;
                RaisePropertyChanged("HomeStore");
            }
        }

        Store _selectedhomestore;
        public Store SelectedHomeStore
        {
            get => _selectedhomestore;
            // Same pattern as the other pickers: it copies StoreId and StoreName, recomputes
            // HomestoreRequired only when home store is required, then clears the selection.
            set
            {
                _selectedhomestore = value;
                if (_selectedhomestore == null) return;
                HomeStoreId = _selectedhomestore.StoreId;
                HomeStore = _selectedhomestore.StoreName;
                if (IsHomeStoreRequired)
                {
                    if (HomeStoreId == 0)
                    {
                        HomestoreRequired = true;
                    }
                    else
                    {
                        HomestoreRequired = false;
                    }
                }
                _selectedhomestore = null;
            }
        }
        ObservableCollection<Store> _stores;
        public ObservableCollection<Store> Stores
        {
            get => _stores;
            set => SetProperty(ref _stores, value, "Stores");
        }

        /// <summary>
        /// Created empty in the constructor; it is replaced only by LoadStores and
        /// LoadStoresFiltered.
        /// </summary>
        ObservableCollection<Store> _filteredStores;
        public ObservableCollection<Store> FilteredStores
        {
            get => _filteredStores;
            set
            {
                _filteredStores = value;
                RaisePropertyChanged("FilteredStores");
            }
        }

        /// <summary>
        /// The three contact preferences are switched on by Initialize after the lists load, and
        /// they are passed to MemberRegister as they stand when the user registers.
        /// </summary>
        bool _contactByEmail;
        public bool ContactByEmail
        {
            get => _contactByEmail;
            set
            {
                _contactByEmail = value;

                RaisePropertyChanged("ContactByEmail");
            }
        }

        bool _contactBySMS;
        public bool ContactBySMS
        {
            get => _contactBySMS;
            set
            {
                _contactBySMS = value;

                RaisePropertyChanged("ContactBySMS");
            }
        }
        bool _contactByInApp;
        public bool ContactByInApp
        {
            get => _contactByInApp;
            set
            {
                _contactByInApp = value;

                RaisePropertyChanged("ContactByInApp");
            }
        }
        bool _isEmployee;
        public bool IsEmployee
        {
            get => _isEmployee;
            set
            {
                _isEmployee = value;

                RaisePropertyChanged("IsEmployee");
            }
        }
        /// <summary>
        /// RegisterCommandExecuted refuses to submit until this is true.
        /// </summary>
        bool _tAndCAgree;
        public bool TAndCAgree
        {
            get => _tAndCAgree;
            set
            {
                _tAndCAgree = value;

                RaisePropertyChanged("TAndCAgree");
            }
        }

        /// <summary>
        /// Each ...Required property is the prompt state the form shows. It is paired with an
        /// Is...Required auto-property that only records whether configuration demands the field.
        /// </summary>
        bool _countyRequired;
        public bool CountyRequired
        {
            get { return _countyRequired; }
            set { _countyRequired = value; RaisePropertyChanged("CountyRequired"); }
        }
        /// <summary>
        /// These Is...Required flags raise no change notification; ConfigureRequiredfields sets
        /// them to true and nothing here sets them back to false.
        /// </summary>
        public bool IsCountyRequired { get; set; }

        /// <summary>
        /// Starts visible so the county picker shows before any country filter has run;
        /// LoadCountiesFiltered hides it when a country has no counties.
        /// </summary>
        bool _showCounties=true;
        public bool ShowCounties
        {
            get => _showCounties;
            set
            {
                _showCounties = value;
                RaisePropertyChanged("ShowCounties");
            }
        }

        bool _countryRequired;
        public bool CountryRequired
        {
            get { return _countryRequired; }
            set { _countryRequired = value; RaisePropertyChanged("CountryRequired"); }
        }
        public bool IsCountryRequired { get; set; }
        
        bool _mobilecountryRequired;
        /// <summary>
        /// Cleared by both MobileNumber and SelectedMobileCountry; it is set to true only by
        /// SelectedMobileCountry when the chosen id is 0 and the field is required.
        /// </summary>
        public bool MobileCountryRequired
        {
            get { return _mobilecountryRequired; }
            set { _mobilecountryRequired = value; RaisePropertyChanged("MobileCountryRequired"); }
        }
        public bool IsMobileCountryRequired { get; set; }

        bool _titleRequired;
        public bool TitleRequired
        {
            get { return _titleRequired; }
            set { _titleRequired = value; RaisePropertyChanged("TitleRequired"); }
        }
        public bool IsTitleRequired { get; set; }

        bool _genderRequired;
        public bool GenderRequired
        {
            get { return _genderRequired; }
            set { _genderRequired = value; RaisePropertyChanged("GenderRequired"); }
        }
        public bool IsGenderRequired { get; set; }

        bool _homestoreRequired;
        public bool HomestoreRequired
        {
            get { return _homestoreRequired; }
            set { _homestoreRequired = value; RaisePropertyChanged("HomestoreRequired"); }
        }
        public bool IsHomeStoreRequired { get; set; }

        bool _dobRequired;
        public bool DOBRequired
        {
            get { return _dobRequired; }
            set { _dobRequired = value; RaisePropertyChanged("DOBRequired"); }
        }
        public bool IsDOBRequired { get; set; }

        bool _invalidEmail;
        /// <summary>
        /// The Invalid... flags and texts are set together by ValidateIdentity on a failed check,
        /// and cleared by the matching input setter.
        /// </summary>
        public bool InvalidEmail
        {
            get => _invalidEmail;
            set
            {
                _invalidEmail = value;
                RaisePropertyChanged("InvalidEmail");
            }
        }
        string _invalidEmailText;
        public string InvalidEmailText
        {
            get => _invalidEmailText;
            set
            {
                _invalidEmailText = value;
                RaisePropertyChanged("InvalidEmailText");
            }
        }
        bool _invalidMobile;
        public bool InvalidMobile
        {
            get => _invalidMobile;
            set
            {
                _invalidMobile = value;
                RaisePropertyChanged("InvalidMobile");
            }
        }
        string _invalidMobileText;
        public string InvalidMobileText
        {
            get => _invalidMobileText;
            set
            {
                _invalidMobileText = value;
                RaisePropertyChanged("InvalidMobileText");
            }
        }
        bool _invalidCardNo;
        public bool InvalidCardNo
        {
            get => _invalidCardNo;
            set
            {
                _invalidCardNo = value;
                RaisePropertyChanged("InvalidCardNo");
            }
        }
        string _invalidCardNoText;
        public string InvalidCardNoText
        {
            get => _invalidCardNoText;
            set
            {
                _invalidCardNoText = value;
                RaisePropertyChanged("InvalidCardNoText");
            }
        }

        public DelegateCommand BackCommand { get; }
        public DelegateCommand RegisterCommand { get; }
        public DelegateCommand TAndCCommand { get; }
        /// <summary>
        /// Takes the picker name from the view and forwards it as the MessagingCenter message key.
        /// </summary>
        public DelegateCommand<string> ShowPickerCommand { get; }
        public DelegateCommand CleanDateOfBirthPicker { get; }

        #region Constructor and Initialization
        public SignUpViewModel(
            INavigationService navigationService,
            IBaseService baseService,
            IPageDialogService pageDialogService) : base(navigationService, baseService,pageDialogService)
        {
            // Failures while building the commands or loading the page are routed to HandleError,
            // so construction itself does not throw.
            try
            {
                BackCommand = new DelegateCommand(BackCommandExecuted);
                RegisterCommand = new DelegateCommand(RegisterCommandExecuted);
                TAndCCommand = new DelegateCommand(TAndCCommandExecuted);
                ShowPickerCommand = new DelegateCommand<string>(ShowPicker);
                CleanDateOfBirthPicker = new DelegateCommand(CleanDateOfBirthPickerCommandExecuted);
                // Every bound collection is created up front so that bindings and LINQ filters see
                // empty lists, not null, before Initialize has loaded real data.
                Genders = new ObservableCollection<Gender>();
                Countries = new ObservableCollection<Country>();
                Counties = new ObservableCollection<County>();
                MobileCountries = new ObservableCollection<Country>();
                FilteredCounties = new ObservableCollection<County>();
                FilteredStores = new ObservableCollection<Store>();
                Titles = new ObservableCollection<Title>();

                LoadPage(PageEnum.SignUpPage);

                // The chained assignment sets SelectedDateOfBirth first, which fills DateOfBirth
                // and DOB with the maximum date; MaxDateOfBirth then receives the same value.
                MaxDateOfBirth = SelectedDateOfBirth = Constants.MaxDateOfBirth;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            
            IsBusy = true;
            try
            {
                // Returning to this page by back navigation skips Initialize, which keeps the
                // entered values and loaded lists.
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    IsBusy = false;
                    return;
                }
                await Initialize();

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            IsBusy = false;
        }
        /// <summary>
        /// Probes the server, then loads the sign-up tables and fills each list from the local
        /// database service. It stops after the probe when the server is unreachable, so the lists
        /// stay empty and only the no-server text is bound.
        /// </summary>
        async System.Threading.Tasks.Task Initialize()
        {
            
            try
            {
                IsBusy = true;
                // Disposing the loading dialog at the end of the using block closes it on every
                // exit path, including the early return.
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    // An identity check on a fixed probe email serves only to detect whether the
                    // server answers; a null response is taken as no server, and the result is not
                    // otherwise used.
                    PartnerResponse probeResponse = await BaseService.ValidateMemberIdentityAsync("signup.probe@example.com", (int)ValidIdentityEnum.IsEmailValid);
                    if (probeResponse == null)
                    {
                        IsEmpty = true;
                        NoServer = true;
                        Util.ShowToast(AppDomain.Resources.OfflineResources.NoServerMessage);
                    }
                    // Runs before the NoServer check so that EmptyText shows the no-server message
                    // when the probe failed.
                    BindPageItems();

                    // NoServer may also already be true from an earlier pass, since this method
                    // never sets it back to false.
                    if (NoServer)
                    {
                        return;
                    }

                    await App.Current.LoadSignUpTablesAsync();

                    // Rebinds after the sign-up tables load so the labels reflect the refreshed
                    // state.
                    BindPageItems();

                    // Falls back to country id 169 when the client has no country configured (id
                    // 0).
                    var defaultCountryId = TheClient.CountryId == 0 ? 169 : TheClient.CountryId;

                    LoadTitles();
                    LoadGenders();
                    // Selecting the default country inside LoadCountries filters counties, but on
                    // the first run Counties is still empty, which hides the county picker.
                    LoadCountries(defaultCountryId);
                    LoadCounties();
                    // Filtering again after LoadCounties fills Counties gives the correct county
                    // list and ShowCounties for the default country.
                    LoadCountiesFiltered(defaultCountryId);

                    LoadMobileCountries();

                    // Runs after the lists load, so the selections made while loading do not raise
                    // any required prompts.
                    ConfigureRequiredfields();

                    ContactByEmail = true;
                    ContactBySMS = true;
                    ContactByInApp = true;
                }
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

        void EnableMockData()
        {
            
        }

        /// <summary>
        /// Sets the wait label and shows the no-server text only while NoServer is true; otherwise
        /// it clears EmptyText.
        /// </summary>
        void BindPageItems()
        {
            try
            {
                Label4Text = SignUpResources.LabelWait;
                EmptyText = NoServer ? SignUpResources.NoServerText : "";
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        void ConfigureRequiredfields()
        {
            try
            {
                // The required-item list is stored in the shared Constants, so other code reading
                // it sees this latest load.
                Constants.RegistrationRequiredItems = App.DbService.GetRegistrationRequiredItems();
                // Each matching item id switches one Is...Required flag on. Unknown ids are
                // ignored, and a duplicate item just sets the same flag again.
                foreach (RegistrationItem item in Constants.RegistrationRequiredItems)
                {
                    if (item.ItemID == (int)RegistrationEnum.County)
                    {
                        this.IsCountyRequired = true;
                    }
                    if (item.ItemID == (int)RegistrationEnum.Country)
                    {
                        this.IsCountryRequired = true;
                    }
                    if (item.ItemID == (int)RegistrationEnum.Title)
                    {
                        this.IsTitleRequired = true;
                    }
                    if (item.ItemID == (int)RegistrationEnum.Gender)
                    {
                        this.IsGenderRequired = true;
                    }
                    if (item.ItemID == (int)RegistrationEnum.HomeStore)
                    {
                        this.IsHomeStoreRequired = true;
                    }
                    if (item.ItemID == (int)RegistrationEnum.DOB)
                    {
                        this.IsDOBRequired = true;
                    }
                    if (item.ItemID == (int)RegistrationEnum.MobileCountry)
                    {
                        this.IsMobileCountryRequired = true;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
        }

        #endregion

        #region Command Executions
        void ShowPicker(string pickerName)
        {
            try
            {
                //Send a message to the page to present the requested picker
                MessagingCenter.Send(this, pickerName);
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
        }
        /// <summary>
        /// Clears only the two text forms of the date; SelectedDateOfBirth keeps its last value,
        /// and DOBRequired is not recomputed here.
        /// </summary>
        void CleanDateOfBirthPickerCommandExecuted()
        {
            try
            {
                DateOfBirth = "";
                DOB = "";
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
        }
        async void BackCommandExecuted()
        {
            try
            {
                // With no server nothing has been entered, so the page closes without asking;
                // otherwise it closes only after the user confirms leaving.
                if (NoServer)
                {
                    await NavigationService.GoBackAsync();
                    return;
                }
                if (await PageDialogService.DisplayAlertAsync(SignUpResources.ReturnButtonTitle, SignUpResources.ReturnButtonMessage, CommonResources.ConfirmYes, CommonResources.ConfirmNo))
                {
                    await NavigationService.GoBackAsync();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
        }

        async void TAndCCommandExecuted()
        {
            try
            {
                // An empty link makes the command do nothing, and then ViewedTAndCs stays false.
                if (string.IsNullOrEmpty(TheClient.TAndCLink))
                {
                    return;
                }
                ViewedTAndCs = true;
                await Util.OpenBrowser(TheClient.TAndCLink);
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
        }
        #endregion

        #region Data Load
        /// <summary>
        /// Checks an email, card number or mobile number against the server. identityTypeId, a
        /// ValidIdentityEnum value, picks which field's Invalid flag and text receive a failure
        /// message. Success changes nothing, because the field's setter already cleared any earlier
        /// error.
        /// </summary>
        public async System.Threading.Tasks.Task ValidateIdentity(string identityText, int identityTypeId)
        {
            try
            {
                // Without a connection, and below when the server returns null, the page is sent
                // "GoBackPicker" so it can back out of the current input step.
                if (!Util.HasInternetConnection(true, "ValidateIdentity"))
                {
                    MessagingCenter.Send(this, "GoBackPicker");
                    return;
                }
                    IsBusy = true;

                using (UserDialogs.Instance.Loading(SignUpResources.LabelWait))
                {
                    PartnerResponse validateResponse = await BaseService.ValidateMemberIdentityAsync(identityText, identityTypeId);
                    if (validateResponse == null)
                    {
                        MessagingCenter.Send(this, "GoBackPicker");
                        Util.ShowToast(AppDomain.Resources.OfflineResources.NoServerMessage);
                        return;
                    }
                    if (!validateResponse.Success)
                    {
                        var errorMessage = validateResponse.ErrorMessage;
                        // Error codes listed in Constants.InvalidErrorCodes show the general error
                        // text instead of the server's message.
                        if (Constants.InvalidErrorCodes.Contains(validateResponse.ErrorCode))
                        {
                            errorMessage = CommonResources.GeneralErrorMessage;
                        }
                        // An unknown identity type falls to the default branch and flags nothing.
                        switch (identityTypeId)
                        {
                            case (int)ValidIdentityEnum.IsEmailValid:
                                InvalidEmail = true;
                                InvalidEmailText = errorMessage;
                                break;
                            case (int)ValidIdentityEnum.IsPartnerCardValid:
                                InvalidCardNo = true;
                                InvalidCardNoText = errorMessage;
                                break;
                            case (int)ValidIdentityEnum.IsMobileValid:
                                InvalidMobile = true;
                                InvalidMobileText = errorMessage;
                                break;
                            default:
                                break;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Requires TAndCAgree, then posts the form data to the server. On success it logs in with
        /// the same email and password. A working login ends with App.Current.Login(); a failed
        /// login, or an account without email or password, navigates to "Intro".
        /// </summary>
        public async void RegisterCommandExecuted()
        {
            try
            {
                    IsBusy = true;
                if (!this.TAndCAgree)
                {
                    IsBusy = false;
                    await PageDialogService.DisplayAlertAsync(SignUpResources.SignUpTCTitle, SignUpResources.SignUpTCMessage, CommonResources.ConfirmOk);
                    return;
                }
                IsBusy = true;
                using (UserDialogs.Instance.Loading(SignUpResources.LabelProcessing))
                {
                    // MemberRegister takes its values by position, so this argument order must
                    // match its constructor. It sends DOB in "yyyy-MM-dd" form and the ids copied
                    // by the picker setters (0 where nothing was chosen).
                    var registerMember = new MemberRegister(this.FirstName, this.Surname, this.Email,this.TAndCAgree,this.ContactByEmail, this.Password, this.CardNumber, this.GenderId, this.TitleId, this.DOB,
                                        this.Addr1, this.Addr2, this.Addr3, this.Addr4, this.CountyId, this.CountryId, this.MobileNumber, this.MobileCountryId, this.ContactBySMS, this.IsEmployee, this.ContactByInApp);

                    PartnerMemberResponse response = await BaseService.RegisterMemberAsync(registerMember);

                    if (response == null)
                    {
                        // The no-server toast appears only when the connectivity check passes; the
                        // true argument is passed through to that check.
                        if (Util.HasInternetConnection(true, "RegisterCommandExecuted"))
                        {
                            Util.ShowToast(AppDomain.Resources.OfflineResources.NoServerMessage);
                            return;
                        }
                    }
                    else if (response.Success)
                    {
                        // An automatic login needs both credentials; without either, the code
                        // skips straight to the "Intro" navigation below.
                        if (!string.IsNullOrEmpty(registerMember.Email) && !string.IsNullOrEmpty(registerMember.Password))
                        {
                            MemberLogin login = new MemberLogin()
                            {
                                Username = registerMember.Email,
                                Password = registerMember.Password,
                            };

                            // A null login response is treated as no server: a toast is shown and
                            // the user stays on this page.
                            Member validateResponse = await BaseService.ValidateMemberAsync(login, 0);
                            if (validateResponse == null)
                            {
                                Util.ShowToast(AppDomain.Resources.OfflineResources.NoServerMessage);
                                return;
                            }
                            // IsBusy is cleared before each alert so the busy state does not sit
                            // under the dialog.
                            if (validateResponse.IsMemberUIdCreated)
                            {
                                IsBusy = false;
                                await PageDialogService.DisplayAlertAsync(SignUpResources.SignUpTitle, SignUpResources.SignUpMessage, CommonResources.ConfirmOk);
                                App.Current.Login();
                                return;
                            }
                            else
                            {
                                IsBusy = false;
                                await PageDialogService.DisplayAlertAsync(LoginResources.LoginErrorTitle, LoginResources.LoginErrorMessage, CommonResources.ConfirmOk);
                                await NavigationService.NavigateAsync("Intro");
                                return;
                            }
                        }

                        await NavigationService.NavigateAsync("Intro");
                    }
                    else
                    {
                        IsBusy = false;
                        // Shows the server's message, or the general error text when the server
                        // gave none.
                        await PageDialogService.DisplayAlertAsync(SignUpResources.SignUpTitle, string.IsNullOrEmpty(response.ErrorMessage) ? CommonResources.GeneralErrorMessage : response.ErrorMessage, CommonResources.ConfirmOk);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
            finally
            {
                // A failed registration shows the form again, so the user can retry.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Renders the date twice: once for display and once in ISO order for the server. The '/'
        /// in a custom .NET format becomes the current culture's date separator, so "dd/MM/yyyy"
        /// can show dashes or dots on some devices.
        /// </summary>
        void OnDateOfBirthChosen(DateTime dateofbirth)
        {
            try
            {
                DateOfBirth = dateofbirth.ToString(string.IsNullOrEmpty(Constants.Dateformat) ? "dd/MM/yyyy" : Constants.Dateformat);
                DOB = dateofbirth.ToString("yyyy-MM-dd");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        void LoadGenders()
        {
            try
            {
                // Starts from the Genders model's item collection and appends three fixed entries
                // with ids 1 to 3; id 0 is left to mean no choice.
                Genders = new Genders().Items;
                Genders.Add(new Gender { GenderId = 1, GenderText = SignUpResources.GenderMale });
                Genders.Add(new Gender { GenderId = 2, GenderText = SignUpResources.GenderFemale });
                Genders.Add(new Gender { GenderId = 3, GenderText = SignUpResources.GenderUnknown });

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        void LoadTitles()
        {
            try
            {
                // A null result returns early and keeps the existing collection, which is empty
                // unless an earlier load filled it.
                var result = App.DbService.GetTitles();
                if (result == null) return;
                Titles = new ObservableCollection<Title>(result);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        void LoadCountries(int defaultCountryId)
        {
            try
            {
                // The default country id goes to the query as a string.
                var result = App.DbService.GetCountries(defaultCountryId.ToString());
                if (result == null) return;
                Countries = new ObservableCollection<Country>(result);

                if (Countries.Count > 0)
                {
                    // Selecting the matching country runs the SelectedCountry setter, which sets
                    // CountryId and Country and re-filters counties; when no country matches,
                    // nothing is selected.
                    var selectedCountry = Countries.FirstOrDefault(c => c.CountryId == defaultCountryId);
                    if (selectedCountry != null)
                    {
                        SelectedCountry = selectedCountry;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        void LoadMobileCountries()
        {
            try
            {
                var result = App.DbService.GetMobileCountries();
                if (result == null) return;
                MobileCountries = new ObservableCollection<Country>(result);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        void LoadCounties()
        {
            try
            {
                // The same query result seeds two separate collections: Counties stays complete
                // for later filtering, and FilteredCounties starts with every county until a
                // country filter runs.
                var result = App.DbService.GetCounties();
                if (result == null) return;
                Counties = new ObservableCollection<County>(result);
                FilteredCounties = new ObservableCollection<County>(result);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        async void LoadStores()
        {
            try
            {
                // Stores are fetched from the server, not the local database. An empty or null
                // result leaves Stores and FilteredStores as they were; async void means a failure
                // is handled only by the catch here.
                var result = await BaseService.GetStoresAsync();
                if (result != null && result.Count>0)
                {
                    Stores = new ObservableCollection<Store>(result);
                    FilteredStores = new ObservableCollection<Store>(result);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        
        /// <summary>
        /// A county id of 0 shows every store. For example, with stores in counties 4, 4 and 9,
        /// county 4 yields two stores and county 7 yields none.
        /// </summary>
        void LoadStoresFiltered(int countyId)
        {
            try
            {
                IList<Store> filteredStores = new List<Store>();
                if (countyId == 0)
                {
                    filteredStores = this.Stores;
                }
                else
                {
                    filteredStores = Stores.Where(s => s.CountyId == countyId).ToList();
                }
                FilteredStores = new ObservableCollection<Store>(filteredStores);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Resets any chosen county, then narrows Counties to the given country. For example, with
        /// three counties in country 5 and two in country 7, id 7 yields two counties and shows the
        /// picker, while id 9 yields none and hides it.
        /// </summary>
        void LoadCountiesFiltered(int countryId)
        {
            try
            {
                SelectedCounty = null;
                CountyId = 0;
                County = string.Empty;
                IList<County> filteredCounties = new List<County>();
                if (countryId == 0)
                {
                    // Id 0 keeps every county and leaves ShowCounties as it was; the copy into a
                    // new collection below keeps FilteredCounties separate from Counties.
                    filteredCounties = this.Counties;
                }
                else
                {
                    filteredCounties = Counties.Where(s => s.CountryId == countryId).ToList();
                    if (filteredCounties.Count == 0)
                    {
                        ShowCounties = false;
                    }
                    else
                    {
                        ShowCounties = true;
                    }
                }
                FilteredCounties = new ObservableCollection<County>(filteredCounties);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        #endregion
    }
}
