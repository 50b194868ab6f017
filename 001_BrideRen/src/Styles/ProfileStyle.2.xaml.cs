using System.Collections.Generic;
using Xamarin.Forms;
using AppDomain.Converters;
using BrideRen.Resources;

namespace BrideRen.Styles
{
    public partial class ProfileStyle : ResourceDictionary
    {
        public ProfileStyle()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Add("ProfilePageStyle", new Style(typeof(ContentPage)));

            Add("Page0Template", new ControlTemplate(LoadPage0Template));
            Add("Page1Template", new ControlTemplate(LoadPage1Template));
            Add("Page2Template", new ControlTemplate(LoadPage2Template));
            Add("Page3Template", new ControlTemplate(LoadPage3Template));
            Add("Page4Template", new ControlTemplate(LoadPage4Template));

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
        /// False (invalid) yields a visible label showing the message. True (valid) yields a hidden
        /// label.
        /// </summary>
        private BooleanToObjectConverter<Style> CreateValidationConverter(string message)
        {
            var invalidStyle = new Style(typeof(Label)) { BasedOn = (Style)FindResource("BaseValidateStyle") };
            invalidStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = message });
            invalidStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });

            var validStyle = new Style(typeof(Label)) { BasedOn = (Style)FindResource("BaseValidateStyle") };
            validStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });

            return new BooleanToObjectConverter<Style> { FalseObject = invalidStyle, TrueObject = validStyle };
        }

        /// <summary>
        /// Looks up this dictionary first, then the application resources, so keys added earlier in
        /// InitializeComponent resolve locally. A missing key throws, so a style must be added
        /// after every resource it reads.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (!TryGetValue(key, out value)
                && (Application.Current == null || !Application.Current.Resources.TryGetValue(key, out value)))
            {
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }

            // OnPlatform values are converted to a double for the current platform here, so
            // setters get a plain number rather than the OnPlatform object.
            if (value is OnPlatform<double> platformValue)
            {
                return (double)platformValue;
            }

            return value;
        }
    }
}
