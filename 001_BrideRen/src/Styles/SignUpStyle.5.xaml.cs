using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDomain.Controls;
using AppDomain.Behaviours;
using AppDomain.Converters;
using BrideRen.Resources;

namespace BrideRen.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignUpStyle : ResourceDictionary
	{
		public SignUpStyle()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds the third sign-up step's control-template tree in code. Every binding is a
		/// TemplateBinding on "Parent.BindingContext...", so the tree only resolves its values once
		/// it is applied as a ControlTemplate whose templated parent has a parent carrying the
		/// page's view model.
		/// </summary>
		private sealed class Page3Template
		{
			private readonly ResourceDictionary resources;

			internal Page3Template(ResourceDictionary resources)
			{
				this.resources = resources;
			}

			internal object LoadDataTemplate()
			{
				var root = new Grid
				{
					RowSpacing = 0,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				// The 0.92 and 0.08 star weights give the scrolling form 92% of the height and the
				// content presenter 8%, e.g. 460 and 40 units of a 500-unit page.
				root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.92, GridUnitType.Star) });
				root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.08, GridUnitType.Star) });

				var scrollView = new ScrollView();
				Grid.SetRow(scrollView, 0);
				scrollView.Style = FindResource("ScrollViewStyle") as Style;

				var form = new Grid { Padding = new Thickness(10) };
				form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
				form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
				// Nine auto-height rows: 0 title, 1 date of birth, 2 its required hint, 3 gender,
				// 4 its required hint, 5 contact preferences, 7 terms, 8 terms button. Row 6 gets
				// no child, so as an Auto row it collapses to zero height.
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
				// As with gender, the row and column set here have no effect, because the stack is
				// placed inside the frame.
				Grid.SetRow(dateOfBirthEntryStack, 1);
				Grid.SetColumn(dateOfBirthEntryStack, 1);
				dateOfBirthEntryStack.Style = FindResource("DataEntryStackStyle") as Style;

				var dateOfBirthPickerStack = new StackLayout();
				dateOfBirthPickerStack.Style = FindResource("PickerStackStyle") as Style;

				var dateOfBirthPickerGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
				dateOfBirthPickerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				dateOfBirthPickerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.12, GridUnitType.Star) });

				var dateOfBirthValueLabel = new Label();
				Grid.SetColumn(dateOfBirthValueLabel, 0);
				dateOfBirthValueLabel.Style = FindResource("PickerLabelStyle") as Style;
				dateOfBirthValueLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.DateOfBirth"));
				var dateOfBirthTap = new TapGestureRecognizer();
				// The tap sits on the value label only, so a tap on the clear icon in column 1
				// runs only the clear command and never also opens the picker.
				dateOfBirthTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
				// The parameter string tells the shared ShowPickerCommand which picker to open; it
				// has to match the value the view model checks for, and "GenderPicker" below
				// relies on the same rule.
				dateOfBirthTap.CommandParameter = "DOBPicker";
				dateOfBirthValueLabel.GestureRecognizers.Add(dateOfBirthTap);
				dateOfBirthPickerGrid.Children.Add(dateOfBirthValueLabel);

				var clearDateOfBirthImage = new Image();
				Grid.SetColumn(clearDateOfBirthImage, 1);
				// The date value itself drives the clear icon's visibility through the
				// "PickerRequiredLabel" converter, so the icon shows or hides with the value and
				// not with the DOBRequired flag.
				clearDateOfBirthImage.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.DateOfBirth", converter: FindResource("PickerRequiredLabel") as IValueConverter));
				clearDateOfBirthImage.Source = "Icon_CancelButton.png";
				var clearDateOfBirthTap = new TapGestureRecognizer();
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
				// This attached row is not used for layout: the stack is the frame's Content, not
				// a child of the form grid. The frame's own row 3 is what places it.
				Grid.SetRow(genderEntryStack, 4);
				Grid.SetColumn(genderEntryStack, 1);
				genderEntryStack.Style = FindResource("DataEntryStackStyle") as Style;

				var genderPickerStack = new StackLayout();
				genderPickerStack.Style = FindResource("PickerStackStyle") as Style;
				var genderTap = new TapGestureRecognizer();
				genderTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
				genderTap.CommandParameter = "GenderPicker";
				// Unlike date of birth, the tap here is on the whole picker stack, because gender
				// has no clear icon that it could clash with.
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
				// Star weights 0.1/0.7/0.2 leave column 0 as an empty indent, give the option text
				// 70% of the width and the checkbox 20%.
				contactByGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) });
				contactByGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
				contactByGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
				// Five auto rows are created but only rows 0 to 2 are filled; the empty rows take
				// no height.
				for (int row = 0; row < 5; row++)
				{
					contactByGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				}

				AddContactOption(contactByGrid, 0, SignUpResources.ContactByEmail, "Parent.BindingContext.ContactByEmail");
				AddContactOption(contactByGrid, 1, SignUpResources.ContactBySms, "Parent.BindingContext.ContactBySMS");
				AddContactOption(contactByGrid, 2, SignUpResources.ContactByInApp, "Parent.BindingContext.ContactByInApp");

				contactByStack.Children.Add(contactByGrid);
				form.Children.Add(contactByStack);

				// Terms and conditions
				var termsLabel = new Label();
				// The label spans both columns while the checkbox in column 1 shares the same row;
				// the checkbox is pushed to the right edge by HorizontalOptions End so the two do
				// not cover each other.
				Grid.SetRow(termsLabel, 7);
				Grid.SetColumn(termsLabel, 0);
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
				termsButton.Style = FindResource("TAndCButtonStyle") as Style;
				termsButton.Text = SignUpResources.TAndC;
				form.Children.Add(termsButton);

				// The form goes inside the scroll view so the pickers and the terms button can
				// still be reached on short screens; the presenter row below stays fixed outside
				// the scroll.
				scrollView.Content = form;
				root.Children.Add(scrollView);

				// Row 1 hosts the templated parent's own content, so whatever the page supplies
				// appears in the fixed 8% band under the scrolling form.
				var presenter = new ContentPresenter();
				Grid.SetRow(presenter, 1);
				root.Children.Add(presenter);

				return root;
			}

			/// <summary>
			/// Adds one option's text in column 1 and checkbox in column 2 at the given row.
			/// checkedPath has to be a TemplateBinding path from the templated parent, just like
			/// the paths passed by the caller.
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
			/// Looks a key up in the dictionary given to the constructor first, then in the
			/// application resources, so a local entry hides an application-wide one with the same
			/// key. Returns null when neither holds the key, and the "as Style" casts at the call
			/// sites then leave the control unstyled instead of throwing.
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
