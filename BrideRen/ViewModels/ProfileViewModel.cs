/*
 * Backs a member profile page: on forward navigation it fetches the member's record, fills the
 * picker lists from the local database, flags which fields are mandatory, and then copies the
 * record into bindable properties. The order inside Initialize matters. The lists must exist
 * before SetMemberInfo looks items up in them, and the full county list must exist before the
 * county filter runs. Picker choices arrive through the Selected* setters, which copy the item's
 * id and text into separate properties, run the field's required check and then null their backing
 * field. The update command packs those id, text and flag properties into a MemberUpdate for the
 * server. Mobile errors and picker requests reach the view through MessagingCenter messages keyed
 * by string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Acr.UserDialogs;
using Xamarin.Forms;

using AppDomain.Models;
using AppDomain.Interfaces;
using AppDomain.Helpers;

namespace BrideRen.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        /// <summary>
        /// Caption texts filled from resources in BindPageItems and not changed anywhere else in
        /// this class.
        /// </summary>
        public string Label1Text
        {
            get => _Label1Text;
            set { _Label1Text = value; RaisePropertyChanged("Label1Text"); }
        }
        public string Label2Text
        {
            get => _Label2Text;
            set { _Label2Text = value; RaisePropertyChanged("Label2Text"); }
        }
        public string Label3Text
        {
            get => _Label3Text;
            set { _Label3Text = value; RaisePropertyChanged("Label3Text"); }
        }
        public string Label4Text
        {
            get => _Label4Text;
            set { _Label4Text = value; RaisePropertyChanged("Label4Text"); }
        }
        public string FirstName
        {
            get => _firstname;
            set { _firstname = value; RaisePropertyChanged("FirstName"); }
        }
        public string Surname
        {
            get => _surname;
            set { _surname = value; RaisePropertyChanged("Surname"); }
        }
        /// <summary>
        /// Any edit to the number clears the mobile validation error and the
        /// mobile-country-required flag, so stale errors vanish as soon as the user types.
        /// </summary>
        public string MobileNumber
        {
            get => _mobilenumber;
            set
            {
                _mobilenumber = value;
                InvalidMobile = false;
                InvalidMobileText = "";
                MobileCountryRequired = false;
                RaisePropertyChanged("MobileNumber");
            }
        }

        public string Addr1
        {
            get => _addr1;
            set { _addr1 = value; RaisePropertyChanged("Addr1"); }
        }
        public string Addr2
        {
            get => _addr2;
            set { _addr2 = value; RaisePropertyChanged("Addr2"); }
        }

        public string Addr3
        {
            get => _addr3;
            set { _addr3 = value; RaisePropertyChanged("Addr3"); }
        }
        public string Addr4
        {
            get => _addr4;
            set { _addr4 = value; RaisePropertyChanged("Addr4"); }
        }

        /// <summary>
        /// Display form of the date of birth, written by OnDateOfBirthChosen in
        /// Constants.Dateformat (or dd/MM/yyyy). It is emptied by the clean command, and its
        /// emptiness is what the required check tests.
        /// </summary>
        public string DateOfBirth
        {
            get => _dateOfBirth;
            set { _dateOfBirth = value; RaisePropertyChanged("DateOfBirth"); }
        }
        /// <summary>
        /// Machine form of the date of birth (yyyy-MM-dd) that UpdateCommandExecuted sends. An
        /// empty string here means no date is sent.
        /// </summary>
        public string DOB
        {
            get => _dob;
            set { _dob = value; RaisePropertyChanged("DOB"); }
        }

        /// <summary>
        /// Upper bound for the date picker, set once in the constructor from
        /// Constants.MaxDateOfBirth.
        /// </summary>
        public DateTime MaxDateOfBirth
        {
            get => _maxDate;
            set { _maxDate = value; RaisePropertyChanged("MaxDateOfBirth"); }
        }

        /// <summary>
        /// Every assignment reformats DateOfBirth and DOB before the required check, so the check
        /// sees the freshly written strings rather than the previous ones.
        /// </summary>
        public DateTime SelectedDateOfBirth
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;

                OnDateOfBirthChosen(_selectedDate);
                // DOBRequired is recomputed only when the field is configured as mandatory.
                // Otherwise it keeps whatever value it last had.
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
        public int GenderId
        {
            get => _genderId;
            set { _genderId = value; RaisePropertyChanged("GenderId"); }
        }

        public string Gendertext
        {
            get => _gender;
            set { _gender = value; RaisePropertyChanged("Gendertext"); }
        }     
        /// <summary>
        /// Picker pattern shared by title, gender, mobile country, country and county. A non-null
        /// item is copied into the id and text properties, the required flag is recomputed, and the
        /// backing field is reset to null, so the getter returns null after any set. A null
        /// assignment stores null and does nothing else.
        /// </summary>
        public Gender SelectedGender
        {
            get { return _selectedgender; }
            set
            {
                _selectedgender = value;
                if (_selectedgender == null) { return; }
                GenderId = _selectedgender.GenderId;
                Gendertext = _selectedgender.GenderText;
                if (IsGenderRequired)
                {
                    // An item with GenderId 0 counts as no choice when gender is mandatory. For
                    // example, an item with id 2 clears GenderRequired.
                    if (GenderId == 0) { GenderRequired = true; } else { GenderRequired = false; }
                }
                _selectedgender = null;
            }
        }
        /// <summary>
        /// Set through SetProperty, so a change notification fires only when a different collection
        /// reference is assigned.
        /// </summary>
        public ObservableCollection<Gender> Genders
        {
            get { return _genders; }
            set { SetProperty(ref _genders, value, "Genders"); }

        }
        public int TitleId
        {
            get => _titleId;
            set { _titleId = value; RaisePropertyChanged("TitleId"); }
        }

        public string Titletext
        {
            get => _title;
            set { _title = value; RaisePropertyChanged("Titletext"); }
        }

       
        /// <summary>
        /// Same copy-then-reset pattern as SelectedGender, driving TitleId and Titletext, which the
        /// update sends.
        /// </summary>
        public Title SelectedTitle
        {
            get { return _selectedtitle; }
            set
            {
                _selectedtitle = value;
                if (_selectedtitle == null) { return; }
                TitleId = _selectedtitle.TitleId;
                Titletext = _selectedtitle.TitleText;
                if (IsTitleRequired)
                {
                    if (TitleId == 0) { TitleRequired = true; } else { TitleRequired = false; }
                }
                _selectedtitle = null;
            }
        }
    
        public ObservableCollection<Title> Titles
        {
            get { return _titles; }
            set { SetProperty(ref _titles, value, "Titles"); }

        }     
        public ObservableCollection<Country> MobileCountries
        {
            get { return _mobilecountries; }
            set { SetProperty(ref _mobilecountries, value, "MobileCountries"); }

        }
        public int MobileCountryId
        {
            get => _mobilecountryId;
            set { _mobilecountryId = value; RaisePropertyChanged("MobileCountryId"); }
        }

        public string Countrycode
        {
            get { return _countryCode; }
            set { _countryCode = value; RaisePropertyChanged("Countrycode"); }
        }        
        public Country SelectedMobileCountry
        {
            get { return _selectedMobileCountry; }
            set
            {
                _selectedMobileCountry = value;
                if (_selectedMobileCountry == null) { return; }
                MobileCountryId = _selectedMobileCountry.CountryId;
                Countrycode = _selectedMobileCountry.CountryCode;

                // The flag is cleared first, so if mobile country is not mandatory any earlier
                // error goes away. The following check can set it again only when the field is
                // mandatory and the id is 0.
                MobileCountryRequired = false;

                if (IsMobileCountryRequired)
                {
                    if (MobileCountryId == 0) { MobileCountryRequired = true; } else { MobileCountryRequired = false; }
                }
                _selectedMobileCountry = null;
            }
        }
        public int CountryId
        {
            get => _countryId;
            set { _countryId = value; RaisePropertyChanged("CountryId"); }
        }

        public string Country
        {
            get { return _country; }
            set { _country = value; RaisePropertyChanged("Country"); }
        }        
        /// <summary>
        /// Unlike the other pickers this one has no required check. Instead, choosing a country
        /// refilters the county list, which also wipes the current county choice.
        /// </summary>
        public Country SelectedCountry
        {
            get { return _selectedCountry; }
            set
            {
                _selectedCountry = value;
                if (_selectedCountry == null) { return; }
                CountryId = _selectedCountry.CountryId;
                Country = _selectedCountry.CountryText;
                _selectedCountry = null;
                // Runs after the id and text are copied and the field is nulled.
                // LoadCountiesFiltered resets CountyId to 0 and County to empty, so any county
                // must be chosen after the country.
                LoadCountiesFiltered(CountryId);
            }
        }
        public ObservableCollection<Country> Countries
        {
            get { return _countries; }
            set { SetProperty(ref _countries, value, "Countries"); }

        }
        public int CountyId
        {
            get => _countyId;
            set { _countyId = value; RaisePropertyChanged("CountyId"); }
        }

        public string County
        {
            get { return _county; }
            set { _county = value; RaisePropertyChanged("County"); }
        }        
        public County SelectedCounty
        {
            get { return _selectedCounty; }
            set
            {
                _selectedCounty = value;
                if (_selectedCounty == null) { return; }
                CountyId = _selectedCounty.CountyId;
                County = _selectedCounty.CountyText;
                if (IsCountyRequired)
                {
                    // A county with id 0 counts as no choice when county is mandatory.
                    if (CountyId == 0) { CountyRequired = true; } else { CountyRequired = false; }
                }
                _selectedCounty = null;
            }
        }

        public ObservableCollection<County> Counties
        {
            get { return _counties; }
            set { SetProperty(ref _counties, value, "Counties"); }

        }

        /// <summary>
        /// Unlike the other list properties, this setter raises a notification on every assignment,
        /// even when the same reference is assigned.
        /// </summary>
        public ObservableCollection<County> FilteredCounties
        {
            get { return _filteredCounties; }
            set { _filteredCounties = value; RaisePropertyChanged("FilteredCounties"); }

        }
        /// <summary>
        /// Contact opt-in flags, loaded from the member's record only when the server supplies a
        /// value and sent back unchanged in the update.
        /// </summary>
        public bool ContactByEmail
        {
            get => _contactByEmail;
            set { _contactByEmail = value; RaisePropertyChanged("ContactByEmail"); }
        }        
        public bool ContactBySMS
        {
            get => _contactBySMS;
            set { _contactBySMS = value; RaisePropertyChanged("ContactBySMS"); }
        }        
        public bool ContactByInApp
        {
            get => _contactByInApp;
            set { _contactByInApp = value; RaisePropertyChanged("ContactByInApp"); }
        }
       public bool CountyRequired
        {
            get => _countyRequired;
            set { _countyRequired = value; RaisePropertyChanged("CountyRequired"); }
        }
        /// <summary>
        /// Plain auto-properties with no notification. ConfigureRequiredfields sets them from the
        /// stored required items; nothing in this class sets them back to false.
        /// </summary>
        public bool IsCountyRequired { get; set; }

        public bool CountryRequired
        {
            get => _countryRequired;
            set { _countryRequired = value; RaisePropertyChanged("CountryRequired"); }
        }
        public bool IsCountryRequired { get; set; }

        /// <summary>
        /// Starts true through its field initializer. LoadCountiesFiltered turns it off only for a
        /// nonzero country with no matching counties.
        /// </summary>
        public bool ShowCounties
        {
            get => _showCounties;
            set { _showCounties = value; RaisePropertyChanged("ShowCounties"); }
        }
  

        public bool MobileCountryRequired
        {
            get => _mobilecountryRequired;
            set { _mobilecountryRequired = value; RaisePropertyChanged("MobileCountryRequired"); }
        }
        public bool IsMobileCountryRequired { get; set; }

        public bool TitleRequired
        {
            get => _titleRequired;
            set { _titleRequired = value; RaisePropertyChanged("TitleRequired"); }
        }
        public bool IsTitleRequired { get; set; }

        public bool GenderRequired
        {
            get => _genderRequired;
            set { _genderRequired = value; RaisePropertyChanged("GenderRequired"); }
        }
        public bool IsGenderRequired { get; set; }

        public bool DOBRequired
        {
            get => _dobRequired;
            set { _dobRequired = value; RaisePropertyChanged("DOBRequired"); }
        }
        public bool IsDOBRequired { get; set; }
        /// <summary>
        /// Set by ValidateIdentity when the server rejects an email identity. No code in this class
        /// clears it.
        /// </summary>
        public bool InvalidEmail
        {
            get => _invalidEmail;
            set { _invalidEmail = value; RaisePropertyChanged("InvalidEmail"); }
        }        
        public string InvalidEmailText
        {
            get => _invalidEmailText;
            set { _invalidEmailText = value; RaisePropertyChanged("InvalidEmailText"); }
        }
        /// <summary>
        /// Set by ValidateIdentity for a rejected mobile number and cleared by the MobileNumber
        /// setter.
        /// </summary>
        public bool InvalidMobile
        {
            get => _invalidMobile;
            set { _invalidMobile = value; RaisePropertyChanged("InvalidMobile"); }
        }
        public string InvalidMobileText
        {
            get => _invalidMobileText;
            set { _invalidMobileText = value; RaisePropertyChanged("InvalidMobileText"); }
        }
        /// <summary>
        /// The member record from the last successful load, read by SetMemberInfo and by the
        /// default-country choice in Initialize.
        /// </summary>
        public MemberInfo Memberinfo
        {
            get => _memberInfo;
            set { _memberInfo = value; RaisePropertyChanged("Memberinfo"); }
        }
        /// <summary>
        /// Commands are created once in the constructor. ShowPickerCommand takes the message name
        /// to broadcast.
        /// </summary>
        public DelegateCommand UpdateCommand { get; }
        public DelegateCommand<string> ShowPickerCommand { get; }
        public DelegateCommand CleanDateOfBirthPicker { get; }
        public DelegateCommand DeleteMyAccountCommand { get; }

        private string _Label1Text;
        private string _Label2Text;
        private string _Label3Text;
        private string _Label4Text;
        private string _firstname;
        private string _surname;
        private string _mobilenumber;
        private string _addr1;
        private string _addr2;
        private string _addr3;
        private string _addr4;
        private string _dateOfBirth;
        private string _dob;
        private DateTime _maxDate;
        private DateTime _selectedDate;
        private int _genderId;
        private string _gender;
        private Gender _selectedgender;
        private ObservableCollection<Gender> _genders;
        private int _titleId;
        private string _title;
        private Title _selectedtitle;
        private ObservableCollection<Title> _titles;
        private ObservableCollection<Country> _mobilecountries;
        private int _mobilecountryId;
        private string _countryCode;
        private Country _selectedMobileCountry;
        private int _countryId;
        private string _country;
        private Country _selectedCountry;
        private ObservableCollection<Country> _countries;
        private int _countyId;
        private string _county;
        private County _selectedCounty;
        private ObservableCollection<County> _counties;
        private ObservableCollection<County> _filteredCounties;
        private bool _contactByEmail;
        private bool _contactBySMS;
        private bool _contactByInApp;
        private bool _countyRequired = false;
        private bool _countryRequired = false;
        private bool _mobilecountryRequired = false;
        private bool _titleRequired = false;
        private bool _genderRequired = false;
        private bool _dobRequired = false;
        private bool _invalidEmail = false;
        private string _invalidEmailText;
        private bool _invalidMobile = false;
        private string _invalidMobileText;
        private MemberInfo _memberInfo;
        /// <summary>
        /// Defaults to true so the county picker stays visible until a country filter finds no
        /// counties.
        /// </summary>
        private bool _showCounties = true;
        /// <summary>
        /// Creates the commands and empty collections so bindings have non-null sources before any
        /// data is loaded.
        /// </summary>
        public ProfileViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService)
            : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                UpdateCommand = new DelegateCommand(UpdateCommandExecuted);
                ShowPickerCommand = new DelegateCommand<string>(ShowPicker);
                CleanDateOfBirthPicker = new DelegateCommand(CleanDateOfBirthPickerCommandExecuted);
                // The lambda awaits inside the command, so errors are handled by the try/catch in
                // DeleteMyAccountAsync rather than by the command.
                DeleteMyAccountCommand = new DelegateCommand(async () => { await DeleteMyAccountAsync(); });
                Genders = new ObservableCollection<Gender>();
                Countries = new ObservableCollection<Country>();
                Counties = new ObservableCollection<County>();
                MobileCountries = new ObservableCollection<Country>();
                FilteredCounties = new ObservableCollection<County>();
                Titles = new ObservableCollection<Title>();
                // The assignment to SelectedDateOfBirth runs its setter, so DateOfBirth and DOB
                // start out as the formatted maximum date. At this point no field is required yet,
                // so no required flag changes.
                MaxDateOfBirth = SelectedDateOfBirth = Constants.MaxDateOfBirth;
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
        }
        /// <summary>
        /// Async void override, so exceptions are caught here rather than surfacing to the caller.
        /// IsBusy is raised for the whole load and lowered on every path.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            IsBusy = true;
            try
            {

                // Returning from a page pushed on top skips the reload, so unsaved edits on this
                // page survive.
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
        /// Loads everything under a loading dialog that is disposed when the using block ends,
        /// including on the early return. The finally block clears IsBusy on every exit.
        /// </summary>
        private async Task Initialize()
        {
            try
            {
                IsBusy = true;
                using (UserDialogs.Instance.Loading(Resources.CommonResources.LoadingText))
                {
                    await CheckInternetAndGetMemberAsync();

                    // Labels are bound before the NoServer check, so the page still gets its
                    // captions and empty text when the server is unreachable.
                    BindPageItems();

                    if (NoServer)
                    {
                        return;
                    }

                    IsBusy = true;

                    Memberinfo = await LoadMemberInfoAsync();
                    if (Memberinfo != null && Memberinfo.Success)
                    {
                        // Uses the member's saved country, falling back to the client's country
                        // when the record has none.
                        var defaultCountryId = Memberinfo.CountryId ?? TheClient.CountryId;

                        // Load the lists
                        LoadTitles();
                        LoadGenders();
                        // LoadCountries may select the default country, which filters Counties
                        // before LoadCounties has filled it. The explicit filter call two lines
                        // below recomputes FilteredCounties and ShowCounties against the full
                        // list.
                        LoadCountries(defaultCountryId);
                        LoadCounties();
                        LoadCountiesFiltered(defaultCountryId);
                        LoadMobileCountries();

                        // Runs after the lists are loaded and before SetMemberInfo, so the
                        // Selected* setters apply the mandatory checks when the member's values
                        // are copied in.
                        ConfigureRequiredfields();

                        // Set up fields
                        SetMemberInfo();
                    }
                    else
                    {
                        IsBusy = false;
                        // A failed or empty member response shows an alert and sends the user
                        // home, leaving the form unfilled.
                        await PageDialogService.DisplayAlertAsync(Resources.ProfileResources.MemberInfoErrorTitle, Resources.ProfileResources.MemberInfoErrorMessage, Resources.CommonResources.ConfirmOk);
                        App.Current.GoHome();
                    }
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
        /// <summary>
        /// Bundles the localized texts into a ResourcesDeleteMyAccount and hands it to the base
        /// class's DeleteMyAccount, which returns whether the deletion succeeded. Only a true
        /// result logs out.
        /// </summary>
        private async Task DeleteMyAccountAsync()
        {
            try
            {
                var deleteMyAccountResources = new ResourcesDeleteMyAccount()
                {
                    ConfirmOk = Resources.CommonResources.ConfirmOk,
                    ConfirmCancel = Resources.CommonResources.ConfirmCancel,
                    DeleteMyAccountConfirm = Resources.ProfileResources.DeleteMyAccountConfirm,
                    DeleteMyAccountEmpty = Resources.ProfileResources.DeleteMyAccountEmpty,
                    DeleteMyAccountError = Resources.ProfileResources.DeleteMyAccountError,
                    DeleteMyAccountPlaceholder = Resources.ProfileResources.DeleteMyAccountPlaceholder,
                    DeleteMyAccountSuccess = Resources.ProfileResources.DeleteMyAccountSuccess,
                    DeleteMyAccountText = Resources.ProfileResources.DeleteMyAccountText,
                    DeleteMyAccountTitle = Resources.ProfileResources.DeleteMyAccountTitle,
                    BtnWaitText = Resources.CommonResources.BtnWaitText,
                    ApiErrorWS6 = Resources.ApiErrorsResources.WS6
                };
                var success = await DeleteMyAccount(deleteMyAccountResources);
                if (success)
                {
                    App.Current.Logout(false);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        /// <summary>
        /// Empty or missing values from the server are skipped, leaving the field at its current
        /// value rather than overwriting it with null; a missing date of birth clears the date.
        /// </summary>
        private void SetMemberInfo()
        {
            // Every lookup below searches lists filled earlier in Initialize, so an id missing
            // from its list leaves that field unchanged. The country is selected before the county
            // because selecting a country resets the county and rebuilds FilteredCounties.
            try
            {
                FirstName = Memberinfo.FirstName;
                Surname = Memberinfo.LastName;

                if (Memberinfo.DateOfBirth.HasValue)
                {
                    // Goes through the SelectedDateOfBirth setter, so the display and send strings
                    // and the required flag update together.
                    SelectedDateOfBirth = Memberinfo.DateOfBirth.Value;
                }
                else
                {
                    // Only the strings are emptied. SelectedDateOfBirth keeps its earlier value,
                    // and DOB becomes empty, so the update sends no date.
                    CleanDateOfBirthPickerCommandExecuted();
                }

                if (Memberinfo.Title.HasValue)
                {
                    var title = Titles.FirstOrDefault(t => t.TitleId == Memberinfo.Title.Value);
                    if (title != null)
                    {
                        SelectedTitle = title;
                    }
                }

                if (Memberinfo.Gender.HasValue)
                {
                    var gender = Genders.FirstOrDefault(g => g.GenderId == Memberinfo.Gender.Value);
                    if (gender != null)
                    {
                        SelectedGender = gender;
                    }
                }

                if (Memberinfo.MobileCountryId.HasValue)
                {
                    var mobileCountry = MobileCountries.FirstOrDefault(m => m.CountryId == Memberinfo.MobileCountryId.Value);
                    if (mobileCountry != null)
                    {
                        SelectedMobileCountry = mobileCountry;
                    }
                }
                if (!string.IsNullOrEmpty(Memberinfo.MobileNo))
                {
                    MobileNumber = Memberinfo.MobileNo;
                }
                if (!string.IsNullOrEmpty(Memberinfo.Addr1))
                {
                    Addr1 = Memberinfo.Addr1;
                }
                if (!string.IsNullOrEmpty(Memberinfo.Addr2))
                {
                    Addr2 = Memberinfo.Addr2;
                }
                if (!string.IsNullOrEmpty(Memberinfo.Addr3))
                {
                    Addr3 = Memberinfo.Addr3;
                }
                if (!string.IsNullOrEmpty(Memberinfo.Addr4))
                {
                    Addr4 = Memberinfo.Addr4;
                }
                if (Memberinfo.CountryId.HasValue)
                {
                    var country = Countries.FirstOrDefault(m => m.CountryId == Memberinfo.CountryId.Value);
                    if (country != null)
                    {
                        SelectedCountry = country;
                    }
                }
                if (Memberinfo.CountyId.HasValue)
                {
                    // Searches FilteredCounties, which by now holds only the selected country's
                    // counties. A county id from another country is therefore not found and stays
                    // unset.
                    var county = FilteredCounties.FirstOrDefault(m => m.CountyId == Memberinfo.CountyId.Value);
                    if (county != null)
                    {
                        SelectedCounty = county;
                    }
                }

                if (Memberinfo.InAppOptIn.HasValue)
                {
                    ContactByInApp = Memberinfo.InAppOptIn.Value;
                }
                if (Memberinfo.SMSOptIn.HasValue)
                {
                    ContactBySMS = Memberinfo.SMSOptIn.Value;
                }
                if (Memberinfo.EmailOptIn.HasValue)
                {
                    ContactByEmail = Memberinfo.EmailOptIn.Value;
                }

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        /// <summary>
        /// Fills the page title and captions from resources. EmptyText carries the no-server text
        /// only when NoServer is set; otherwise it is an empty string.
        /// </summary>
        private void BindPageItems()
        {

            try
            {
                Title = Resources.ProfileResources.PageTitle;
                Label1Text = Resources.SignUpResources.BtnPrevious;
                Label2Text = Resources.SignUpResources.BtnNext;
                Label3Text = Resources.ProfileResources.BtnSave;
                Label4Text = Resources.ProfileResources.LabelWait;
                EmptyText = NoServer ? Resources.ProfileResources.NoServerText : "";

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }

        }
        /// <summary>
        /// Reads the mandatory-field list from the local database and also stores it in the shared
        /// Constants.ProfileRequiredItems. Each matching item id turns its Is*Required flag on. Ids
        /// that match no branch are ignored.
        /// </summary>
        private void ConfigureRequiredfields()
        {
            try
            {
                Constants.ProfileRequiredItems = App.DbService.GetProfileRequiredItems();
                foreach (var p in Constants.ProfileRequiredItems)
                {
                    if (p.ItemID == (int)RegistrationEnum.County)
                    {
                        IsCountyRequired = true;
                    }

                    if (p.ItemID == (int)RegistrationEnum.Country)
                    {
                        IsCountryRequired = true;
                    }

                    if (p.ItemID == (int)RegistrationEnum.Title)
                    {
                        //Title is required
                        IsTitleRequired = true;

                    }

                    if (p.ItemID == (int)RegistrationEnum.Gender)
                    {
                        //Gender is required
                        IsGenderRequired = true;

                    }

                    if (p.ItemID == (int)RegistrationEnum.DOB)
                    {
                        //DateOfBirth is required
                        IsDOBRequired = true;

                    }
                    if (p.ItemID == (int)RegistrationEnum.MobileCountry)
                    {
                        //Mobile Country is required
                        IsMobileCountryRequired = true;
                    }
                }

            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }

        }
        /// <summary>
        /// Broadcasts a message whose key is the picker name and which carries no payload. The view
        /// must subscribe with the same string and the ProfileViewModel sender type.
        /// </summary>
        private void ShowPicker(string pickerName)
        {
            try
            {
                MessagingCenter.Send(this, pickerName);
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
        }
        /// <summary>
        /// Clears only the two date strings. With an empty DateOfBirth, a mandatory date of birth
        /// shows as missing on the next date assignment.
        /// </summary>
        private void CleanDateOfBirthPickerCommandExecuted()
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
        /// <summary>
        /// Sends the step as a string at index 0 and the error text at index 1 under the key
        /// ShowMobileError. Subscribers must expect a ProfileViewModel sender with a string[]
        /// argument.
        /// </summary>
        private void ShowMobileError(string errText, int step)
        {
            try
            {
                string[] values = { step.ToString(), errText };
                MessagingCenter.Send<ProfileViewModel, string[]>(this, "ShowMobileError", values);
            }
            catch (Exception ex)
            {
                HandleError(ex, true);
            }
        }
        /// <summary>
        /// With an empty Constants.Dateformat, 5 March 1990 becomes 05/03/1990 for display, with
        /// the slash replaced by the current culture's date separator, and 1990-03-05 for DOB.
        /// </summary>
        private void OnDateOfBirthChosen(DateTime dateofbirth)
        {
            try
            {
                DateOfBirth = dateofbirth.ToString(String.IsNullOrEmpty(Constants.Dateformat) ? "dd/MM/yyyy" : Constants.Dateformat);
                DOB = dateofbirth.ToString("yyyy-MM-dd");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// With no connection or a null server response, it sends GoBackPicker. A rejected identity
        /// sets the email or mobile error properties, chosen by identityTypeId. A success changes
        /// nothing, so it does not clear an earlier error.
        /// </summary>
        public async Task ValidateIdentity(string identityText, int identityTypeId)
        {
            try
            {
                if (!Util.HasInternetConnection())
                {
                    MessagingCenter.Send(this, "GoBackPicker");
                    return;
                }
                IsBusy = true;
                using (UserDialogs.Instance.Loading(Resources.ProfileResources.LabelWait))
                {
                    var response = await BaseService.ValidateMemberIdentityAsync(identityText, identityTypeId);
                    if (response == null)
                    {
                        MessagingCenter.Send(this, "GoBackPicker");
                        Util.ShowToast(AppDomain.Resources.OfflineResources.NoServerMessage, true, 3000, false);
                        return;
                    }
                    if (!response.Success)
                    {
                        var msg = response.ErrorMessage;
                        // Error codes listed in Constants.InvalidErrorCodes show the general error
                        // text instead of the server's message.
                        if (Constants.InvalidErrorCodes.Contains(response.ErrorCode))
                        {
                            msg = Resources.CommonResources.GeneralErrorMessage;
                        }
                        // Identity types other than email and mobile are validated but no error is
                        // shown for them.
                        switch (identityTypeId)
                        {
                            case (int)ValidIdentityEnum.IsEmailValid:
                                InvalidEmail = true;
                                InvalidEmailText = msg;
                                break;
                            case (int)ValidIdentityEnum.IsMobileValid:
                                InvalidMobile = true;
                                InvalidMobileText = msg;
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
        /// Replaces Genders with the Items collection of a new Genders object and then appends
        /// three fixed entries with ids 1, 2 and 3 and localized texts.
        /// </summary>
        private void LoadGenders()
        {
                try
                {
                    Genders = new Genders().Items;
                    Genders.Add(new Gender() { GenderId = 1, GenderText = Resources.SignUpResources.GenderMale });
                    Genders.Add(new Gender() { GenderId = 2, GenderText = Resources.SignUpResources.GenderFemale });
                    Genders.Add(new Gender() { GenderId = 3, GenderText = Resources.SignUpResources.GenderUnknown });
            }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
        }
        /// <summary>
        /// A null result from the database leaves the previous Titles collection in place.
        /// LoadMobileCountries and LoadCounties follow the same rule.
        /// </summary>
        private void LoadTitles()
        {
                try
                {
                    var items = App.DbService.GetTitles();
                    if (items == null) { return; }
                    Titles = new ObservableCollection<Title>(items);
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
        }
        /// <summary>
        /// The database query receives the default country id as a string. If the loaded list
        /// contains that id, it is selected, which also refilters the counties.
        /// </summary>
        private void LoadCountries(int defaultCountryId)
        {
                try
                {
                    var items = App.DbService.GetCountries(defaultCountryId.ToString());
                    if (items == null) { return;  }
                    Countries = new ObservableCollection<Country>(items);
                    if (Countries.Count > 0)
                    {
                        var defaultCountry = Countries.FirstOrDefault(c => c.CountryId == defaultCountryId);
                        if (defaultCountry != null)
                        {
                            SelectedCountry = defaultCountry;
                        }
                    }
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
        }
        private void LoadMobileCountries()
        {
                try
                {
                    var items = App.DbService.GetMobileCountries();
                    if (items == null) { return; }
                    MobileCountries = new ObservableCollection<Country>(items);
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
        }
        /// <summary>
        /// Fills both the master list and the filtered list with the full set. Initialize then
        /// narrows FilteredCounties to the chosen country.
        /// </summary>
        private void LoadCounties()
        {
                try
                {
                    var items = App.DbService.GetCounties();
                    if (items == null) { return; }
                    Counties = new ObservableCollection<County>(items);
                    FilteredCounties = new ObservableCollection<County>(items);
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
        }
        /// <summary>
        /// Always clears the current county first, then rebuilds FilteredCounties from Counties.
        /// Country id 0 keeps every county and leaves ShowCounties as it was.
        /// </summary>
        private void LoadCountiesFiltered(int countryId)
        {
                try
                {
                    // Assigning null only stores null in the county setter, so the id and text are
                    // reset explicitly on the next two lines.
                    SelectedCounty = null;
                    CountyId = 0;
                    County = string.Empty;
                    IList<County> counties = new List<County>();
                    if (countryId == 0)
                    {
                        counties = Counties;
                    }
                    else
                    {
                        // For example, country 5 with no counties gives an empty FilteredCounties
                        // and hides the picker, while any match shows it again.
                        counties = Counties.Where(s => s.CountryId == countryId).ToList();
                        if (counties.Count == 0)
                        {
                            ShowCounties = false;
                        }
                        else
                        {
                            ShowCounties = true;
                        }
                    }
                    FilteredCounties = new ObservableCollection<County>(counties);
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }

        }

        #region Command Methods

        /// <summary>
        /// Async void command handler. IsBusy is lowered on the null-response, failure and
        /// exception paths; the success path navigates home.
        /// </summary>
        public async void UpdateCommandExecuted()
        {
            try
            {
                IsBusy = true;

                using (UserDialogs.Instance.Loading(Resources.ProfileResources.LabelUpdating))
                {
                    // Sends the ids and the yyyy-MM-dd DOB string rather than the display texts,
                    // so the picker id properties must be current before this runs.
                    MemberUpdate update = new MemberUpdate(  FirstName, 
                                                        Surname, 
                                                        GenderId, 
                                                        TitleId, 
                                                        DOB,
                                                        Addr1, 
                                                        Addr2,
                                                        Addr3,
                                                        Addr4,
                                                        CountyId,
                                                        CountryId,
                                                        MobileNumber, 
                                                        MobileCountryId,
                                                        ContactBySMS,
                                                        ContactByInApp,
                                                        ContactByEmail);
                    var response = await BaseService.UpdateMemberAsync(update);
                    // A null response shows the no-server toast only while a connection exists.
                    // Offline, it returns without a message.
                    if (response == null)
                    {
                        if (Util.HasInternetConnection())
                        {
                            Util.ShowToast(AppDomain.Resources.OfflineResources.NoServerMessage, true, 3000, false);
                        }
                        IsBusy = false;
                        return;
                    }
                    if (response.Success)
                    {
                        Util.ShowToast(Resources.ProfileResources.ProfileMessage, false, 3000, false);
                        App.Current.GoHome();
                    }
                    else
                    {
                        IsBusy = false;
                        // Only the error codes WS43 and WS45 are routed to the mobile field. All
                        // other failures show the server message in an alert.
                        if (response.ErrorCode == "WS43" || response.ErrorCode == "WS45")
                        {
                            var page = App.DbService.GetProfilePageWithMobile();
                            if (page > 0)
                            {
                                // The database gives the page holding the mobile field, and the
                                // step sent is one less: page 2 gives step 1. A result of 0 or
                                // less falls back to an alert.
                                var step = page - 1;
                                ShowMobileError(response.ErrorMessage, step);
                            }
                            else
                            {
                                await PageDialogService.DisplayAlertAsync(Resources.ProfileResources.PageTitle, response.ErrorMessage, Resources.CommonResources.ConfirmOk);
                            }

                        }
                        else
                        {
                            await PageDialogService.DisplayAlertAsync(Resources.ProfileResources.PageTitle, response.ErrorMessage, Resources.CommonResources.ConfirmOk);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                HandleError(ex, true);
            }

        }
        #endregion

    }
}
