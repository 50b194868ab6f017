/*
 * Runs a sign-up wizard on one page by putting different page templates into a single resource
 * slot, "WizardTemplate", and keeping the buttons and the "page X of Y" title in step with the
 * current page. The constructor builds the list of template names and subscribes to view model
 * messages that open a picker or go back one page; Destroy removes those subscriptions. Next and
 * Register both run ValidateInputs first. That method checks the current page's required fields
 * through CheckRequired, then runs per-field checks, some of which await a remote identity check
 * on the view model. The field step is the shared state: each navigation path changes it,
 * reassigns the template and then calls SetNavigation.
 */
using AppDomain.Helpers;
using AppDomain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrideRen.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUp : ContentPage, IDestructible
    {
        /// <summary>
        /// Zero-based index of the page being shown, used directly as an index into Pages; it
        /// starts at 0. Validation converts it to a one-based page number with step + 1.
        /// </summary>
        public int step;
        /// <summary>
        /// Template resource keys, one for each page index from 0 to lastPage inclusive, filled by
        /// LoadRegistrationPages.
        /// </summary>
        public List<string> Pages;
        /// <summary>
        /// Zero-based index of the final page; set to 2 in the constructor, which gives a
        /// three-page wizard.
        /// </summary>
        public int lastPage;
        /// <summary>
        /// Title text that still holds the {X} placeholder after the constructor has replaced {Y};
        /// SetNavigation restores it after each use so {X} can be replaced again.
        /// </summary>
        public string navTitleText;        

        public SignUp()
        {
            try
            {
                InitializeComponent();
                // Keeps the page content inside the iOS safe area, away from the notch and status
                // bar.
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
                Style = (Style)Resources["SignUpPageStyle"];
                //when last page is reached, show Register button instead of Navigation > button
                lastPage = 2;

                //setup Title with 1 of X
                navTitleText = BrideRen.Resources.SignUpResources.RegisterNavTitle;
                // With lastPage = 2, "{Y}" becomes "3", the total page count; "{X}" is left for
                // SetNavigation to fill in per page.
                navTitleText = navTitleText.Replace("{Y}", (lastPage + 1).ToString());
                NavTitle.Text = navTitleText;                

                // Must run after lastPage and navTitleText are set, because it builds names up to
                // lastPage and its SetNavigation call uses navTitleText.
                LoadRegistrationPages();

                //Subscribe to messages for Launching PickerControl
                MessagingCenter.Subscribe<SignUpViewModel>(this, "CountyPicker", (sender) =>
                {
                    // Each message name maps to a fixed key passed to ShowPicker; a key with no
                    // matching case there does nothing.
                    ShowPicker("county");
                });

                MessagingCenter.Subscribe<SignUpViewModel>(this, "CountryPicker", (sender) =>
                {
                    ShowPicker("country");
                });

                MessagingCenter.Subscribe<SignUpViewModel>(this, "DOBPicker", (sender) =>
                {
                    ShowPicker("dob");
                });

                MessagingCenter.Subscribe<SignUpViewModel>(this, "GenderPicker", (sender) =>
                {
                    ShowPicker("gender");
                });

                MessagingCenter.Subscribe<SignUpViewModel>(this, "MobileCountryPicker", (sender) =>
                {
                    ShowPicker("mobilecountry");
                });

                //Subscribe to message for going back one page
                MessagingCenter.Subscribe<SignUpViewModel>(this, "GoBackPicker", (sender) =>
                {
                    // Unlike the others, this message moves the wizard back one page instead of
                    // opening a picker.
                    ShowPicker("goback");
                });
            }
            catch (Exception ex)
            {
                // Setup failures are logged and swallowed, so the page can appear partly set up;
                // if the failure happens before LoadRegistrationPages, Pages stays null and the
                // later navigation handlers throw into their own catch blocks.
                Log.HandleError(ex);
            }
        }

        // The view model is attached after the constructor has run (as Prism's autowiring does),
        // so the date of birth is cleared here rather than in the constructor.
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // BindingContext must be a SignUpViewModel or null; any other type throws an
            // InvalidCastException here.
            SignUpViewModel vm = (SignUpViewModel)BindingContext;
            if (vm != null)
            {
                // Both date-of-birth properties are cleared, so the DateOfBirth check in
                // CheckRequired starts from empty each time a view model is attached.
                vm.DateOfBirth = "";
                vm.DOB = "";
            }
        }
        /// <summary>
        /// Returning true marks the back press as handled, so the page stays open while the
        /// confirmation alert is awaited on the main thread; the modal is popped only if the user
        /// confirms.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert(BrideRen.Resources.SignUpResources.ReturnButtonTitle, BrideRen.Resources.SignUpResources.ReturnButtonMessage, BrideRen.Resources.CommonResources.ConfirmYes, BrideRen.Resources.CommonResources.ConfirmNo))
                {
                    await Navigation.PopModalAsync();
                }
            });
            return true;
        }

        private void ShowPicker(string pickername)
        {
            try
            {
                // The picker work is done on the main thread no matter which thread sent the
                // message; calling Focus on a picker opens its selector.
                Device.BeginInvokeOnMainThread(() =>
                {
                    switch (pickername)
                    {
                        case "county":
                            CountyPicker.Focus();
                            break;
                        case "country":
                            CountryPicker.Focus();
                            break;
                        case "mobilecountry":
                            MobileCountryPicker.Focus();
                            break;
                        case "dob":
                            DOBPicker.Focus();
                            break;
                        case "gender":
                            GenderPicker.Focus();
                            break;
                        case "goback":
                            // Same logic as TapGestureRecognizer_Prev: step never goes below 0, so
                            // on the first page the same template is simply assigned again.
                            if (Pages.Count > 0)
                            {

                                if (step != 0)
                                {
                                    step--;
                                }
                                //set template by name
                                Resources["WizardTemplate"] = Resources[Pages[step]];
                                SetNavigation();
                            }

                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }


        /// <summary>
        /// Load the registration page template names for the wizard
        /// </summary>
        private void LoadRegistrationPages()
        {
            try
            {
                //load pages
                Pages = new List<string>();
                // For example, intPage 0 gives "Page1Template", so lastPage 2 gives Page1Template,
                // Page2Template and Page3Template; the template names are one-based while step is
                // zero-based.
                string pageNamePrefix = "Page{0}Template"; //example "Page1Template"

                if (!string.IsNullOrEmpty(pageNamePrefix))
                {
                    for (int intPage = 0; intPage <= lastPage; intPage++)
                    {
                        Pages.Add(string.Format(pageNamePrefix, (intPage + 1).ToString()));
                        
                    }
                    
                    // Each name must exist as a key in the page's resources; a missing key throws,
                    // the catch logs it, and the previous template stays in place.
                    if (Pages.Count > 0)
                    {
                        //set template by name
                        Resources["WizardTemplate"] = Resources[Pages[step]];
                    }
                    else
                    {
                        //set template by name
                        Resources["WizardTemplate"] = Resources[string.Format(pageNamePrefix, "0")];
                    }
                    SetNavigation(); //set visibility of navigation bar depending on which page has been loaded. i.e. is it the first and last.
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }

        }

        private async void TapGestureRecognizer_Next(object sender, EventArgs e)
        {
            try
            {
                // The current page is validated before moving on, so a failure leaves step and the
                // template unchanged.
                if (!await ValidateInputs()) return;

                if (Pages.Count > 0)
                {
                    // step stops at lastPage; on the last page the Next button is hidden anyway,
                    // and a call here would only reassign the same template.
                    if (step != lastPage)
                    {
                        step++;
                    }                    
                    //set template by name
                    Resources["WizardTemplate"] = Resources[Pages[step]];
                    SetNavigation(); //set visibility of navigation bar depending on which page has been loaded. i.e. is it the first and last.
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        private void TapGestureRecognizer_Prev(object sender, EventArgs e)
        {
            try
            {
                // Going back skips validation, so fields on the page being left can stay invalid
                // until the user passes through Next again.
                if (Pages.Count > 0)
                {
                    if (step != 0)
                    {
                        step--;
                    }
                    //set template by name
                    Resources["WizardTemplate"] = Resources[Pages[step]];
                    SetNavigation(); //set visibility of navigation bar depending on which page has been loaded. i.e. is it the first and last.
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Validate the inputs before registering the member
        /// </summary>
        private async void TapGestureRecognizer_Register(object sender, EventArgs e)
        {
            try
            {
                // Only the current page (the last one) is validated here; earlier pages were
                // validated when Next left them.
                if (!await ValidateInputs()) return;

                //Register the member
                ((SignUpViewModel)BindingContext).RegisterCommandExecuted();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Returns true only when every flag below stays true; each flag starts true, so a field
        /// that is not listed for the current page cannot block the result.
        /// </summary>
        private async Task<bool> ValidateInputs()
        {
            try
            {
                bool emailok = true;
                bool passwordok = true;
                bool confirmpwdok = true;
                bool mobileok = true;
                bool mobilecountryok = true;
                bool cardnook = true;
                bool requiredok = true;

                var regItems = App.DbService.GetRegistrationItemsForValidation();
                // When no registration items come back from DbService, all validation is skipped
                // and the page counts as valid, including its required fields.
                if (regItems == null) return true;

                // step 1 selects items with PageNo 2. The query is deferred, so the foreach and
                // the later Count() each run the filter again over the same items.
                var RequiredItems = Constants.RegistrationRequiredItems.Where(i => i.PageNo == step + 1); //get required items for the current page

                //check required items on current page
                int RequiredCorrectCount = 0;
                foreach (var requiredItem in RequiredItems)
                {
                    // The result is stored on the item itself, so it stays there after this call;
                    // CheckRequired also sets the view model's *Required flags that drive the red
                    // underlines.
                    requiredItem.IsValid = CheckRequired(requiredItem.ItemID);
                    if (requiredItem.IsValid)
                        RequiredCorrectCount++;
                }

                //Check Required valid count
                requiredok = RequiredItems.Count() == RequiredCorrectCount;
                // Stops before any remote identity check when a required field is empty: for
                // example, 4 required items with 3 valid gives 4 != 3, so it returns false.
                if (!requiredok) return false;

                //test if valid item count
                var vm = (SignUpViewModel)BindingContext;
                foreach (var item in regItems.Where(i => i.PageNo == step + 1))
                {
                    //check valid items on current page
                    switch (item.ItemID)
                    {
                        case (int)Constants.MemberRegistrationFields.Email:
                            //2 layers of validation here, 1: valid via regex then 2: check via API if valid
                            //set to validity from regEx
                            emailok = Constants.RegisterEmailValid;
                            // The email starts from a flag kept in Constants. Only when that flag
                            // is true and the email is non-empty is ValidateIdentity awaited, and
                            // InvalidEmail is read only after that call finishes.
                            if (emailok)
                            {
                                if (!string.IsNullOrEmpty(vm.Email))
                                {
                                    await vm.ValidateIdentity(vm.Email, (int)Constants.AskUserIdentityFields.AskHoldUser);
                                    emailok = !vm.InvalidEmail;

                                }
                            }
                            break;

                        // Password and confirmation depend only on flags kept in Constants; no
                        // remote check is made for them.
                        case (int)Constants.MemberRegistrationFields.Password:
                            passwordok = Constants.RegisterPasswordValid;
                            break;

                        case (int)Constants.MemberRegistrationFields.PasswordConfirm:
                            confirmpwdok = Constants.RegisterConfirmPasswordValid;
                            break;

                        case (int)Constants.MemberRegistrationFields.MobileNumber:

                            //set to validity from regEx
                            mobileok = Constants.RegisterMobileValid;
                            // Same two-stage pattern as email: a flag from Constants first, then
                            // an awaited identity check only when a number was entered.
                            if (mobileok)
                            {
                                if (!string.IsNullOrEmpty(vm.MobileNumber))
                                {
                                    await vm.ValidateIdentity(vm.MobileNumber, (int)Constants.AskUserIdentityFields.AskUserMobileInfo);
                                    mobileok = !vm.InvalidMobile;
                                }
                            }

                            break;

                        // An empty card number passes this check; whether it may be empty is
                        // decided by the required-item check above.
                        case (int)Constants.MemberRegistrationFields.Quadator:
                            if (!string.IsNullOrEmpty(vm.CardNumber))
                            {
                                await vm.ValidateIdentity(vm.CardNumber, (int)Constants.AskUserIdentityFields.AskUserPersonalInfo);
                                cardnook = !vm.InvalidCardNo;

                            }
                            break;
                        case (int)Constants.MemberRegistrationFields.MobileCountry:
                            // The mobile number and the country must be both set or both unset. An
                            // empty number with MobileCountryId 5 fails, a number with id 0 fails,
                            // and both empty passes. MobileCountryRequired is only ever set to
                            // true here, never cleared.
                            if (string.IsNullOrEmpty(vm.MobileNumber) && vm.MobileCountryId != 0) //user didn't select mobile number
                            {
                                vm.MobileCountryRequired = true; //set this for red line underneath stack layout
                                mobilecountryok = false;
                            }
                            if (!string.IsNullOrEmpty(vm.MobileNumber) && vm.MobileCountryId == 0) //user selected mobile number but didn't select country
                            {
                                vm.MobileCountryRequired = true; //set this for red line underneath stack layout
                                mobilecountryok = false;
                            }
                            break;
                        default:
                            break;
                    }

                }

                // Every check for this page must pass; any single false flag blocks both Next and
                // Register.
                return (requiredok && emailok && passwordok && confirmpwdok && mobileok && mobilecountryok && cardnook);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                // An exception counts as failed validation, so the wizard neither advances nor
                // registers.
                return false;
            }
        }

        private void SetNavigation()
        {
            try
            {
                // Register appears only on the last page and Next everywhere else; Prev is hidden
                // on the first page.
                btnRegister.IsVisible = step == lastPage;
                NavNext.IsVisible = step != lastPage;
                NavPrev.IsVisible = step != 0;
                // For a title containing "{X}", step 1 writes "2" into the displayed text.
                // navTitleText is then put back to the placeholder form so the next call can
                // replace "{X}" again.
                string oldTitle = navTitleText; //save navTitle with the {Y}, {X} placeholders
                if (!string.IsNullOrEmpty(navTitleText))
                {
                    navTitleText = navTitleText.Replace("{X}", (step + 1).ToString());
                    NavTitle.Text = navTitleText;
                }
                navTitleText = oldTitle; //reset navTtitle with the {Y}, {X} placeholders
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        //When the page is destroyed (not when a page shown over it hides it), if they didn't view any T&Cs, then unsubscribe from Broadcast messages.
        public void Destroy()
        {
            try
            {
                SignUpViewModel vm = (SignUpViewModel)BindingContext;
                // With no view model attached, nothing is unsubscribed.
                if (vm != null)
                {
                    //Check if ViewedTAndCs is set, then don't unsubscribe (avoid subscribing twice)
                    if (!vm.ViewedTAndCs)
                    {
                        MessagingCenter.Unsubscribe<SignUpViewModel>(this, "CountyPicker");
                        MessagingCenter.Unsubscribe<SignUpViewModel>(this, "CountryPicker");
                        MessagingCenter.Unsubscribe<SignUpViewModel>(this, "DOBPicker");
                        MessagingCenter.Unsubscribe<SignUpViewModel>(this, "GenderPicker");
                        MessagingCenter.Unsubscribe<SignUpViewModel>(this, "MobileCountryPicker");
                        MessagingCenter.Unsubscribe<SignUpViewModel>(this, "GoBackPicker");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Returns false when the field for itemId is empty. Picker-backed fields set a *Required
        /// flag on the view model, while text fields that are null or only whitespace are reset to
        /// "". An exception is logged and the current retVal is returned, which is true unless a
        /// check had already failed.
        /// </summary>
        private bool CheckRequired(int itemId)
        {
            bool retVal = true;

            try
            {
                SignUpViewModel vm = (SignUpViewModel)BindingContext;
                switch (itemId)
                {
                    case (int)Constants.MemberRegistrationFields.Title:
                        //validate
                        if (string.IsNullOrEmpty(vm.Titletext))
                        {
                            vm.TitleRequired = true; //set property to show the red lines underneath composite forms
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.County:
                        //validate
                        if (string.IsNullOrEmpty(vm.County))
                        {
                            vm.CountyRequired = true; //set property to show the red lines underneath composite forms
                            retVal = false;
                        }
                        break;
                    // This required check reads CountryCode, while the pairing check in
                    // ValidateInputs reads MobileCountryId; both have to be set for the field to
                    // pass both checks.
                    case (int)Constants.MemberRegistrationFields.MobileCountry:
                        //validate
                        if (string.IsNullOrEmpty(vm.CountryCode))
                        {
                            vm.MobileCountryRequired = true; //set property to show the red lines underneath composite forms
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.Gender:
                        //validate
                        if (string.IsNullOrEmpty(vm.Gendertext))
                        {
                            vm.GenderRequired = true; //set property to show the red lines underneath composite forms
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.HomeStore:
                        //validate
                        if (string.IsNullOrEmpty(vm.HomeStore))
                        {
                            vm.HomestoreRequired = true; //set property to show the red lines underneath composite forms
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.DateOfBirth:
                        //validate
                        if (string.IsNullOrEmpty(vm.DateOfBirth))
                        {
                            vm.DOBRequired = true; //set property to show the red lines underneath composite forms
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.FirstName:
                        // Trimming treats whitespace-only input as empty: "   " or null are both
                        // replaced by "" and the check fails.
                        if (string.IsNullOrEmpty(vm.FirstName?.Trim()))
                        {
                            vm.FirstName = "";
                            retVal = false;
                        }
                        break;

                    case (int)Constants.MemberRegistrationFields.Surname:
                        if (string.IsNullOrEmpty(vm.Surname?.Trim()))
                        {
                            vm.Surname = "";
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.Email:
                        if (string.IsNullOrEmpty(vm.Email?.Trim()))
                        {
                            vm.Email = "";
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.Password:
                        if (string.IsNullOrEmpty(vm.Password?.Trim()))
                        {
                            vm.Password = "";
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.PasswordConfirm:
                        if (string.IsNullOrEmpty(vm.ConfirmPassword?.Trim()))
                        {
                            vm.ConfirmPassword = "";
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.Quadator:
                        if (string.IsNullOrEmpty(vm.CardNumber?.Trim()))
                        {
                            vm.CardNumber = "";
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.Addr1:
                        if (string.IsNullOrEmpty(vm.Addr1?.Trim()))
                        {
                            vm.Addr1 = "";
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.Addr2:
                        if (string.IsNullOrEmpty(vm.Addr2?.Trim()))
                        {
                            vm.Addr2 = "";
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.Addr3:
                        if (string.IsNullOrEmpty(vm.Addr3?.Trim()))
                        {
                            vm.Addr3 = "";
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.Addr4:
                        if (string.IsNullOrEmpty(vm.Addr4?.Trim()))
                        {
                            vm.Addr4 = "";
                            retVal = false;
                        }
                        break;
                    case (int)Constants.MemberRegistrationFields.MobileNumber:
                        //validate
                        if (string.IsNullOrEmpty(vm.MobileNumber?.Trim()))
                        {
                            vm.MobileNumber = "";
                            retVal = false;
                        }
                        break;
                    // An item id with no case here counts as filled in.
                    default:
                        
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }

            // A single itemId is checked per call, so retVal reflects only that field.
            return retVal;
        }
    }
}
