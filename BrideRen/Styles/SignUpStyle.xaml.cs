/*
 * Builds the three-step sign-up wizard as a resource dictionary. It merges ProfileStyle, adds a
 * few styles of its own, and registers three ControlTemplates. Each template's factory builds that
 * step's whole view tree in code every time the template is applied. Every step is a grid split
 * 92/8 by height: a scrolling two-column form whose fields bind through TemplateBinding to
 * "Parent.BindingContext" members, and a bottom ContentPresenter for the templated control's own
 * content. Steps 1 and 2 share Page2Template's static helpers, which attach styles as dynamic
 * resources, while step 3 resolves each style once at build time. Step 1 also writes a
 * password-match flag into the static Constants class, which is state shared outside the view
 * tree.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AppDomain.Controls;
using AppDomain.Behaviours;
using AppDomain.Converters;
using BrideRen.Resources;
using EntryReturnType = AppDomain.Controls.ReturnType;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpStyle : ResourceDictionary
    {
        /// <summary>
        /// The dictionary is complete when construction returns: InitializeComponent fills it
        /// synchronously, and the template factories run only later, when a ControlTemplate is
        /// applied.
        /// </summary>
        public SignUpStyle()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped()
        {

        }

        /// <summary>
        /// There is no SignUpStyle.xaml: the page style and the three wizard pages are added here in
        /// code; the navigation and form styles their builders look up are the same ones
        /// ProfileStyle holds.
        /// </summary>
        private void InitializeComponent()
        {
            MergedDictionaries.Add(new ProfileStyle());

            Add("SignUpPageStyle", new Style(typeof(ContentPage)));

            Add("Page1Template", new ControlTemplate(new Page1Template().LoadDataTemplate));
            Add("Page2Template", new ControlTemplate(new Page2Template { resources = this }.LoadDataTemplate));
            Add("Page3Template", new ControlTemplate(new Page3Template(this).LoadDataTemplate));

            // The county label of page 2 looks like the other field labels.
            Add("DataCountyLabelLeftStyle", new Style(typeof(Label)) { BasedOn = (Style)this["DataLabelLeftStyle"] });

            Add("TAndCButtonStyle", new Style(typeof(Button)));
        }

        /// <summary>
        /// Builds the first sign-up step in code, like Page2Template (step 2) and Page3Template (step 3): names,
        /// e-mail, password and card number, each bound through "Parent.BindingContext...", with
        /// the server's e-mail and card messages under their entries.
        /// </summary>
        private sealed class Page1Template
        {
            /// <summary>
            /// Called by the ControlTemplate each time it is applied, so every templated page gets
            /// its own entries, behaviours and TextChanged handler. Between builds, only the static
            /// Constants flags are shared.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Created up front so each entry can name the next one as its NextEntry target.
                var firstNameEntry = new BaseEntry();
                var surnameEntry = new BaseEntry();
                var emailEntry = new BaseEntry();
                var passwordEntry = new BaseEntry();
                var confirmPasswordEntry = new BaseEntry();
                var cardNumberEntry = new BaseEntry();

                var root = new Grid
                {
                    RowSpacing = 0d,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // The two star rows split the height 0.92 : 0.08, so a 1000-unit height gives 920
                // to the scrolling form in row 0 and 80 to the ContentPresenter in row 1.
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.92, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.08, GridUnitType.Star) });

                var scrollView = new ScrollView();
                Grid.SetRow(scrollView, 0);
                // Page2Template's static helpers are used because they set styles as dynamic
                // resources and need no dictionary reference, and Page1Template holds none.
                Page2Template.SetStyle(scrollView, "ScrollViewStyle");

                var form = new Grid { Padding = new Thickness(10d) };
                form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.30, GridUnitType.Star) });
                form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.70, GridUnitType.Star) });
                // Labels take the 30% column and entries the 70% one. The ten auto rows cover
                // header row 0 through the card-number message in row 9.
                for (int i = 0; i < 10; i++)
                {
                    form.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                var header = new Label();
                // No row is set, so the header sits in row 0 across both columns.
                Grid.SetColumnSpan(header, 2);
                Page2Template.SetStyle(header, "HeaderLabelStyle");
                header.Text = SignUpResources.Page1Title;
                form.Children.Add(header);

                // Each label goes in column 0 of the same row as its entry frame, which
                // CreateEntryFrame always puts in column 1.
                form.Children.Add(Page2Template.CreateLabel(1, 0, "DataLabelLeftStyle", SignUpResources.FirstName));
                // The last argument becomes this entry's NextEntry, chaining first name, surname,
                // e-mail, password, confirmation and card number in that order.
                form.Children.Add(Page2Template.CreateEntryFrame(1, firstNameEntry, "Parent.BindingContext.FirstName", surnameEntry));

                form.Children.Add(Page2Template.CreateLabel(2, 0, "DataLabelLeftStyle", SignUpResources.Surname));
                form.Children.Add(Page2Template.CreateEntryFrame(2, surnameEntry, "Parent.BindingContext.Surname", emailEntry));

                form.Children.Add(Page2Template.CreateLabel(3, 0, "DataLabelLeftStyle", SignUpResources.Email));
                form.Children.Add(Page2Template.CreateEntryFrame(3, emailEntry, "Parent.BindingContext.Email", passwordEntry));
                // This is set after CreateEntryFrame because that method resets Keyboard to Text;
                // setting it before the call would lose the e-mail keyboard.
                emailEntry.Keyboard = Keyboard.Email;
                // Publishes the e-mail's form to Constants.RegisterEmailValid, which the page
                // checks before asking the server about it.
                emailEntry.Behaviors.Add(new EmailValidationBehavior { EntryType = "email_reg" });

                // Set by ValidateIdentity when the server refuses the e-mail (e.g. already taken).
                var invalidEmailLabel = Page2Template.CreateLabel(4, 1, "BaseValidateStyle", null);
                // Both bindings resolve against the templated parent's Parent's binding context,
                // so the message's visibility and wording come from the view model rather than
                // from this template.
                invalidEmailLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.InvalidEmail"));
                invalidEmailLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.InvalidEmailText"));
                form.Children.Add(invalidEmailLabel);

                form.Children.Add(Page2Template.CreateLabel(5, 0, "DataLabelLeftStyle", SignUpResources.Password));
                form.Children.Add(Page2Template.CreateEntryFrame(5, passwordEntry, "Parent.BindingContext.Password", confirmPasswordEntry));
                passwordEntry.IsPassword = true;
                // Publishes the register password rule to Constants.RegisterPasswordValid, which
                // the page checks before leaving this step.
                passwordEntry.Behaviors.Add(new RegisterPasswordBehavior { EntryType = "password_reg" });

                form.Children.Add(Page2Template.CreateLabel(6, 0, "DataLabelLeftStyle", SignUpResources.ConfirmPassword));
                form.Children.Add(Page2Template.CreateEntryFrame(6, confirmPasswordEntry, "Parent.BindingContext.ConfirmPassword", cardNumberEntry));
                confirmPasswordEntry.IsPassword = true;

                // Publishes whether the confirmation matches the password to
                // Constants.RegisterConfirmPasswordValid, which the page checks before leaving this
                // step, and shows the mismatch under the confirmation.
                var comparePasswordLabel = Page2Template.CreateLabel(7, 1, "BaseValidateStyle", SignUpResources.ValidateComparePassword);
                // An empty or null confirmation counts as valid, so the message stays hidden until
                // something is typed. With password "abc", a confirmation of "" gives true, "ab"
                // gives false and shows the label, and "abc" gives true again.
                EventHandler<TextChangedEventArgs> comparePasswords = (sender, e) =>
                {
                    AppDomain.Models.Constants.RegisterConfirmPasswordValid = string.IsNullOrEmpty(confirmPasswordEntry.Text) || confirmPasswordEntry.Text == passwordEntry.Text;
                    comparePasswordLabel.IsVisible = !AppDomain.Models.Constants.RegisterConfirmPasswordValid;
                };
                // The handler is hooked to both entries because a change on either side can break
                // or restore the match, for example editing the password after a matching
                // confirmation.
                passwordEntry.TextChanged += comparePasswords;
                confirmPasswordEntry.TextChanged += comparePasswords;
                // Runs once up front to set the flag and the label's visibility before any typing;
                // the handler ignores sender and args, so nulls are fine. Both entries are still
                // empty at this point, so each build resets the shared flag to true.
                comparePasswords(null, null);
                form.Children.Add(comparePasswordLabel);

                form.Children.Add(Page2Template.CreateLabel(8, 0, "DataLabelLeftStyle", SignUpResources.CardNumber));
                // The card number is the last field, so null is passed and no NextEntry is bound.
                form.Children.Add(Page2Template.CreateEntryFrame(8, cardNumberEntry, "Parent.BindingContext.CardNumber", null));
                // Overrides the Text keyboard and the Next return key that CreateEntryFrame just
                // set, so the entry chain ends here with Done.
                cardNumberEntry.Keyboard = Keyboard.Numeric;
                cardNumberEntry.SetValue(BaseEntry.ReturnTypeProperty, EntryReturnType.Done);

                // Set by ValidateIdentity when the server refuses the card number.
                var invalidCardNoLabel = Page2Template.CreateLabel(9, 1, "BaseValidateStyle", null);
                // Mirrors the e-mail message: it sits in row 9, column 1, and takes its text and
                // visibility from the view model.
                invalidCardNoLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.InvalidCardNo"));
                invalidCardNoLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.InvalidCardNoText"));
                form.Children.Add(invalidCardNoLabel);

                scrollView.Content = form;
                root.Children.Add(scrollView);

                // Shows the templated control's own Content in the 8% bottom row, under the
                // scrolling form.
                var contentPresenter = new ContentPresenter();
                Grid.SetRow(contentPresenter, 1);
                root.Children.Add(contentPresenter);

                return root;
            }
        }

        private sealed partial class Page2Template
        {
            /// <summary>
            /// Set by SignUpStyle right after construction. FindResource searches it first; when it
            /// is null, every lookup goes straight to the application's resources.
            /// </summary>
            internal ResourceDictionary resources;

            /// <summary>
            /// Like step 1, this tree is rebuilt each time the template is applied. It also gives
            /// the root its own name scope, so the address entries and the mobile validator can be
            /// found by name from that root.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var addr1Entry = new BaseEntry();
                var addr2Entry = new BaseEntry();
                var townEntry = new BaseEntry();
                var postCodeEntry = new BaseEntry();
                // Created before the layout because the mobile entry uses it and the validity
                // label's Style binds to its IsValid.
                var mobileNoValidator = new NumberValidatorBehavior { EntryType = "mobileno_reg" };

                // Grid
                var root = new Grid
                {
                    RowSpacing = 0d,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.92, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.08, GridUnitType.Star) });

                // A fresh NameScope is made per build, so each registered name is unique within
                // it; registering the same name twice in one scope would throw.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(root, nameScope);
                RegisterEntry(nameScope, "Addr1Entry", addr1Entry);
                RegisterEntry(nameScope, "Addr2Entry", addr2Entry);
                RegisterEntry(nameScope, "TownEntry", townEntry);
                RegisterEntry(nameScope, "PostCodeEntry", postCodeEntry);
                nameScope.RegisterName("MobileNoValidator", mobileNoValidator);

                // ScrollView
                var scrollView = new ScrollView();
                Grid.SetRow(scrollView, 0);
                SetStyle(scrollView, "ScrollViewStyle");

                var form = new Grid { Padding = new Thickness(10d) };
                form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.30, GridUnitType.Star) });
                form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.70, GridUnitType.Star) });
                // Fourteen auto rows are declared; the content uses rows 0 to 11.
                for (int i = 0; i < 14; i++)
                {
                    form.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                // Header Label
                var header = new Label();
                Grid.SetColumnSpan(header, 2);
                // The header has no row set, so it takes row 0 and spans both columns, as on step
                // 1.
                SetStyle(header, "HeaderLabelStyle");
                header.Text = SignUpResources.Page2Title;
                form.Children.Add(header);

                // Address Label
                form.Children.Add(CreateLabel(1, 0, "DataLabelLeftStyle", SignUpResources.AddressLine1));
                // Addr1Entry
                form.Children.Add(CreateEntryFrame(1, addr1Entry, "Parent.BindingContext.Addr1", addr2Entry));

                // Address 2 Label
                form.Children.Add(CreateLabel(2, 0, "DataLabelLeftStyle", SignUpResources.AddressLine2));
                // Addr2Entry
                form.Children.Add(CreateEntryFrame(2, addr2Entry, "Parent.BindingContext.Addr2", townEntry));

                // TownLabel
                form.Children.Add(CreateLabel(3, 0, "DataLabelLeftStyle", SignUpResources.Town));
                // TownEntry
                form.Children.Add(CreateEntryFrame(3, townEntry, "Parent.BindingContext.Addr3", postCodeEntry));

                // PostCodeLabel
                form.Children.Add(CreateLabel(4, 0, "DataLabelLeftStyle", SignUpResources.Postcode));
                // PostCodeEntry
                form.Children.Add(CreateEntryFrame(4, postCodeEntry, "Parent.BindingContext.Addr4", null));

                // CountyLabel
                var countyLabel = CreateLabel(5, 0, "DataCountyLabelLeftStyle", SignUpResources.County);
                // The county label and picker frame both follow ShowCounties, so the whole county
                // row shows or hides together.
                countyLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.ShowCounties"));
                form.Children.Add(countyLabel);

                // CountyPicker
                var countyFrame = CreatePickerFrame(5, "CountyPicker", "Parent.BindingContext.County", true);
                countyFrame.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.ShowCounties"));
                form.Children.Add(countyFrame);

                // CountyRequiredLabel
                var countyRequiredLabel = CreateLabel(6, 1, "BaseValidateStyle", CommonResources.RequiredField);
                // The required-field text for county shows in row 6, under the picker, when the
                // view model sets CountyRequired.
                countyRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.CountyRequired"));
                form.Children.Add(countyRequiredLabel);

                // CountryLabel
                form.Children.Add(CreateLabel(7, 0, "DataLabelLeftStyle", SignUpResources.Country));
                // CountryPicker
                form.Children.Add(CreatePickerFrame(7, "CountryPicker", "Parent.BindingContext.Country", false));

                // MobileLabel
                form.Children.Add(CreateLabel(8, 0, "DataLabelLeftStyle", SignUpResources.Mobile));

                // Row 8, column 1 holds a nested grid split 35/65, with the country-code picker on
                // the left and the number entry on the right.
                var mobileStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Start,
                };
                Grid.SetRow(mobileStack, 8);
                Grid.SetColumn(mobileStack, 1);

                var mobileGrid = new Grid
                {
                    Padding = new Thickness(0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                };
                mobileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.35, GridUnitType.Star) });
                mobileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.65, GridUnitType.Star) });
                mobileGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var countryCodeLabel = new Label();
                SetStyle(countryCodeLabel, "PickerLabelStyle");
                // Shows the selected country code. The tap sits on the surrounding stack, not on
                // the label.
                countryCodeLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.CountryCode"));

                var countryCodeStack = new StackLayout();
                SetStyle(countryCodeStack, "PickerStackStyle");
                // Sends "MobileCountryPicker" as the parameter of ShowPickerCommand, the same
                // command the county and country pickers use with their own names.
                countryCodeStack.GestureRecognizers.Add(CreatePickerTap("MobileCountryPicker"));
                countryCodeStack.Children.Add(countryCodeLabel);

                var countryCodeFrame = new Frame { Padding = new Thickness(1d) };
                Grid.SetColumn(countryCodeFrame, 0);
                SetStyle(countryCodeFrame, "FrameBorder");
                countryCodeFrame.Content = countryCodeStack;
                mobileGrid.Children.Add(countryCodeFrame);

                // Built directly rather than through CreateEntryFrame, so it gets Numeric, Done
                // and an 18-character limit instead of Text, Next and 100, and it has no
                // NextEntry.
                var mobileEntry = new BaseEntry
                {
                    Keyboard = Keyboard.Numeric,
                    Placeholder = "",
                };
                mobileEntry.SetValue(BaseEntry.ReturnTypeProperty, EntryReturnType.Done);
                SetStyle(mobileEntry, "DataEntryStyle");
                mobileEntry.SetBinding(Entry.TextProperty, new TemplateBinding("Parent.BindingContext.MobileNumber"));
                mobileEntry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 18 });
                // The same validator instance the row 9 label binds to, so its IsValid drives that
                // label's style.
                mobileEntry.Behaviors.Add(mobileNoValidator);

                var mobileNumberFrame = new Frame { Padding = new Thickness(1d) };
                Grid.SetColumn(mobileNumberFrame, 1);
                SetStyle(mobileNumberFrame, "FrameBorder");
                mobileNumberFrame.Content = mobileEntry;
                mobileGrid.Children.Add(mobileNumberFrame);

                mobileStack.Children.Add(mobileGrid);
                form.Children.Add(mobileStack);

                var mobileValidLabel = new Label();
                // Row 9 sits directly under the mobile row.
                Grid.SetRow(mobileValidLabel, 9);
                Grid.SetColumn(mobileValidLabel, 1);
                // The style of this label comes from the validator's IsValid through the
                // ValidateMobileLabel converter looked up in this dictionary; if that
                // resource is missing the converter is null and IsValid is passed to Style
                // unconverted.
                mobileValidLabel.SetBinding(VisualElement.StyleProperty, new Binding(
                    "IsValid",
                    converter: (IValueConverter)FindResource("ValidateMobileLabel"),
                    source: mobileNoValidator));
                form.Children.Add(mobileValidLabel);

                var invalidMobileLabel = new Label();
                Grid.SetRow(invalidMobileLabel, 10);
                Grid.SetColumn(invalidMobileLabel, 1);
                // Row 10 holds a second, view-model-driven message that is separate from the
                // validator-styled label in row 9.
                invalidMobileLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.InvalidMobile"));
                SetStyle(invalidMobileLabel, "BaseValidateStyle");
                invalidMobileLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.InvalidMobileText"));
                form.Children.Add(invalidMobileLabel);

                // Row 11 shows the required-field text when MobileCountryRequired is set.
                var mobileCountryRequiredLabel = CreateLabel(11, 1, "BaseValidateStyle", CommonResources.RequiredField);
                mobileCountryRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.MobileCountryRequired"));
                form.Children.Add(mobileCountryRequiredLabel);

                scrollView.Content = form;
                root.Children.Add(scrollView);

                var contentPresenter = new ContentPresenter();
                Grid.SetRow(contentPresenter, 1);
                root.Children.Add(contentPresenter);

                return root;
            }

            /// <summary>
            /// Registers the entry under the given name and reuses that name as its StyleId only
            /// when no StyleId was set; an existing StyleId is kept.
            /// </summary>
            private static void RegisterEntry(INameScope nameScope, string name, BaseEntry entry)
            {
                nameScope.RegisterName(name, entry);
                if (entry.StyleId == null)
                {
                    entry.StyleId = name;
                }
            }

            /// <summary>
            /// Binds Style as a dynamic resource: the key is resolved through the element's
            /// resource lookup once the element is in a tree, and the style follows later
            /// replacements of that resource. Callers therefore need no dictionary reference.
            /// </summary>
            internal static void SetStyle(Element element, string key)
            {
                element.SetDynamicResource(VisualElement.StyleProperty, key);
            }

            /// <summary>
            /// Looks in this dictionary first, then the application resources. Returns null when
            /// neither holds the key.
            /// </summary>
            private object FindResource(string key)
            {
                // A failed TryGetValue leaves value null. The null-conditional chain skips the
                // second lookup when there is no current application or no resource dictionary, so
                // null falls through to the return.
                object value = null;
                if (resources != null && resources.TryGetValue(key, out value))
                {
                    return value;
                }
                Application.Current?.Resources?.TryGetValue(key, out value);
                return value;
            }

            /// <summary>
            /// Text may be null for labels whose text is bound afterwards.
            /// </summary>
            internal static Label CreateLabel(int row, int column, string styleKey, string text)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                SetStyle(label, styleKey);
                label.Text = text;
                return label;
            }

            /// <summary>
            /// Wraps the entry in a bordered frame in column 1 of the given row and binds its text
            /// to textPath. It also sets a Text keyboard, a Next return key and a 100-character
            /// limit, so callers must change the keyboard or return type only after this call.
            /// </summary>
            internal static Frame CreateEntryFrame(int row, BaseEntry entry, string textPath, BaseEntry nextEntry)
            {
                var frame = new Frame();
                Grid.SetRow(frame, row);
                Grid.SetColumn(frame, 1);
                SetStyle(frame, "FrameBorder");

                var stack = new StackLayout();
                Grid.SetRow(stack, row);
                Grid.SetColumn(stack, 1);
                SetStyle(stack, "DataEntryStackStyle");

                entry.Keyboard = Keyboard.Text;
                if (nextEntry != null)
                {
                    // The "." path binds NextEntry to the nextEntry object itself, not to one of
                    // its properties.
                    entry.SetBinding(BaseEntry.NextEntryProperty, new Binding(".", source: nextEntry));
                }
                entry.Placeholder = "";
                entry.SetValue(BaseEntry.ReturnTypeProperty, EntryReturnType.Next);
                SetStyle(entry, "DataEntryStyle");
                entry.SetBinding(Entry.TextProperty, new TemplateBinding(textPath));
                entry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 100 });

                stack.Children.Add(entry);
                frame.Content = stack;
                return frame;
            }

            /// <summary>
            /// Builds a picker field with no text input: a label bound to textPath inside a
            /// tappable stack whose tap runs ShowPickerCommand with pickerName. Passing false for
            /// isEnabled disables that stack.
            /// </summary>
            private static Frame CreatePickerFrame(int row, string pickerName, string textPath, bool isEnabled)
            {
                var frame = new Frame();
                Grid.SetRow(frame, row);
                Grid.SetColumn(frame, 1);
                SetStyle(frame, "FrameBorder");

                var stack = new StackLayout();
                Grid.SetRow(stack, row);
                Grid.SetColumn(stack, 1);
                SetStyle(stack, "DataEntryStackStyle");

                var pickerStack = new StackLayout();
                SetStyle(pickerStack, "PickerStackStyle");
                if (!isEnabled)
                {
                    pickerStack.IsEnabled = false;
                }
                pickerStack.GestureRecognizers.Add(CreatePickerTap(pickerName));

                var pickerLabel = new Label();
                SetStyle(pickerLabel, "PickerLabelStyle");
                pickerLabel.SetBinding(Label.TextProperty, new TemplateBinding(textPath));

                pickerStack.Children.Add(pickerLabel);
                stack.Children.Add(pickerStack);
                frame.Content = stack;
                return frame;
            }

            /// <summary>
            /// The command comes from the view model through the template binding, and pickerName
            /// is passed as its parameter.
            /// </summary>
            private static TapGestureRecognizer CreatePickerTap(string pickerName)
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
                tap.CommandParameter = pickerName;
                return tap;
            }
        }

        /// <summary>
        /// Builds step 3: date of birth, gender, contact preferences and terms. Each style is
        /// resolved once through FindResource instead of as a dynamic resource.
        /// </summary>
        private sealed class Page3Template
        {
            /// <summary>
            /// The dictionary handed in by SignUpStyle. If it is null, only the application
            /// resources are searched.
            /// </summary>
            private readonly ResourceDictionary resources;

            internal Page3Template(ResourceDictionary resources)
            {
                this.resources = resources;
            }

            /// <summary>
            /// Rebuilt each time the template is applied. Styles are read once here, so replacing a
            /// resource later doesn't restyle an existing page, and a missing key or a non-Style
            /// value leaves that element's Style null.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new Grid
                {
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.92, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.08, GridUnitType.Star) });

                var scrollView = new ScrollView();
                Grid.SetRow(scrollView, 0);
                // The as-cast gives null when the key is missing or holds something other than a
                // Style, so the element stays unstyled instead of throwing.
                scrollView.Style = FindResource("ScrollViewStyle") as Style;

                var form = new Grid { Padding = new Thickness(10) };
                form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
                form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
                // Nine auto rows, 0 to 8, are declared; row 6 gets no child.
                for (int row = 0; row < 9; row++)
                {
                    form.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                // Header
                var titleLabel = new Label();
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumnSpan(titleLabel, 2);
                titleLabel.Style = FindResource("HeaderLabelStyle") as Style;
                titleLabel.Text = SignUpResources.Page3Title;
                form.Children.Add(titleLabel);

                // Date of birth
                var dateOfBirthLabel = new Label();
                Grid.SetRow(dateOfBirthLabel, 1);
                Grid.SetColumn(dateOfBirthLabel, 0);
                dateOfBirthLabel.Style = FindResource("DataLabelLeftStyle") as Style;
                dateOfBirthLabel.Text = SignUpResources.DateOfBirth;
                form.Children.Add(dateOfBirthLabel);

                var dateOfBirthFrame = new Frame();
                Grid.SetRow(dateOfBirthFrame, 1);
                Grid.SetColumn(dateOfBirthFrame, 1);
                dateOfBirthFrame.Style = FindResource("FrameBorder") as Style;

                var dateOfBirthEntryStack = new StackLayout();
                Grid.SetRow(dateOfBirthEntryStack, 1);
                Grid.SetColumn(dateOfBirthEntryStack, 1);
                dateOfBirthEntryStack.Style = FindResource("DataEntryStackStyle") as Style;

                var dateOfBirthPickerStack = new StackLayout();
                dateOfBirthPickerStack.Style = FindResource("PickerStackStyle") as Style;

                var dateOfBirthPickerGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
                dateOfBirthPickerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The value column (Star, weight 1) and the clear-icon column (0.12 star) share
                // the width 1 : 0.12, so 224 units give 200 and 24.
                dateOfBirthPickerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.12, GridUnitType.Star) });

                var dateOfBirthValueLabel = new Label();
                Grid.SetColumn(dateOfBirthValueLabel, 0);
                dateOfBirthValueLabel.Style = FindResource("PickerLabelStyle") as Style;
                dateOfBirthValueLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.DateOfBirth"));
                // Only the value label opens DOBPicker; the clear icon beside it has its own tap.
                var dateOfBirthTap = new TapGestureRecognizer();
                dateOfBirthTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
                dateOfBirthTap.CommandParameter = "DOBPicker";
                dateOfBirthValueLabel.GestureRecognizers.Add(dateOfBirthTap);
                dateOfBirthPickerGrid.Children.Add(dateOfBirthValueLabel);

                var clearDateOfBirthImage = new Image();
                Grid.SetColumn(clearDateOfBirthImage, 1);
                // Visibility comes from DateOfBirth through the PickerRequiredLabel converter. If
                // that resource is missing, the converter is null and the raw DateOfBirth value is
                // handed to IsVisible.
                clearDateOfBirthImage.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.DateOfBirth", converter: FindResource("PickerRequiredLabel") as IValueConverter));
                clearDateOfBirthImage.Source = "Icon_CancelButton.png";
                var clearDateOfBirthTap = new TapGestureRecognizer();
                // Tapping the icon runs the view model's CleanDateOfBirthPicker command.
                clearDateOfBirthTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.CleanDateOfBirthPicker"));
                clearDateOfBirthImage.GestureRecognizers.Add(clearDateOfBirthTap);
                dateOfBirthPickerGrid.Children.Add(clearDateOfBirthImage);

                dateOfBirthPickerStack.Children.Add(dateOfBirthPickerGrid);
                dateOfBirthEntryStack.Children.Add(dateOfBirthPickerStack);
                dateOfBirthFrame.Content = dateOfBirthEntryStack;
                form.Children.Add(dateOfBirthFrame);

                var dateOfBirthRequiredLabel = new Label();
                Grid.SetRow(dateOfBirthRequiredLabel, 2);
                Grid.SetColumn(dateOfBirthRequiredLabel, 1);
                // The required-field message in row 2 follows DOBRequired.
                dateOfBirthRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.DOBRequired"));
                dateOfBirthRequiredLabel.Style = FindResource("BaseValidateStyle") as Style;
                dateOfBirthRequiredLabel.Text = CommonResources.RequiredField;
                form.Children.Add(dateOfBirthRequiredLabel);

                // Gender
                var genderLabel = new Label();
                Grid.SetRow(genderLabel, 3);
                Grid.SetColumn(genderLabel, 0);
                genderLabel.Style = FindResource("DataLabelLeftStyle") as Style;
                genderLabel.Text = SignUpResources.Gender;
                form.Children.Add(genderLabel);

                var genderFrame = new Frame();
                Grid.SetRow(genderFrame, 3);
                Grid.SetColumn(genderFrame, 1);
                genderFrame.Style = FindResource("FrameBorder") as Style;

                var genderEntryStack = new StackLayout();
                Grid.SetRow(genderEntryStack, 4);
                Grid.SetColumn(genderEntryStack, 1);
                genderEntryStack.Style = FindResource("DataEntryStackStyle") as Style;

                var genderPickerStack = new StackLayout();
                genderPickerStack.Style = FindResource("PickerStackStyle") as Style;
                var genderTap = new TapGestureRecognizer();
                genderTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
                // Here the tap sits on the whole picker stack, so a tap anywhere in the gender
                // field opens GenderPicker.
                genderTap.CommandParameter = "GenderPicker";
                genderPickerStack.GestureRecognizers.Add(genderTap);

                var genderValueLabel = new Label();
                genderValueLabel.Style = FindResource("PickerLabelStyle") as Style;
                genderValueLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.Gendertext"));
                genderPickerStack.Children.Add(genderValueLabel);

                genderEntryStack.Children.Add(genderPickerStack);
                genderFrame.Content = genderEntryStack;
                form.Children.Add(genderFrame);

                var genderRequiredLabel = new Label();
                Grid.SetRow(genderRequiredLabel, 4);
                Grid.SetColumn(genderRequiredLabel, 1);
                genderRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.GenderRequired"));
                genderRequiredLabel.Style = FindResource("BaseValidateStyle") as Style;
                genderRequiredLabel.Text = CommonResources.RequiredField;
                form.Children.Add(genderRequiredLabel);

                // Contact preferences
                var contactByLabel = new Label();
                Grid.SetRow(contactByLabel, 5);
                Grid.SetColumn(contactByLabel, 0);
                contactByLabel.HorizontalOptions = LayoutOptions.Start;
                contactByLabel.Style = FindResource("DataLabelLeftStyle") as Style;
                contactByLabel.Text = SignUpResources.ContactBy;
                contactByLabel.VerticalOptions = LayoutOptions.Start;
                form.Children.Add(contactByLabel);

                var contactByStack = new StackLayout();
                Grid.SetRow(contactByStack, 5);
                Grid.SetColumn(contactByStack, 1);

                var contactByGrid = new Grid();
                // The columns split 10/70/20: an empty lead, the option text, then the checkbox.
                // Only rows 0 to 2 of the five get options.
                contactByGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) });
                contactByGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
                contactByGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
                for (int row = 0; row < 5; row++)
                {
                    contactByGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                // Each option binds its checkbox to a separate view-model flag, so the checkboxes
                // don't depend on one another.
                AddContactOption(contactByGrid, 0, SignUpResources.ContactByEmail, "Parent.BindingContext.ContactByEmail");
                AddContactOption(contactByGrid, 1, SignUpResources.ContactBySms, "Parent.BindingContext.ContactBySMS");
                AddContactOption(contactByGrid, 2, SignUpResources.ContactByInApp, "Parent.BindingContext.ContactByInApp");

                contactByStack.Children.Add(contactByGrid);
                form.Children.Add(contactByStack);

                // Terms and conditions
                var termsLabel = new Label();
                Grid.SetRow(termsLabel, 7);
                Grid.SetColumn(termsLabel, 0);
                // The terms text spans both columns of row 7 and shares that row with the checkbox
                // stack in column 1, whose checkbox is aligned End so it sits at the right.
                Grid.SetColumnSpan(termsLabel, 2);
                termsLabel.Style = FindResource("DataLabelLeftStyle") as Style;
                termsLabel.Text = SignUpResources.CheckTAndC;
                form.Children.Add(termsLabel);

                var termsStack = new StackLayout();
                Grid.SetRow(termsStack, 7);
                Grid.SetColumn(termsStack, 1);
                var termsCheckbox = new CustomCheckbox();
                termsCheckbox.SetBinding(CustomCheckbox.CheckedProperty, new TemplateBinding("Parent.BindingContext.TAndCAgree"));
                termsCheckbox.HorizontalOptions = LayoutOptions.End;
                termsCheckbox.Style = FindResource("ImageCheckbox") as Style;
                termsStack.Children.Add(termsCheckbox);
                form.Children.Add(termsStack);

                var termsButton = new Button();
                Grid.SetRow(termsButton, 8);
                Grid.SetColumn(termsButton, 0);
                Grid.SetColumnSpan(termsButton, 2);
                termsButton.SetBinding(Button.CommandProperty, new TemplateBinding("Parent.BindingContext.TAndCCommand"));
                // TAndCButtonStyle is added as an empty style by SignUpStyle, so FindResource
                // finds it in this dictionary before looking in the application's resources.
                termsButton.Style = FindResource("TAndCButtonStyle") as Style;
                termsButton.Text = SignUpResources.TAndC;
                form.Children.Add(termsButton);

                scrollView.Content = form;
                root.Children.Add(scrollView);

                // Shows the templated control's own Content in the 8% bottom row, as on the other
                // two steps.
                var presenter = new ContentPresenter();
                Grid.SetRow(presenter, 1);
                root.Children.Add(presenter);

                return root;
            }

            /// <summary>
            /// Puts one labelled checkbox in the given row of the contact grid: the text in column
            /// 1 and the checkbox, bound to checkedPath, in column 2.
            /// </summary>
            private void AddContactOption(Grid grid, int row, string text, string checkedPath)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                label.Style = FindResource("CheckLabelStyle") as Style;
                label.Text = text;
                grid.Children.Add(label);

                var checkbox = new CustomCheckbox();
                Grid.SetRow(checkbox, row);
                Grid.SetColumn(checkbox, 2);
                checkbox.SetBinding(CustomCheckbox.CheckedProperty, new TemplateBinding(checkedPath));
                checkbox.Style = FindResource("ImageCheckbox") as Style;
                grid.Children.Add(checkbox);
            }

            /// <summary>
            /// Uses the same order as Page2Template's lookup: this dictionary first, then the
            /// application resources, each behind explicit null checks. It returns null when
            /// neither holds the key, which the callers' as-casts turn into a null Style.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (resources != null && resources.TryGetValue(key, out value))
                {
                    return value;
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                return null;
            }
        }
    }
}
