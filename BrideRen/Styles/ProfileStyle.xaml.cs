/*
 * Builds a resource dictionary in code: styles, per-platform font sizes, validation converters and
 * control templates for a multi-page profile editor. The constructor fills the dictionary in a
 * fixed order. Each style reads the values it needs through FindResource, which checks the entries
 * already added here and then the application's resources, so a key must exist before it is read.
 * Pages 1 to 3 get templates whose factories build a fresh view tree each time the template is
 * applied: a scrolling form in the upper 92 percent of a grid and a ContentPresenter for the
 * page's own content below it. The nested page builders receive this dictionary in parentValues,
 * so their lookups see its entries before the application's. Form controls bind through
 * TemplateBinding paths starting with Parent.BindingContext, so their data and commands come from
 * the binding context of the templated view's parent.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using AppDomain.Behaviours;
using AppDomain.Controls;
using AppDomain.Converters;
using BrideRen;
using BrideRen.Resources;
using ReturnType = AppDomain.Controls.ReturnType;

namespace BrideRen.Styles
{
    /// <summary>
    /// Represents a dictionary of resource items.
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Styles\\ProfileStyle.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileStyle : ResourceDictionary
    {
        /// <summary>
        /// Instantiated directly (e.g. merged in Profile.xaml), so XAML must load here.
        /// </summary>
        public ProfileStyle()
        {
            // Must run before anything reads the dictionary, since it adds every entry. A
            // KeyNotFoundException here means FindResource met a key that is in neither this
            // dictionary nor Application.Current.Resources at construction time.
            InitializeComponent();
        }

        /// <summary>
        /// One shared template holding only a ContentPresenter, used for pages 0 and 4 so their
        /// content appears with no surrounding layout. A single instance is enough because its
        /// factory builds a new presenter on each use.
        /// </summary>
        private static readonly ControlTemplate ContentPresenterTemplate =
            new ControlTemplate(() => new ContentPresenter());

        /// <summary>
        /// The order of Add calls matters, because FindResource only sees what has been added so
        /// far. FontSizeNav is added before LabelNavStyle and FontSizeHeader before
        /// HeaderLabelStyle, which read them. Keys not added here must already be in the
        /// application's resources: MainColor, LargeFontSize, ActivityIndicatorColor, AccentColor,
        /// DefaultFontFamily, DefaultFontFamilyBold, GrayTextColor and BaseValidateStyle. Named
        /// sizes from Device.GetNamedSize are fixed once, when each style is built.
        /// ValidateMandatoryLabel and ValidateRequiredLabel get separate converter instances
        /// carrying the same text.
        /// </summary>
        private void InitializeComponent()
        {
            Add("ProfilePageStyle", new Style(typeof(ContentPage)));

            Add("Page0Template", ContentPresenterTemplate);
            Add("Page1Template", new ControlTemplate(LoadPage1Template));
            Add("Page2Template", new ControlTemplate(LoadPage2Template));
            Add("Page3Template", new ControlTemplate(LoadPage3Template));
            Add("Page4Template", ContentPresenterTemplate);

            var imageCheckbox = new Style(typeof(Image));
            imageCheckbox.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 25d });
            imageCheckbox.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 25d });
            imageCheckbox.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            Add("ImageCheckbox", imageCheckbox);

            var imageNavPrevStyle = new Style(typeof(Image));
            imageNavPrevStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
            imageNavPrevStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 24d });
            imageNavPrevStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5, 0, 0, 0) });
            imageNavPrevStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            Add("ImageNavPrevStyle", imageNavPrevStyle);

            var imageNavNextStyle = new Style(typeof(Image));
            imageNavNextStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
            imageNavNextStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 24d });
            imageNavNextStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 5, 0) });
            imageNavNextStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            Add("ImageNavNextStyle", imageNavNextStyle);

            var imageNavUpdateStyle = new Style(typeof(Image));
            imageNavUpdateStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 35d });
            imageNavUpdateStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 92d });
            imageNavUpdateStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 5, 0) });
            Add("ImageNavUpdateStyle", imageNavUpdateStyle);

            var profileButtonStyle = new Style(typeof(Button));
            profileButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 0d });
            profileButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = FindResource("MainColor") });
            profileButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = FindResource("LargeFontSize") });
            profileButtonStyle.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
            Add("ProfileButtonStyle", profileButtonStyle);

            var labelSpinnerStyle = new Style(typeof(Label));
            labelSpinnerStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("ActivityIndicatorColor") });
            labelSpinnerStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 15d });
            labelSpinnerStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            labelSpinnerStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            labelSpinnerStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            Add("LabelSpinnerStyle", labelSpinnerStyle);

            var fontSizeNav = new OnPlatform<double>();
            fontSizeNav.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = 14d });
            fontSizeNav.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = 16d });
            Add("FontSizeNav", fontSizeNav);

            var labelNavStyle = new Style(typeof(Label));
            labelNavStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("MainColor") });
            labelNavStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeNav") });
            labelNavStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("DefaultFontFamilyBold") });
            labelNavStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            Add("LabelNavStyle", labelNavStyle);

            var labelNavSaveStyle = new Style(typeof(Label));
            labelNavSaveStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("MainColor") });
            labelNavSaveStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeNav") });
            labelNavSaveStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("DefaultFontFamilyBold") });
            labelNavSaveStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 10, 0) });
            labelNavSaveStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            Add("LabelNavSaveStyle", labelNavSaveStyle);

            var labelNavTitleStyle = new Style(typeof(Label));
            labelNavTitleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("AccentColor") });
            labelNavTitleStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            labelNavTitleStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("DefaultFontFamilyBold") });
            labelNavTitleStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            Add("LabelNavTitleStyle", labelNavTitleStyle);

            var pickerLabelStyle = new Style(typeof(Label));
            pickerLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            pickerLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            pickerLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            pickerLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            pickerLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            Add("PickerLabelStyle", pickerLabelStyle);

            var dataLabelStyle = new Style(typeof(Label));
            dataLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("GrayTextColor") });
            dataLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            dataLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("DefaultFontFamily") });
            dataLabelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            dataLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            dataLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            dataLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            dataLabelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
            dataLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
            Add("DataLabelStyle", dataLabelStyle);

            var dataLabelLeftStyle = new Style(typeof(Label));
            dataLabelLeftStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("GrayTextColor") });
            dataLabelLeftStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            dataLabelLeftStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("DefaultFontFamily") });
            dataLabelLeftStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            dataLabelLeftStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            dataLabelLeftStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
            dataLabelLeftStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            Add("DataLabelLeftStyle", dataLabelLeftStyle);

            var fontSizeHeader = new OnPlatform<double>();
            fontSizeHeader.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = 12d });
            fontSizeHeader.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = 16d });
            Add("FontSizeHeader", fontSizeHeader);

            var headerLabelStyle = new Style(typeof(Label));
            headerLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("MainColor") });
            headerLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeHeader") });
            headerLabelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            headerLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            headerLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("DefaultFontFamilyBold") });
            headerLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            headerLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5, 5, 5, 5) });
            Add("HeaderLabelStyle", headerLabelStyle);

            var checkLabelStyle = new Style(typeof(Label));
            checkLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            checkLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            Add("CheckLabelStyle", checkLabelStyle);

            var dataEntryStyle = new Style(typeof(Entry));
            dataEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            dataEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Entry)) });
            dataEntryStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            dataEntryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
            Add("DataEntryStyle", dataEntryStyle);

            var stackPrevNavStyle = new Style(typeof(StackLayout));
            stackPrevNavStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            stackPrevNavStyle.Setters.Add(new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal });
            stackPrevNavStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            stackPrevNavStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            Add("StackPrevNavStyle", stackPrevNavStyle);

            var stackNextNavStyle = new Style(typeof(StackLayout));
            stackNextNavStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            stackNextNavStyle.Setters.Add(new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal });
            stackNextNavStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            stackNextNavStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            Add("StackNextNavStyle", stackNextNavStyle);

            var dataEntryStackStyle = new Style(typeof(StackLayout));
            dataEntryStackStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(1, 1, 1, 1) });
            dataEntryStackStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            Add("DataEntryStackStyle", dataEntryStackStyle);

            var pickerStackStyle = new Style(typeof(StackLayout));
            pickerStackStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            pickerStackStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(5, 5, 5, 5) });
            pickerStackStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            pickerStackStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            Add("PickerStackStyle", pickerStackStyle);

            var scrollViewStyle = new Style(typeof(ScrollView));
            scrollViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            scrollViewStyle.Setters.Add(new Setter { Property = ScrollView.OrientationProperty, Value = ScrollOrientation.Vertical });
            scrollViewStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            scrollViewStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(20, 5, 20, 5) });
            Add("ScrollViewStyle", scrollViewStyle);

            Add("ValidateEmailLabel", CreateValidationConverter(CommonResources.ValidateEmailLabel));
            Add("ValidatePasswordLabel", CreateValidationConverter(CommonResources.ValidatePasswordLabel));
            Add("ValidateComparePasswordLabel", CreateValidationConverter(SignUpResources.ValidateComparePassword));
            Add("ValidateMandatoryLabel", CreateValidationConverter(CommonResources.RequiredField));
            Add("ValidateRequiredLabel", CreateValidationConverter(CommonResources.RequiredField));
            Add("ValidateMobileLabel", CreateValidationConverter(SignUpResources.ValidateMobile));
            Add("PickerRequiredLabel", new VisibleIfNotEmptyStringConverter());
        }

        /// <summary>
        /// Factory for page 1, called by the ControlTemplate each time the template is applied.
        /// Passing this dictionary as the only parent lets the builder resolve keys such as
        /// DataEntryStyle here before falling back to the application.
        /// </summary>
        private object LoadPage1Template() => new Page1Template { parentValues = new object[] { this } }.LoadDataTemplate();

        /// <summary>
        /// Same as page 1, except that the page 2 builder returns null instead of throwing when a
        /// style key cannot be found.
        /// </summary>
        private object LoadPage2Template() => new Page2Template { parentValues = new object[] { this } }.LoadDataTemplate();

        /// <summary>
        /// Page 3 is built by a method of this class, so its lookups go straight through
        /// FindResource.
        /// </summary>
        private object LoadPage3Template() => CreateProfilePage3Template();

        /// <summary>
        /// Creates a converter for binding a label's Style to a validator's IsValid: true selects a
        /// hidden style, false a visible style whose text is the message. For example, with
        /// ValidateRequiredLabel, IsValid false shows the RequiredField text under the entry, and
        /// IsValid true hides the label.
        /// </summary>
        private BooleanToObjectConverter<Style> CreateValidationConverter(string message)
        {
            // BaseValidateStyle is not defined in this dictionary, so it has to come from the
            // application's resources or construction fails here.
            var invalidStyle = new Style(typeof(Label)) { BasedOn = (Style)FindResource("BaseValidateStyle") };
            invalidStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = message });
            invalidStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });

            // Both states derive from the same base style, so they share its look and differ only
            // in text and visibility.
            var validStyle = new Style(typeof(Label)) { BasedOn = (Style)FindResource("BaseValidateStyle") };
            validStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });

            // BooleanToObjectConverter maps false to FalseObject and true to TrueObject.
            return new BooleanToObjectConverter<Style> { FalseObject = invalidStyle, TrueObject = validStyle };
        }

        /// <summary>
        /// Resolves a key as a static lookup would at this point of construction: this dictionary
        /// first, then the application's resources. It throws KeyNotFoundException when neither has
        /// the key, including when Application.Current is null.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (!TryGetValue(key, out value)
                && (Application.Current == null || !Application.Current.Resources.TryGetValue(key, out value)))
            {
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }

            // OnPlatform values are unwrapped so setters receive a plain double. Through the
            // implicit conversion to the current platform's value, FontSizeNav gives 14 on iOS and
            // 16 on Android.
            if (value is OnPlatform<double> platformValue)
            {
                return (double)platformValue;
            }

            // Any other value is returned as stored. Callers cast it, so a key holding an
            // unexpected type fails with InvalidCastException at the caller's cast.
            return value;
        }

        /// <summary>
        /// Fills this dictionary by parsing the XAML associated with this type at runtime through
        /// LoadFromXaml.
        /// </summary>
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::BrideRen.Styles.ProfileStyle));
        }

        /// <summary>
        /// Builds page 3: a header, a contact-preference block with three checkbox rows, and a
        /// rounded delete-account area that runs DeleteMyAccountCommand from the parent's binding
        /// context. Every style resolves through FindResource, and this runs when the template is
        /// applied, after the constructor has added all entries.
        /// </summary>
        private Grid CreateProfilePage3Template()
        {
            // Star rows share the height in the ratio 0.92 to 0.08, so on an 800-unit page the
            // scrolling form gets 736 and the presenter below it 64.
            var root = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0.92, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(0.08, GridUnitType.Star) }
                }
            };

            var scrollView = new ScrollView { Style = (Style)FindResource("ScrollViewStyle") };
            Grid.SetRow(scrollView, 0);

            // Two columns split 35/65. Of the five auto rows, only rows 0, 2 and 4 receive
            // children, so rows 1 and 3 have no content to size them.
            var content = new Grid
            {
                Padding = new Thickness(5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.35, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.65, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var headerLabel = new Label
            {
                Style = (Style)FindResource("HeaderLabelStyle"),
                Text = ProfileResources.Page3Title
            };
            Grid.SetRow(headerLabel, 0);
            // The header spans both columns of row 0.
            Grid.SetColumnSpan(headerLabel, 2);
            content.Children.Add(headerLabel);

            // The local HorizontalOptions and VerticalOptions override the style's
            // CenterAndExpand. This keeps the caption at the top-left of its cell, beside the
            // first option.
            var contactByLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)FindResource("DataLabelLeftStyle"),
                Text = SignUpResources.ContactBy,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(contactByLabel, 2);
            Grid.SetColumn(contactByLabel, 0);
            content.Children.Add(contactByLabel);

            // The stack sits in the right column of row 2 and only wraps the options grid.
            var contactStack = new StackLayout();
            Grid.SetRow(contactStack, 2);
            Grid.SetColumn(contactStack, 1);

            // Column 0 (10%) stays empty as an indent, captions take column 1 (70%) and checkboxes
            // column 2 (20%). Three of the five auto rows are filled.
            var contactGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Each option binds a checkbox to a flag on the parent's binding context. The row
            // argument orders them email, SMS, in-app.
            AddContactOption(contactGrid, 0, "Parent.BindingContext.ContactByEmail", SignUpResources.ContactByEmail);
            AddContactOption(contactGrid, 1, "Parent.BindingContext.ContactBySMS", SignUpResources.ContactBySms);
            AddContactOption(contactGrid, 2, "Parent.BindingContext.ContactByInApp", SignUpResources.ContactByInApp);

            contactStack.Children.Add(contactGrid);
            content.Children.Add(contactStack);

            // The frame is bordered in MainColor, pushed 40 units below the contact block and
            // spans both columns of row 4. MainColor is cast to Color here, so that resource has
            // to hold a Color.
            var deleteFrame = new Frame
            {
                Margin = new Thickness(0, 40, 0, 0),
                Padding = new Thickness(2),
                BackgroundColor = Color.Transparent,
                BorderColor = (Color)FindResource("MainColor"),
                CornerRadius = 10f,
                HasShadow = false,
                HeightRequest = 40
            };
            Grid.SetRow(deleteFrame, 4);
            Grid.SetColumn(deleteFrame, 0);
            Grid.SetColumnSpan(deleteFrame, 2);

            // The tap recognizer sits on the frame, so a tap anywhere inside the border runs the
            // bound command.
            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.DeleteMyAccountCommand"));
            deleteFrame.GestureRecognizers.Add(deleteTap);

            // Columns split 20/60/20: the icon on the left, the caption centred in the middle, and
            // the right column empty to balance the icon.
            var deleteGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) }
                }
            };

            var deleteImage = new Image
            {
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("Menu_Delete.png"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 24
            };
            Grid.SetColumn(deleteImage, 0);
            deleteGrid.Children.Add(deleteImage);

            // The local TextColor and HorizontalTextAlignment override DataLabelStyle's gray text
            // and End alignment.
            var deleteLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource("DataLabelStyle"),
                Text = ProfileResources.DeleteMyAccountTitle,
                TextColor = (Color)FindResource("MainColor")
            };
            Grid.SetColumn(deleteLabel, 1);
            deleteGrid.Children.Add(deleteLabel);

            deleteFrame.Content = deleteGrid;
            content.Children.Add(deleteFrame);

            scrollView.Content = content;
            root.Children.Add(scrollView);

            // The presenter in the lower row shows the templated page's own Content beneath the
            // scrolling form.
            var presenter = new ContentPresenter();
            Grid.SetRow(presenter, 1);
            root.Children.Add(presenter);

            return root;
        }

        /// <summary>
        /// Adds one option row to grid: a checkbox in column 2 bound by TemplateBinding to
        /// checkedPath, and its caption in column 1 of the same row. Styles are looked up on each
        /// call, returning the same Style objects from the dictionary.
        /// </summary>
        private void AddContactOption(Grid grid, int row, string checkedPath, string text)
        {
            var checkbox = new CustomCheckbox
            {
                Style = (Style)FindResource("ImageCheckbox")
            };
            Grid.SetRow(checkbox, row);
            Grid.SetColumn(checkbox, 2);
            checkbox.SetBinding(CustomCheckbox.CheckedProperty, new TemplateBinding(checkedPath));
            grid.Children.Add(checkbox);

            var label = new Label
            {
                Style = (Style)FindResource("CheckLabelStyle"),
                Text = text
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            grid.Children.Add(label);
        }

#pragma warning disable
		private sealed partial class Page1Template
		{
			/// <summary>
			/// Sources searched in order before the application's resources. ProfileStyle sets it
			/// to an array holding itself.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Builds page 1, the personal-details form. Entries and behaviors are created first so
			/// they can be registered in the name scope and cross-referenced before they are
			/// configured. The form uses 11 auto rows: the header in row 0, fields in rows 1, 3, 5,
			/// 7 and 9, and each field's messages in the row below it.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var surnameEntry = new BaseEntry();
				var requiredSurname = new RegisterRequiredBehavior { RegistrationItemId = (int)AppDomain.Models.RegistrationEnum.Surname };
				var firstNameEntry = new BaseEntry();
				var requiredFirstName = new RegisterRequiredBehavior { RegistrationItemId = (int)AppDomain.Models.RegistrationEnum.FirstName };
				var mobileNoValidator = new NumberValidatorBehavior { EntryType = "mobileno_pro" };

				var rootGrid = new Grid
				{
					RowSpacing = 0,
					VerticalOptions = LayoutOptions.FillAndExpand
				};

				// The name scope on the root grid makes these objects findable by name within the
				// template's tree. StyleId is also set to the registered name for the two entries.
				var nameScope = new NameScope();
				NameScope.SetNameScope(rootGrid, nameScope);
				((INameScope)nameScope).RegisterName("FirtNameEntry", firstNameEntry);
				firstNameEntry.StyleId = "FirtNameEntry";
				((INameScope)nameScope).RegisterName("RequiredFirstName", requiredFirstName);
				((INameScope)nameScope).RegisterName("SurnameEntry", surnameEntry);
				surnameEntry.StyleId = "SurnameEntry";
				((INameScope)nameScope).RegisterName("RequiredSurname", requiredSurname);
				((INameScope)nameScope).RegisterName("MobileNoValidator", mobileNoValidator);

				// Same 92/8 split as the other pages: the form above, the page's own content
				// below.
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.92, GridUnitType.Star) });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.08, GridUnitType.Star) });

				var scrollView = new ScrollView { Style = (Style)FindStaticResource("ScrollViewStyle") };
				Grid.SetRow(scrollView, 0);

				var contentStack = new StackLayout();
				// The whole form area hides while the parent's context reports busy.
				contentStack.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.IsNotBusy"));

				// Empty state
				var emptyStack = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
				// The empty-state message and the form below toggle on IsEmpty and IsNotEmpty, so
				// only one shows when the context keeps those flags opposite.
				emptyStack.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.IsEmpty"));
				var emptyLabel = new Label { Style = (Style)FindStaticResource("EmptyTextStyle") };
				emptyLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.EmptyText"));
				emptyStack.Children.Add(emptyLabel);
				contentStack.Children.Add(emptyStack);

				// Profile form
				var formGrid = new Grid { Padding = new Thickness(5) };
				formGrid.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.IsNotEmpty"));
				formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
				formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
				// Row 0 is the header; label rows 1, 3, 5, 7 and 9 are each followed by a message
				// row 2, 4, 6, 8 and 10.
				for (int row = 0; row < 11; row++)
				{
					formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				}

				var headerLabel = new Label
				{
					Style = (Style)FindStaticResource("HeaderLabelStyle"),
					Text = ProfileResources.Page1Title
				};
				Grid.SetRow(headerLabel, 0);
				Grid.SetColumnSpan(headerLabel, 2);
				formGrid.Children.Add(headerLabel);

				// First name
				var firstNameLabel = new Label
				{
					Style = (Style)FindStaticResource("DataLabelLeftStyle"),
					Text = SignUpResources.FirstName
				};
				Grid.SetRow(firstNameLabel, 1);
				Grid.SetColumn(firstNameLabel, 0);
				formGrid.Children.Add(firstNameLabel);

				var firstNameFrame = new Frame { Style = (Style)FindStaticResource("FrameBorder") };
				Grid.SetRow(firstNameFrame, 1);
				Grid.SetColumn(firstNameFrame, 1);
				var firstNameStack = new StackLayout { Style = (Style)FindStaticResource("DataEntryStackStyle") };
				firstNameEntry.Keyboard = Keyboard.Text;
				// Binding to "." with surnameEntry as source makes NextEntry hold the surname
				// entry itself, paired with ReturnType.Next.
				firstNameEntry.SetBinding(BaseEntry.NextEntryProperty, new Binding(".", source: surnameEntry));
				firstNameEntry.Placeholder = "";
				firstNameEntry.SetValue(BaseEntry.ReturnTypeProperty, ReturnType.Next);
				firstNameEntry.Style = (Style)FindStaticResource("DataEntryStyle");
				firstNameEntry.SetBinding(Entry.TextProperty, new TemplateBinding("Parent.BindingContext.FirstName"));
				// Name entries are capped at 64 characters, against 100 for the address fields on
				// page 2.
				firstNameEntry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 64 });
				firstNameEntry.Behaviors.Add(requiredFirstName);
				firstNameStack.Children.Add(firstNameEntry);
				firstNameFrame.Content = firstNameStack;
				formGrid.Children.Add(firstNameFrame);

				var firstNameValidationLabel = new Label();
				Grid.SetRow(firstNameValidationLabel, 2);
				Grid.SetColumn(firstNameValidationLabel, 1);
				// The label's whole Style switches on requiredFirstName.IsValid through the
				// converter, which supplies both its text and its visibility; the label sets
				// neither itself.
				firstNameValidationLabel.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: (IValueConverter)FindStaticResource("ValidateRequiredLabel"), source: requiredFirstName));
				formGrid.Children.Add(firstNameValidationLabel);

				// Surname
				var surnameLabel = new Label
				{
					Style = (Style)FindStaticResource("DataLabelLeftStyle"),
					Text = SignUpResources.Surname
				};
				Grid.SetRow(surnameLabel, 3);
				Grid.SetColumn(surnameLabel, 0);
				formGrid.Children.Add(surnameLabel);

				var surnameFrame = new Frame { Style = (Style)FindStaticResource("FrameBorder") };
				Grid.SetRow(surnameFrame, 3);
				Grid.SetColumn(surnameFrame, 1);
				var surnameStack = new StackLayout { Style = (Style)FindStaticResource("DataEntryStackStyle") };
				surnameEntry.Keyboard = Keyboard.Text;
				surnameEntry.Placeholder = "";
				// Done ends the chain, and the surname entry has no NextEntry.
				surnameEntry.SetValue(BaseEntry.ReturnTypeProperty, ReturnType.Done);
				surnameEntry.Style = (Style)FindStaticResource("DataEntryStyle");
				surnameEntry.SetBinding(Entry.TextProperty, new TemplateBinding("Parent.BindingContext.Surname"));
				surnameEntry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 64 });
				surnameEntry.Behaviors.Add(requiredSurname);
				surnameStack.Children.Add(surnameEntry);
				surnameFrame.Content = surnameStack;
				formGrid.Children.Add(surnameFrame);

				var surnameValidationLabel = new Label();
				Grid.SetRow(surnameValidationLabel, 4);
				Grid.SetColumn(surnameValidationLabel, 1);
				surnameValidationLabel.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: (IValueConverter)FindStaticResource("ValidateRequiredLabel"), source: requiredSurname));
				formGrid.Children.Add(surnameValidationLabel);

				// Date of birth
				var dateOfBirthLabel = new Label
				{
					Style = (Style)FindStaticResource("DataLabelLeftStyle"),
					Text = SignUpResources.DateOfBirth
				};
				Grid.SetRow(dateOfBirthLabel, 5);
				Grid.SetColumn(dateOfBirthLabel, 0);
				formGrid.Children.Add(dateOfBirthLabel);

				var dateOfBirthFrame = new Frame { Style = (Style)FindStaticResource("FrameBorder") };
				Grid.SetRow(dateOfBirthFrame, 5);
				Grid.SetColumn(dateOfBirthFrame, 1);
				var dateOfBirthStack = new StackLayout { Style = (Style)FindStaticResource("DataEntryStackStyle") };
				var dateOfBirthPickerStack = new StackLayout { Style = (Style)FindStaticResource("PickerStackStyle") };
				// Star widths 1 and 0.12 give the date about 89 percent of the row and the clear
				// icon about 11 percent (1/1.12 and 0.12/1.12).
				var dateOfBirthGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
				dateOfBirthGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				dateOfBirthGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.12, GridUnitType.Star) });

				var dateOfBirthValueLabel = new Label { Style = (Style)FindStaticResource("PickerLabelStyle") };
				Grid.SetColumn(dateOfBirthValueLabel, 0);
				dateOfBirthValueLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.DateOfBirth"));
				// Tapping the date text sends "DOBPicker" to ShowPickerCommand. The gender and
				// country-code fields use the same command with their own parameters.
				var dateOfBirthTap = new TapGestureRecognizer { CommandParameter = "DOBPicker" };
				dateOfBirthTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
				dateOfBirthValueLabel.GestureRecognizers.Add(dateOfBirthTap);
				dateOfBirthGrid.Children.Add(dateOfBirthValueLabel);

				var clearDateOfBirthImage = new Image();
				Grid.SetColumn(clearDateOfBirthImage, 1);
				// The clear icon shows only when the PickerRequiredLabel converter reports
				// DateOfBirth as a non-empty string, and tapping it runs CleanDateOfBirthPicker.
				clearDateOfBirthImage.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.DateOfBirth", converter: (IValueConverter)FindStaticResource("PickerRequiredLabel")));
				clearDateOfBirthImage.Source = "Icon_CancelButton.png";
				var clearDateOfBirthTap = new TapGestureRecognizer();
				clearDateOfBirthTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.CleanDateOfBirthPicker"));
				clearDateOfBirthImage.GestureRecognizers.Add(clearDateOfBirthTap);
				dateOfBirthGrid.Children.Add(clearDateOfBirthImage);

				dateOfBirthPickerStack.Children.Add(dateOfBirthGrid);
				dateOfBirthStack.Children.Add(dateOfBirthPickerStack);
				dateOfBirthFrame.Content = dateOfBirthStack;
				formGrid.Children.Add(dateOfBirthFrame);

				var dateOfBirthRequiredLabel = new Label
				{
					Style = (Style)FindStaticResource("BaseValidateStyle"),
					Text = CommonResources.RequiredField
				};
				Grid.SetRow(dateOfBirthRequiredLabel, 6);
				Grid.SetColumn(dateOfBirthRequiredLabel, 1);
				// Picker fields have no validating behavior; this message shows whenever the
				// context sets DOBRequired.
				dateOfBirthRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.DOBRequired"));
				formGrid.Children.Add(dateOfBirthRequiredLabel);

				// Gender
				var genderLabel = new Label
				{
					Style = (Style)FindStaticResource("DataLabelLeftStyle"),
					Text = SignUpResources.Gender
				};
				Grid.SetRow(genderLabel, 7);
				Grid.SetColumn(genderLabel, 0);
				formGrid.Children.Add(genderLabel);

				var genderFrame = new Frame { Style = (Style)FindStaticResource("FrameBorder") };
				Grid.SetRow(genderFrame, 7);
				Grid.SetColumn(genderFrame, 1);
				var genderStack = new StackLayout { Style = (Style)FindStaticResource("DataEntryStackStyle") };
				var genderPickerStack = new StackLayout { Style = (Style)FindStaticResource("PickerStackStyle") };
				// The tap is on the whole picker stack, so the full cell opens the gender picker,
				// whereas for the date only the label text carries the tap.
				var genderTap = new TapGestureRecognizer { CommandParameter = "GenderPicker" };
				genderTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
				genderPickerStack.GestureRecognizers.Add(genderTap);
				var genderValueLabel = new Label { Style = (Style)FindStaticResource("PickerLabelStyle") };
				genderValueLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.Gendertext"));
				genderPickerStack.Children.Add(genderValueLabel);
				genderStack.Children.Add(genderPickerStack);
				genderFrame.Content = genderStack;
				formGrid.Children.Add(genderFrame);

				var genderRequiredLabel = new Label
				{
					Style = (Style)FindStaticResource("BaseValidateStyle"),
					Text = CommonResources.RequiredField
				};
				Grid.SetRow(genderRequiredLabel, 8);
				Grid.SetColumn(genderRequiredLabel, 1);
				genderRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.GenderRequired"));
				formGrid.Children.Add(genderRequiredLabel);

				// Mobile
				var mobileLabel = new Label
				{
					Style = (Style)FindStaticResource("DataLabelLeftStyle"),
					Text = SignUpResources.Mobile
				};
				Grid.SetRow(mobileLabel, 9);
				Grid.SetColumn(mobileLabel, 0);
				formGrid.Children.Add(mobileLabel);

				// Country code and number share row 9 in their own grid, split 35/65.
				var mobileStack = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Start
				};
				Grid.SetRow(mobileStack, 9);
				Grid.SetColumn(mobileStack, 1);

				var mobileGrid = new Grid
				{
					Padding = new Thickness(0),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Start
				};
				mobileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.35, GridUnitType.Star) });
				mobileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.65, GridUnitType.Star) });
				mobileGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var countryCodeFrame = new Frame
				{
					Padding = new Thickness(1),
					Style = (Style)FindStaticResource("FrameBorder")
				};
				Grid.SetColumn(countryCodeFrame, 0);
				var countryCodeStack = new StackLayout { Style = (Style)FindStaticResource("PickerStackStyle") };
				var countryCodeTap = new TapGestureRecognizer { CommandParameter = "MobileCountryPicker" };
				countryCodeTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
				countryCodeStack.GestureRecognizers.Add(countryCodeTap);
				var countryCodeLabel = new Label { Style = (Style)FindStaticResource("PickerLabelStyle") };
				countryCodeLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.Countrycode"));
				countryCodeStack.Children.Add(countryCodeLabel);
				countryCodeFrame.Content = countryCodeStack;
				mobileGrid.Children.Add(countryCodeFrame);

				var mobileNumberFrame = new Frame
				{
					Padding = new Thickness(1),
					Style = (Style)FindStaticResource("FrameBorder")
				};
				Grid.SetColumn(mobileNumberFrame, 1);
				var mobileNumberEntry = new BaseEntry
				{
					Keyboard = Keyboard.Numeric,
					Placeholder = ""
				};
				mobileNumberEntry.SetValue(BaseEntry.ReturnTypeProperty, ReturnType.Done);
				mobileNumberEntry.Style = (Style)FindStaticResource("DataEntryStyle");
				mobileNumberEntry.SetBinding(Entry.TextProperty, new TemplateBinding("Parent.BindingContext.MobileNumber"));
				// The number is capped at 18 characters, and mobileNoValidator provides the
				// IsValid that drives a message in row 10.
				mobileNumberEntry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 18 });
				mobileNumberEntry.Behaviors.Add(mobileNoValidator);
				mobileNumberFrame.Content = mobileNumberEntry;
				mobileGrid.Children.Add(mobileNumberFrame);

				mobileStack.Children.Add(mobileGrid);
				formGrid.Children.Add(mobileStack);

				var mobileCountryRequiredLabel = new Label
				{
					Style = (Style)FindStaticResource("BaseValidateStyle"),
					Text = CommonResources.RequiredField
				};
				// Row 10 holds three labels in the same cell, each shown by its own flag: the
				// country-code requirement, the validator result and the context's InvalidMobile
				// text.
				Grid.SetRow(mobileCountryRequiredLabel, 10);
				Grid.SetColumn(mobileCountryRequiredLabel, 1);
				mobileCountryRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.MobileCountryRequired"));
				formGrid.Children.Add(mobileCountryRequiredLabel);

				var mobileValidationLabel = new Label();
				Grid.SetRow(mobileValidationLabel, 10);
				Grid.SetColumn(mobileValidationLabel, 1);
				mobileValidationLabel.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: (IValueConverter)FindStaticResource("ValidateMobileLabel"), source: mobileNoValidator));
				formGrid.Children.Add(mobileValidationLabel);

				var invalidMobileLabel = new Label { Style = (Style)FindStaticResource("BaseValidateStyle") };
				Grid.SetRow(invalidMobileLabel, 10);
				Grid.SetColumn(invalidMobileLabel, 1);
				invalidMobileLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.InvalidMobile"));
				invalidMobileLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.InvalidMobileText"));
				formGrid.Children.Add(invalidMobileLabel);

				contentStack.Children.Add(formGrid);
				scrollView.Content = contentStack;
				rootGrid.Children.Add(scrollView);

				var contentPresenter = new ContentPresenter();
				Grid.SetRow(contentPresenter, 1);
				// Here the presenter also hides while busy; the presenters on pages 2 and 3 have
				// no such binding.
				contentPresenter.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.IsNotBusy"));
				rootGrid.Children.Add(contentPresenter);

				return rootGrid;
			}

			/// <summary>
			/// Checks each parent in order: a ResourceDictionary by its own entries, a
			/// VisualElement by its Resources. It then checks Application.Current.Resources and
			/// throws KeyNotFoundException if nothing matches. With ProfileStyle as the parent,
			/// DataEntryStyle resolves there, while FrameBorder and EmptyTextStyle, not defined in
			/// that dictionary, come from the application.
			/// </summary>
			private object FindStaticResource(string key)
			{
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
						{
							return dictionaryValue;
						}
						if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var providerValue))
						{
							return providerValue;
						}
					}
				}
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
				{
					return applicationValue;
				}
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}

		private sealed partial class Page2Template
		{
			/// <summary>
			/// Sources searched in order before the application's resources. ProfileStyle sets it
			/// to an array holding itself.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Builds page 2, the address form: four chained text entries in rows 1 to 4, and a
			/// county picker in row 5 shown only when ShowCounties is true. The county's
			/// requirement message is in row 6 and a disabled country picker in row 7; rows 8 to 10
			/// receive no children.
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

				var addr1Entry = new BaseEntry();
				var addr2Entry = new BaseEntry();
				var townEntry = new BaseEntry();
				var postCodeEntry = new BaseEntry();

				var nameScope = new NameScope();
				NameScope.SetNameScope(root, nameScope);
				// Entries are registered before they are configured so they can be found by name
				// within the template tree.
				RegisterName(nameScope, "Addr1Entry", addr1Entry);
				RegisterName(nameScope, "Addr2Entry", addr2Entry);
				RegisterName(nameScope, "TownEntry", townEntry);
				RegisterName(nameScope, "PostCodeEntry", postCodeEntry);

				var scrollView = new ScrollView { Style = FindStyle("ScrollViewStyle") };
				Grid.SetRow(scrollView, 0);

				var form = new Grid { Padding = new Thickness(5d) };
				form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
				form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
				for (int i = 0; i < 11; i++)
				{
					form.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				}

				var header = new Label
				{
					Style = FindStyle("HeaderLabelStyle"),
					Text = ProfileResources.Page2Title
				};
				// With no row set, the header sits in row 0.
				Grid.SetColumnSpan(header, 2);
				form.Children.Add(header);

				// Each entry's NextEntry points at the one that follows: addr1, addr2, town, then
				// postcode, which ends the chain with Done. The town and postcode entries bind to
				// Addr3 and Addr4.
				SetUpEntry(addr1Entry, "Parent.BindingContext.Addr1", addr2Entry, ReturnType.Next);
				form.Children.Add(CreateFieldLabel(SignUpResources.AddressLine1, 1));
				form.Children.Add(CreateFieldFrame(addr1Entry, 1));

				SetUpEntry(addr2Entry, "Parent.BindingContext.Addr2", townEntry, ReturnType.Next);
				form.Children.Add(CreateFieldLabel(SignUpResources.AddressLine2, 2));
				form.Children.Add(CreateFieldFrame(addr2Entry, 2));

				SetUpEntry(townEntry, "Parent.BindingContext.Addr3", postCodeEntry, ReturnType.Next);
				form.Children.Add(CreateFieldLabel(SignUpResources.Town, 3));
				form.Children.Add(CreateFieldFrame(townEntry, 3));

				SetUpEntry(postCodeEntry, "Parent.BindingContext.Addr4", null, ReturnType.Done);
				form.Children.Add(CreateFieldLabel(SignUpResources.Postcode, 4));
				form.Children.Add(CreateFieldFrame(postCodeEntry, 4));

				// The county label and frame both bind to ShowCounties, so the whole row appears
				// or disappears together. The required message in row 6 has its own flag.
				var countyLabel = CreateFieldLabel(SignUpResources.County, 5);
				countyLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.ShowCounties"));
				form.Children.Add(countyLabel);

				var countyPicker = CreatePicker("Parent.BindingContext.County", "CountyPicker");
				var countyFrame = CreateFieldFrame(countyPicker, 5);
				countyFrame.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.ShowCounties"));
				form.Children.Add(countyFrame);

				var countyRequiredLabel = new Label
				{
					Style = FindStyle("BaseValidateStyle"),
					Text = CommonResources.RequiredField
				};
				Grid.SetRow(countyRequiredLabel, 6);
				Grid.SetColumn(countyRequiredLabel, 1);
				countyRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.CountyRequired"));
				form.Children.Add(countyRequiredLabel);

				form.Children.Add(CreateFieldLabel(SignUpResources.Country, 7));

				var countryPicker = CreatePicker("Parent.BindingContext.Country", "CountryPicker");
				// IsEnabled is false on this picker stack, unlike the county picker built the same
				// way.
				countryPicker.IsEnabled = false;
				form.Children.Add(CreateFieldFrame(countryPicker, 7));

				scrollView.Content = form;
				root.Children.Add(scrollView);

				// The lower 8 percent row presents the page's own content.
				var contentPresenter = new ContentPresenter();
				Grid.SetRow(contentPresenter, 1);
				root.Children.Add(contentPresenter);

				return root;
			}

			/// <summary>
			/// Adds the element to the scope and copies the name into StyleId only while StyleId is
			/// still null, so an existing StyleId is kept.
			/// </summary>
			private static void RegisterName(INameScope nameScope, string name, Element element)
			{
				nameScope.RegisterName(name, element);
				if (element.StyleId == null)
				{
					element.StyleId = name;
				}
			}

			/// <summary>
			/// Same search order as page 1's lookup, but returns null when no source has the key,
			/// leaving the control without an explicit style instead of failing. A value that is
			/// not a Style still throws InvalidCastException at the cast.
			/// </summary>
			private Style FindStyle(string key)
			{
				if (parentValues != null)
				{
					foreach (object parent in parentValues)
					{
						if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object dictionaryValue))
						{
							return (Style)dictionaryValue;
						}
						if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object elementValue))
						{
							return (Style)elementValue;
						}
					}
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
				{
					return (Style)appValue;
				}
				return null;
			}

			/// <summary>
			/// Left-column caption for the given form row.
			/// </summary>
			private Label CreateFieldLabel(string text, int row)
			{
				var label = new Label
				{
					Style = FindStyle("DataLabelLeftStyle"),
					Text = text
				};
				Grid.SetRow(label, row);
				Grid.SetColumn(label, 0);
				return label;
			}

			/// <summary>
			/// Wraps child in a bordered frame containing a padded stack, and places the frame in
			/// the right column of row.
			/// </summary>
			private Frame CreateFieldFrame(View child, int row)
			{
				var frame = new Frame { Style = FindStyle("FrameBorder") };
				Grid.SetRow(frame, row);
				Grid.SetColumn(frame, 1);

				var stack = new StackLayout { Style = FindStyle("DataEntryStackStyle") };
				Grid.SetRow(stack, row);
				Grid.SetColumn(stack, 1);
				stack.Children.Add(child);

				frame.Content = stack;
				return frame;
			}

			/// <summary>
			/// Applies the settings every address entry shares: text keyboard, empty placeholder,
			/// the given return key, DataEntryStyle, a TemplateBinding to textPath and a
			/// 100-character limit. NextEntry is bound only when a successor is given, so the
			/// postcode entry has none.
			/// </summary>
			private void SetUpEntry(BaseEntry entry, string textPath, BaseEntry nextEntry, ReturnType returnType)
			{
				entry.Keyboard = Keyboard.Text;
				if (nextEntry != null)
				{
					entry.SetBinding(BaseEntry.NextEntryProperty, new Binding(".", source: nextEntry));
				}
				entry.Placeholder = "";
				entry.SetValue(BaseEntry.ReturnTypeProperty, returnType);
				entry.Style = FindStyle("DataEntryStyle");
				entry.SetBinding(Entry.TextProperty, new TemplateBinding(textPath));
				entry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 100 });
			}

			/// <summary>
			/// Builds a picker field: a tap sends pickerName as the parameter of ShowPickerCommand,
			/// and a label shows the value bound at textPath. For the county field, a tap runs
			/// ShowPickerCommand with "CountyPicker".
			/// </summary>
			private StackLayout CreatePicker(string textPath, string pickerName)
			{
				var picker = new StackLayout { Style = FindStyle("PickerStackStyle") };

				var tap = new TapGestureRecognizer { CommandParameter = pickerName };
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
				picker.GestureRecognizers.Add(tap);

				var label = new Label { Style = FindStyle("PickerLabelStyle") };
				label.SetBinding(Label.TextProperty, new TemplateBinding(textPath));
				picker.Children.Add(label);

				return picker;
			}
		}
    }
}
