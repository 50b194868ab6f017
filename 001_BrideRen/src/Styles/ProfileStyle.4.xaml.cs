#pragma warning disable
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

using BrideRen;
using BrideRen.Resources;
using AppDomain.Behaviours;
using AppDomain.Controls;


namespace BrideRen.Styles
{
	public partial class ProfileStyle : global::Xamarin.Forms.ResourceDictionary
	{
		private sealed partial class hf
		{
			internal object LoadDataTemplate()
			{
				// The surname entry is created before the first-name entry so that the first-name
				// NextEntry binding below already has its source object.
				var surnameEntry = new BaseEntry();
				var requiredSurname = new RegisterRequiredBehavior { RegistrationItemId = 3 };
				var firstNameEntry = new BaseEntry();
				var requiredFirstName = new RegisterRequiredBehavior { RegistrationItemId = 2 };
				// The EntryType string "mobileno_pro" is passed to the validator as is. The
				// validator's IsValid feeds the mobile label's style in row 10.
				var mobileNoValidator = new NumberValidatorBehavior { EntryType = "mobileno_pro" };

				var rootGrid = new Grid
				{
					RowSpacing = 0,
					VerticalOptions = LayoutOptions.FillAndExpand
				};

				// Each named element is registered in a NameScope attached to the root grid, and
				// the name lookups resolve within that scope. The registered names, including
				// "FirtNameEntry", are used exactly as written, so renaming one here breaks any
				// lookup by the old name.
				var nameScope = new NameScope();
				NameScope.SetNameScope(rootGrid, nameScope);
				((INameScope)nameScope).RegisterName("FirtNameEntry", firstNameEntry);
				// StyleId is set to the same string as the registered name.
				firstNameEntry.StyleId = "FirtNameEntry";
				((INameScope)nameScope).RegisterName("RequiredFirstName", requiredFirstName);
				((INameScope)nameScope).RegisterName("SurnameEntry", surnameEntry);
				surnameEntry.StyleId = "SurnameEntry";
				((INameScope)nameScope).RegisterName("RequiredSurname", requiredSurname);
				((INameScope)nameScope).RegisterName("MobileNoValidator", mobileNoValidator);

				// Star heights split the root grid in proportion 0.92 to 0.08. For a height of
				// 1000, that gives 920 for the scrolling form and 80 for the presenter in row 1.
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.92, GridUnitType.Star) });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.08, GridUnitType.Star) });

				var scrollView = new ScrollView { Style = (Style)FindStaticResource("ScrollViewStyle") };
				Grid.SetRow(scrollView, 0);

				var contentStack = new StackLayout();
				// Every TemplateBinding path starts with Parent.BindingContext, so values come
				// from the binding context of the templated control's parent, not from the
				// template's own context. While busy, both this stack and the bottom presenter are
				// hidden.
				contentStack.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.IsNotBusy"));

				// Empty state
				var emptyStack = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
				// The empty message and the form bind to IsEmpty and IsNotEmpty respectively. The
				// view model must keep these two flags opposite, or both parts or neither part
				// will show.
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
				// This creates rows 0 to 10, one per index passed to Grid.SetRow below. A new
				// field needs a higher count here or it will not get its own row.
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
				// The binding source is the surname entry itself (path "."), so Next on the
				// first-name keyboard targets the surname field. Surname uses Done because it is
				// the last text field in this chain.
				firstNameEntry.SetBinding(BaseEntry.NextEntryProperty, new Binding(".", source: surnameEntry));
				firstNameEntry.Placeholder = "";
				firstNameEntry.SetValue(BaseEntry.ReturnTypeProperty, ReturnType.Next);
				firstNameEntry.Style = (Style)FindStaticResource("DataEntryStyle");
				firstNameEntry.SetBinding(Entry.TextProperty, new TemplateBinding("Parent.BindingContext.FirstName"));
				// MaxLengthBehavior limits the first name to 64 characters. The surname uses the
				// same limit, and the mobile number uses 18.
				firstNameEntry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 64 });
				firstNameEntry.Behaviors.Add(requiredFirstName);
				firstNameStack.Children.Add(firstNameEntry);
				firstNameFrame.Content = firstNameStack;
				formGrid.Children.Add(firstNameFrame);

				var firstNameValidationLabel = new Label();
				Grid.SetRow(firstNameValidationLabel, 2);
				Grid.SetColumn(firstNameValidationLabel, 1);
				// The label's Style is swapped by a converter on the behavior's IsValid, so
				// whether the hint shows and how it looks is decided by the style. This binding
				// uses the behavior itself as its source, not the page context.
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
				var dateOfBirthGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
				dateOfBirthGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// Column widths run 1 to 0.12, so the clear icon gets about 11% of the row width
				// (0.12 / 1.12).
				dateOfBirthGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.12, GridUnitType.Star) });

				var dateOfBirthValueLabel = new Label { Style = (Style)FindStaticResource("PickerLabelStyle") };
				Grid.SetColumn(dateOfBirthValueLabel, 0);
				dateOfBirthValueLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.DateOfBirth"));
				// All three pickers share ShowPickerCommand. The CommandParameter string
				// ("DOBPicker", "GenderPicker", "MobileCountryPicker") is the only thing telling
				// them apart, so it must match what the command expects.
				var dateOfBirthTap = new TapGestureRecognizer { CommandParameter = "DOBPicker" };
				dateOfBirthTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
				// For date of birth the tap sits on the value label only, leaving column 1 free
				// for the clear icon's own tap. Gender and country code attach the tap to the
				// whole picker stack.
				dateOfBirthValueLabel.GestureRecognizers.Add(dateOfBirthTap);
				dateOfBirthGrid.Children.Add(dateOfBirthValueLabel);

				var clearDateOfBirthImage = new Image();
				Grid.SetColumn(clearDateOfBirthImage, 1);
				// The clear icon's visibility comes from DateOfBirth through the
				// PickerRequiredLabel converter.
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
				// Unlike the first-name and surname hints, the date, gender and mobile-country
				// required messages are driven by flags in the binding context, not by a behavior.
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
				// The country code and number split the mobile row 0.35 to 0.65, so 35% and 65% of
				// its width.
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
				// Row 10 holds three labels that overlap in the same cell: the country-required
				// text, the validator-styled label and the invalid-mobile text. Their visibility
				// or style bindings decide which one shows.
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
				contentPresenter.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.IsNotBusy"));
				rootGrid.Children.Add(contentPresenter);

				return rootGrid;
			}

			private object FindStaticResource(string key)
			{
				// Dictionaries are searched in the order parentValues lists them and the first hit
				// wins, so a key defined at several levels resolves to the earliest entry.
				// Application resources are only a fallback, and a key found nowhere throws
				// KeyNotFoundException instead of returning null.
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
						{
							return dictionaryValue;
						}
						// IsResourcesCreated is checked first so that a provider whose Resources
						// were never created is skipped instead of being read.
						if (parent is IResourcesProvider provider && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out var providerValue))
						{
							return providerValue;
						}
					}
				}
				// Application.Current can be null, for example when the template loads outside a
				// running app. In that case the lookup falls straight through to the exception.
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
				{
					return applicationValue;
				}
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
