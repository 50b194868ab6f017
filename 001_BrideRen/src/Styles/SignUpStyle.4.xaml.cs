using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BrideRen.Resources;
using AppDomain.Controls;
using AppDomain.Behaviours;
using EntryReturnType = AppDomain.Controls.ReturnType;

namespace BrideRen.Styles
{
    public partial class SignUpStyle : ResourceDictionary
    {
        private sealed partial class hn
        {
            internal object LoadDataTemplate()
            {
                // The address entries are created before any layout so each can name the next one
                // as its NextEntry target before that one is placed in the grid.
                var addr1Entry = new BaseEntry();
                var addr2Entry = new BaseEntry();
                var townEntry = new BaseEntry();
                var postCodeEntry = new BaseEntry();
                // Created up front because the mobile entry uses it as a behaviour and the
                // validation label binds to its IsValid, so both must share this one instance.
                var mobileNoValidator = new NumberValidatorBehavior { EntryType = "mobileno_reg" };

                // Grid
                var root = new Grid
                {
                    RowSpacing = 0d,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // Splits the height 92/8: the scrolling form on top and the page-specific content
                // below it, which stays in view while the form scrolls.
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.92, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.08, GridUnitType.Star) });

                // The template gets its own name scope so the registered entries and the validator
                // can be found by name inside each instance without clashing with names on the
                // host page.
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
                // Fourteen auto-sized rows; the header uses row 0 and fields and messages use rows
                // 1 to 11, leaving the last two empty at zero height.
                for (int i = 0; i < 14; i++)
                {
                    form.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                // Header Label
                var header = new Label();
                Grid.SetColumnSpan(header, 2);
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
                // The county label and its picker share one visibility flag so they appear and
                // hide together.
                countyLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.ShowCounties"));
                form.Children.Add(countyLabel);

                // CountyPicker
                var countyFrame = CreatePickerFrame(5, "CountyPicker", "Parent.BindingContext.County", true);
                countyFrame.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.ShowCounties"));
                form.Children.Add(countyFrame);

                // CountyRequiredLabel
                var countyRequiredLabel = CreateLabel(6, 1, "BaseValidateStyle", CommonResources.RequiredField);
                countyRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.CountyRequired"));
                form.Children.Add(countyRequiredLabel);

                // CountryLabel
                form.Children.Add(CreateLabel(7, 0, "DataLabelLeftStyle", SignUpResources.Country));
                // CountryPicker
                form.Children.Add(CreatePickerFrame(7, "CountryPicker", "Parent.BindingContext.Country", false));

                // MobileLabel
                form.Children.Add(CreateLabel(8, 0, "DataLabelLeftStyle", SignUpResources.Mobile));

                // The mobile row nests a 35/65 grid inside a horizontal stack: dialling code on
                // the left, number on the right.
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
                countryCodeLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.CountryCode"));

                var countryCodeStack = new StackLayout();
                SetStyle(countryCodeStack, "PickerStackStyle");
                // Tapping the dialling code opens the picker named "MobileCountryPicker".
                countryCodeStack.GestureRecognizers.Add(CreatePickerTap("MobileCountryPicker"));
                countryCodeStack.Children.Add(countryCodeLabel);

                var countryCodeFrame = new Frame { Padding = new Thickness(1d) };
                Grid.SetColumn(countryCodeFrame, 0);
                SetStyle(countryCodeFrame, "FrameBorder");
                countryCodeFrame.Content = countryCodeStack;
                mobileGrid.Children.Add(countryCodeFrame);

                var mobileEntry = new BaseEntry
                {
                    Keyboard = Keyboard.Numeric,
                    Placeholder = "",
                };
                // Done rather than Next, because this is the last text entry on the form.
                mobileEntry.SetValue(BaseEntry.ReturnTypeProperty, EntryReturnType.Done);
                SetStyle(mobileEntry, "DataEntryStyle");
                mobileEntry.SetBinding(Entry.TextProperty, new TemplateBinding("Parent.BindingContext.MobileNumber"));
                // The limit of 18 applies to the mobile number, against 100 for each address
                // field.
                mobileEntry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 18 });
                mobileEntry.Behaviors.Add(mobileNoValidator);

                var mobileNumberFrame = new Frame { Padding = new Thickness(1d) };
                Grid.SetColumn(mobileNumberFrame, 1);
                SetStyle(mobileNumberFrame, "FrameBorder");
                mobileNumberFrame.Content = mobileEntry;
                mobileGrid.Children.Add(mobileNumberFrame);

                mobileStack.Children.Add(mobileGrid);
                form.Children.Add(mobileStack);

                var mobileValidLabel = new Label();
                Grid.SetRow(mobileValidLabel, 9);
                Grid.SetColumn(mobileValidLabel, 1);
                // The style of this label comes from the validator's IsValid through the
                // ValidateMobileLabel converter looked up in application resources; if that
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
                invalidMobileLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.InvalidMobile"));
                SetStyle(invalidMobileLabel, "BaseValidateStyle");
                invalidMobileLabel.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.InvalidMobileText"));
                form.Children.Add(invalidMobileLabel);

                // Rows 6, 10 and 11 hold messages that are shown only when their flags are set,
                // which is why the form rows size to content.
                var mobileCountryRequiredLabel = CreateLabel(11, 1, "BaseValidateStyle", CommonResources.RequiredField);
                mobileCountryRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.MobileCountryRequired"));
                form.Children.Add(mobileCountryRequiredLabel);

                scrollView.Content = form;
                root.Children.Add(scrollView);

                // Shows the content of the page using this template in the bottom row.
                var contentPresenter = new ContentPresenter();
                Grid.SetRow(contentPresenter, 1);
                root.Children.Add(contentPresenter);

                return root;
            }

            /// <summary>
            /// Registers the entry under its name in the template's scope; the name doubles as
            /// StyleId only when none is set, so an explicit StyleId is kept.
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
            /// A dynamic resource is used so the style follows later changes to the resource under
            /// this key rather than being fixed when the template is built.
            /// </summary>
            private static void SetStyle(Element element, string key)
            {
                element.SetDynamicResource(VisualElement.StyleProperty, key);
            }

            /// <summary>
            /// Returns null when there is no current application, no resources, or no entry under
            /// the key.
            /// </summary>
            private static object FindResource(string key)
            {
                object value = null;
                Application.Current?.Resources?.TryGetValue(key, out value);
                return value;
            }

            private static Label CreateLabel(int row, int column, string styleKey, string text)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                SetStyle(label, styleKey);
                label.Text = text;
                return label;
            }

            private static Frame CreateEntryFrame(int row, BaseEntry entry, string textPath, BaseEntry nextEntry)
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
                    // Binding to "." with the next entry as source puts that entry itself into
                    // NextEntry, so the return key moves focus down the form.
                    entry.SetBinding(BaseEntry.NextEntryProperty, new Binding(".", source: nextEntry));
                }
                // An empty placeholder, so the field shows no hint text.
                entry.Placeholder = "";
                entry.SetValue(BaseEntry.ReturnTypeProperty, EntryReturnType.Next);
                SetStyle(entry, "DataEntryStyle");
                entry.SetBinding(Entry.TextProperty, new TemplateBinding(textPath));
                entry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 100 });

                stack.Children.Add(entry);
                frame.Content = stack;
                return frame;
            }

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
                // Disabling the stack also stops the tap recogniser below from firing.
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

            private static TapGestureRecognizer CreatePickerTap(string pickerName)
            {
                var tap = new TapGestureRecognizer();
                // Every picker shares one command on the page's view model; the command parameter
                // names which picker to open.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ShowPickerCommand"));
                tap.CommandParameter = pickerName;
                return tap;
            }
        }
    }
}
