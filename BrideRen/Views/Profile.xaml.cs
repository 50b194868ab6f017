/*
 * Drives a three-page profile wizard whose body is a XAML template chosen by resource key. The
 * constructor builds the list of page keys, subscribes to messages from the view model, and shows
 * the first page. The zero-based step decides which template is stored in the WizardTemplate
 * resource. Every move through Next, Prev, the go-back message or the mobile error message
 * reassigns that resource and then calls SetNavigation to refresh the buttons and the title. Next
 * and Update first run ValidateInputs, which checks the current page's required fields through
 * CheckRequired and then applies the mobile number rules. Destroy removes the constructor's
 * subscriptions, and the hardware back button asks for confirmation before going home.
 */
using AppDomain.Helpers;
using AppDomain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using BrideRen.Resources;
using BrideRen.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace BrideRen.Views
{
    public partial class Profile : ContentPage, IDestructible
    {
        /// <summary>
        /// Zero-based index of the page shown. Page numbers used in validation are one-based, so
        /// items match when their PageNo equals step + 1.
        /// </summary>
        public int step;
        /// <summary>
        /// Resource keys of the page templates in wizard order, filled by LoadProfilePages.
        /// </summary>
        public List<string> Pages;
        /// <summary>
        /// Index of the final page. On that page the Update button replaces Next.
        /// </summary>
        public int lastPage;
        /// <summary>
        /// Title text with {Y} already filled in and {X} left in place, so SetNavigation can insert
        /// the current page number on each call.
        /// </summary>
        public string navTitleText;

        public Profile()
        {
            try
            {
                InitializeComponent();
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

                Style = (Style)Resources["ProfilePageStyle"];
                // Must be set before LoadProfilePages runs, because the length of the page list
                // and the {Y} total both come from it.
                lastPage = 2;
                navTitleText = SignUpResources.RegisterNavTitle;
                // {Y} becomes the page count, lastPage + 1 = 3.
                navTitleText = navTitleText.Replace("{Y}", (lastPage + 1).ToString());
                NavTitle.Text = navTitleText;

                // Builds Pages and shows step 0. It relies on lastPage and navTitleText already
                // being set.
                LoadProfilePages();

                //Custom pickers - Popup
                MessagingCenter.Subscribe<ProfileViewModel>(this, "TitlePicker", (sender) =>
                {
                    // Each picker message only focuses the matching control, and focusing a picker
                    // opens it.
                    ShowPicker("title");
                });

                MessagingCenter.Subscribe<ProfileViewModel>(this, "CountyPicker", (sender) =>
                {
                    ShowPicker("county");
                });

                MessagingCenter.Subscribe<ProfileViewModel>(this, "CountryPicker", (sender) =>
                {
                    ShowPicker("country");
                });

                MessagingCenter.Subscribe<ProfileViewModel>(this, "DOBPicker", (sender) =>
                {
                    ShowPicker("dob");
                });

                MessagingCenter.Subscribe<ProfileViewModel>(this, "GenderPicker", (sender) =>
                {
                    ShowPicker("gender");
                });

                MessagingCenter.Subscribe<ProfileViewModel>(this, "MobileCountryPicker", (sender) =>
                {
                    ShowPicker("mobilecountry");
                });

                //Mobile Error
                MessagingCenter.Subscribe<ProfileViewModel, string[]>(this, "ShowMobileError", (sender, values) =>
                {
                    // The view model sends a string pair holding the page index and the message;
                    // see DisplayMobileError.
                    DisplayMobileError(values);
                });

                MessagingCenter.Subscribe<ProfileViewModel>(this, "GoBackPicker", (sender) =>
                {
                    // Moves the wizard back one page, the same way Prev does.
                    ShowPicker("goback");
                });

                // The cast gives null when no binding context is set, so it is checked here. The
                // later methods cast without a check.
                ProfileViewModel vm = (ProfileViewModel)BindingContext;
                if (vm != null)
                {
                    //Ensure blank date not passed...
                    vm.DateOfBirth = "";
                    // If date of birth is a required item, clearing these values means its check,
                    // which reads DateOfBirth, fails until a date is chosen.
                    vm.DOB = "";
                }
            }
            catch (Exception ex)
            {
                // A failure during setup is logged and not thrown, so the page can be left partly
                // built.
                Log.HandleError(ex);
            }
        }

        private void ShowPicker(string pickername)
        {
            try
            {
                // A MessagingCenter handler runs on the sender's thread, so focusing controls and
                // swapping templates are posted to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A name not listed falls through the switch and does nothing.
                    switch (pickername)
                    {
                        case "title":
                            TitlePicker.Focus();
                            break;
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

                        //For GoBack icon from Error popup
                        case "goback":
                            if (Pages.Count > 0)
                            {
                                // At step 0 the step stays put, but the first page template is
                                // still reassigned and navigation refreshed.
                                if (step != 0)
                                {
                                    step--;
                                }
                                Resources["WizardTemplate"] = Resources[Pages[step]];
                                SetNavigation();
                            }
                            break;
                    }
                });

            }
            catch(Exception ex)
            {
                // This catch covers only posting the action. An exception inside the posted lambda
                // is not caught by this try block.
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Jumps to the page that holds the mobile field and shows the error there. values needs at
        /// least two entries: index 0 is a page index as text and index 1 is the message.
        /// </summary>
        private void DisplayMobileError(string[] values)
        {
            try
            {
                //key = message/values[1], value = step/values[0]
                string message = values[1];
                // A non-numeric index throws here and is logged, leaving the page unchanged.
                int mobileStep = int.Parse(values[0]);

                // The template is set before step is assigned, so an out-of-range index throws
                // here and step keeps its old value. For example, values ["1", msg] shows
                // Page2Template and sets step to 1.
                Resources["WizardTemplate"] = Resources[Pages[mobileStep]];
                step = mobileStep;
                SetNavigation();

                ProfileViewModel vm = (ProfileViewModel)BindingContext;
                // Setting InvalidMobile also makes ValidateInputs check the same number with the
                // server again later, since its second condition is triggered by InvalidMobile.
                vm.InvalidMobileText = message;
                vm.InvalidMobile = true;

            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        private void LoadProfilePages()
        {
            try
            {
                // Rebuilt from scratch on each call, so repeated loads do not duplicate keys.
                Pages = new List<string>();
                string resourceid = "Page{0}Template";

                if (!string.IsNullOrEmpty(resourceid))
                {
                    // With lastPage = 2 the loop runs i = 0, 1, 2 and adds Page1Template,
                    // Page2Template and Page3Template. The keys are one-based while step is
                    // zero-based.
                    for (int i = 0; i <= lastPage; i++)
                    {
                        Pages.Add(string.Format(resourceid, (i + 1).ToString()));
                    }

                    if (Pages.Count > 0)
                    {
                        // Shows the template for the current step, which is 0 on the first load.
                        Resources["WizardTemplate"] = Resources[Pages[step]];
                    }
                    else
                    {
                        //Default 
                        Resources["WizardTemplate"] = Resources[string.Format(resourceid, "0")];
                    }

                    SetNavigation();
                }
            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Advances one page when the current page passes validation. On the last page step does
        /// not change and the same template is assigned again.
        /// </summary>
        async void TapGestureRecognizer_Next(object sender, EventArgs e)
        {
            try
            {

                // Validation reads step, so it checks the page being left, not the next one.
                bool valid = await ValidateInputs();

                if (!valid)
                {
                    return;
                }

                if (Pages.Count > 0)
                {
                    // Keeps step at lastPage so it can never index past the end of Pages.
                    if (step == lastPage)
                    {
                        //last page contains submit button
                    }
                    else
                    {
                        step += 1;
                    }

                    Resources["WizardTemplate"] = Resources[Pages[step]];
                    SetNavigation();
                }
            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Moves back one page without validation, stopping at step 0.
        /// </summary>
        void TapGestureRecognizer_Prev(object sender, EventArgs e)
        {
            try
            {
                if (Pages.Count > 0)
                {
                    if (step != 0)
                    {
                        step = step - 1;
                    }

                    Resources["WizardTemplate"] = Resources[Pages[step]];
                    SetNavigation();

                }
            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Saves through the view model only when the current page validates. SetNavigation shows
        /// the Update button only on the last page.
        /// </summary>
        async void TapGestureRecognizer_Update(object sender, EventArgs e)
        {
            try
            {
                bool valid = await ValidateInputs();

                if (!valid)
                {
                    return;
                }

                ProfileViewModel vm = (ProfileViewModel)BindingContext;
                vm.UpdateCommandExecuted();
            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
            }

        }

        /// <summary>
        /// Pre-Validate any inputs before moving to next step
        /// </summary>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<bool> ValidateInputs()
        {
            try
            {
                // Validation stops at the first failing stage: required fields first, then the
                // mobile rules. An exception also returns false.
                bool mobileok = true;
                bool mobilecountryok = true;
                bool requiredok = true;


                //Get what items were required...
                List <ProfileItem> items = App.DbService.GetProfileItemsForValidation();
                // When the database gives no validation list, every check is skipped and the move
                // is allowed.
                if (items == null) { return true; }
                
                //Run Validation Check...
                var pageitems = Constants.ProfileRequiredItems.Where(i => i.PageNo == (step + 1));
                int valid = 0;
                foreach (ProfileItem item in pageitems)
                {
                    // IsValid is stored on the shared item from Constants.ProfileRequiredItems.
                    // CheckRequired may also set a Required flag on the view model, which marks
                    // the field.
                    item.IsValid = CheckRequired(item.ItemID);
                    if (item.IsValid) { valid++; }
                }
                // Every item is checked rather than stopping at the first failure, so all missing
                // fields on the page are flagged at once. Example: three required items with two
                // filled gives 2 != 3, so the result is false.
                requiredok = pageitems.Count() == valid;

                // The mobile checks run only when every required field on this page is filled.
                if (!requiredok) { return false; }

                ProfileViewModel vm = (ProfileViewModel)BindingContext;

                //Process page specific validation...
                var currentitems = items.Where(i => i.PageNo == (step + 1));
                foreach (ProfileItem item in currentitems)
                {
                    switch (item.ItemID)
                    {
                        case (int)RegistrationEnum.MobileNo: // mobile...

                            // Starts from the stored flag, which the server check below can
                            // overwrite.
                            mobileok = Constants.ProfileMobileValid;
  
                            // The server is called in two cases: the flag is set and a non-empty
                            // number differs from the stored member number, or the number was
                            // earlier marked invalid and still equals the stored one. An unchanged
                            // number that was not marked invalid skips the call.
                            if ((mobileok && !string.IsNullOrEmpty(vm.MobileNumber) && !vm.MobileNumber.Equals(vm.Memberinfo.MobileNo))
                            || (vm.InvalidMobile && vm.MobileNumber.Equals(vm.Memberinfo.MobileNo)))
                            {
                                await vm.ValidateIdentity(vm.MobileNumber, (int)ValidIdentityEnum.IsMobileValid);
                                // ValidateIdentity reports its result through vm.InvalidMobile,
                                // which is read after the await.
                                mobileok = !vm.InvalidMobile;
                            }
                            break;

                        case (int)RegistrationEnum.MobileCountry: //Mobile Number Country
                            // The number and its country must be given together. A country without
                            // a number fails, and so does a number whose country id is 0.
                            if (string.IsNullOrEmpty(vm.MobileNumber) && vm.MobileCountryId != 0)
                            {
                                vm.MobileCountryRequired = true;
                                mobilecountryok = false;
                            }
                            else if (!string.IsNullOrEmpty(vm.MobileNumber) && vm.MobileCountryId == 0)
                            {
                                vm.MobileCountryRequired = true;
                                mobilecountryok = false;
                            }
                            break;

                    }
                }

                // requiredok is always true here, because a false value has already returned.
                return requiredok && mobileok && mobilecountryok;

            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
                // Any failure counts as invalid, so the wizard does not move on.
                return false;
            }

        }

        private void SetNavigation()
        {
            try
            {
                //Display Prev/Next
                btnUpdate.IsVisible = (step == lastPage);
                NavNext.IsVisible = !(step == lastPage);
                NavPrev.IsVisible = !(step == 0);

                //Nav Title
                string oldTitle = navTitleText;

                if (!string.IsNullOrEmpty(navTitleText))
                {
                    // Example: at step 1, {X} becomes 2. Only the label receives the filled text.
                    navTitleText = navTitleText.Replace("{X}", (step + 1).ToString());
                    NavTitle.Text = navTitleText;
                }

                //Restore Default (To allow replace again later)
                navTitleText = oldTitle;
            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Removes every subscription made in the constructor when the page is destroyed, not when
        /// a page shown over it hides it. Otherwise later messages would reach this page after it
        /// has gone, and the handlers would touch its pickers.
        /// </summary>
        public void Destroy()
        {
            try
            {
                MessagingCenter.Unsubscribe<ProfileViewModel>(this, "TitlePicker");
                MessagingCenter.Unsubscribe<ProfileViewModel>(this, "CountyPicker");
                MessagingCenter.Unsubscribe<ProfileViewModel>(this, "CountryPicker");
                MessagingCenter.Unsubscribe<ProfileViewModel>(this, "DOBPicker");
                MessagingCenter.Unsubscribe<ProfileViewModel>(this, "GenderPicker");
                MessagingCenter.Unsubscribe<ProfileViewModel>(this, "MobileCountryPicker");
                MessagingCenter.Unsubscribe<ProfileViewModel, string[]>(this, "ShowMobileError");
                MessagingCenter.Unsubscribe<ProfileViewModel>(this, "GoBackPicker");
            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
            }
        }
        /// <summary>
        /// Returns whether the field for itemId is filled. The picker fields (title, county, mobile
        /// country, gender and date of birth) also set their Required flag on the view model when
        /// empty. Text fields only return the result of CheckNullOrWhiteSpace. Ids not listed count
        /// as filled.
        /// </summary>
        private bool CheckRequired(int itemId)
        {
            bool ok = true;
            try
            {
                ProfileViewModel vm = (ProfileViewModel)BindingContext;

                switch (itemId)
                {
                    case (int)RegistrationEnum.Title: //Title
                        if (string.IsNullOrEmpty(vm.Titletext))
                        {
                            vm.TitleRequired = true;
                            ok = false;
                        }
                        return ok;
                    
                    case (int)RegistrationEnum.County: //County
                        if (string.IsNullOrEmpty(vm.County))
                        {
                            vm.CountyRequired = true;
                            ok = false;
                        }
                        return ok;
                    
                    case (int)RegistrationEnum.MobileCountry: //Mobile Number Country
                        // This test reads Countrycode, while the pairing rule in ValidateInputs
                        // reads MobileCountryId.
                        if (string.IsNullOrEmpty(vm.Countrycode))
                        {
                            vm.MobileCountryRequired = true;
                            ok = false;
                        }
                        return ok;

                    case (int)RegistrationEnum.Gender: //Gender
                        if (string.IsNullOrEmpty(vm.Gendertext))
                        {
                            vm.GenderRequired = true;
                            ok = false;
                        }
                        return ok;
                    
                    case (int)RegistrationEnum.DOB: //Date of Birth
                        if (string.IsNullOrEmpty(vm.DateOfBirth))
                        {
                            vm.DOBRequired = true;
                            ok = false;
                        }
                        return ok;

                    case (int)RegistrationEnum.FirstName: //First Name
                        return CheckNullOrWhiteSpace(vm.FirstName);

                    case (int)RegistrationEnum.Surname: //Surname
                        return CheckNullOrWhiteSpace(vm.Surname);

                    case (int)RegistrationEnum.Addr1: //Address 1
                        return CheckNullOrWhiteSpace(vm.Addr1);
                    
                    case (int)RegistrationEnum.Addr2: // Address 2
                        return CheckNullOrWhiteSpace(vm.Addr2);
                    
                    // Town is read from Addr3 and PostCode from Addr4.
                    case (int)RegistrationEnum.Town: // Address 3
                        return CheckNullOrWhiteSpace(vm.Addr3);
                    
                    case (int)RegistrationEnum.PostCode: // Address 4
                        return CheckNullOrWhiteSpace(vm.Addr4);
                    
                    case (int)RegistrationEnum.MobileNo: // Mobile Number
                        return CheckNullOrWhiteSpace(vm.MobileNumber);

                    default:
                        return true;
                }
            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
                // An exception thrown before a field is judged leaves ok true, so that field
                // counts as filled.
                return ok;
            }
        }

        /// <summary>
        /// Rejects null, empty and whitespace-only text, and also text that starts with a space.
        /// Examples: null, "  " and " Ann" give false, and "Ann" gives true. A leading tab is
        /// accepted, since only a space is compared.
        /// </summary>
        private static bool CheckNullOrWhiteSpace(string field)
        {
            try
            {
                if (string.IsNullOrEmpty(field?.Trim()))
                {
                    return false;
                }
                else
                {
                    // The earlier check ensures at least one character, so Substring(0, 1) cannot
                    // go out of range.
                    return !(field.Substring(0, 1).Equals(" "));
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back press. The awaited prompt is posted to the
        /// main thread because this override must return at once.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert(SignUpResources.ReturnButtonTitle, SignUpResources.ReturnButtonMessage, CommonResources.ConfirmYes, CommonResources.ConfirmNo);

                if (result)
                {
                    // Only a Yes answer leaves the page. No keeps the wizard on its current step.
                    App.Current.GoHome(false);
                }
            });
            return true;
        }

    }
}
