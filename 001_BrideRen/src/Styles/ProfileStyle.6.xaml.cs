using AppDomain.Behaviours;
using AppDomain.Controls;
using BrideRen.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ReturnType = AppDomain.Controls.ReturnType;

namespace BrideRen.Styles
{
	public partial class ProfileStyle : ResourceDictionary
	{
		private sealed partial class hg
		{
			internal object LoadDataTemplate()
			{
				var root = new Grid
				{
					RowSpacing = 0,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				// Page content takes 0.92 of the height, and the content presenter below takes the
				// remaining 0.08.
				root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.92, GridUnitType.Star) });
				root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.08, GridUnitType.Star) });

				var addr1Entry = new BaseEntry();
				var addr2Entry = new BaseEntry();
				var townEntry = new BaseEntry();
				var postCodeEntry = new BaseEntry();

				var nameScope = new NameScope();
				NameScope.SetNameScope(root, nameScope);
				RegisterName(nameScope, "Addr1Entry", addr1Entry);
				RegisterName(nameScope, "Addr2Entry", addr2Entry);
				RegisterName(nameScope, "TownEntry", townEntry);
				RegisterName(nameScope, "PostCodeEntry", postCodeEntry);

				var scrollView = new ScrollView { Style = FindStyle("ScrollViewStyle") };
				Grid.SetRow(scrollView, 0);

				var form = new Grid { Padding = new Thickness(5d) };
				form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
				form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
				// Rows 0 to 7 are used, so the form has spare auto rows; an empty auto row takes
				// no height.
				for (int i = 0; i < 11; i++)
				{
					form.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				}

				var header = new Label
				{
					Style = FindStyle("HeaderLabelStyle"),
					Text = ProfileResources.Page2Title
				};
				Grid.SetColumnSpan(header, 2);
				form.Children.Add(header);

				// The bound Text path is relative to the templated control, so
				// "Parent.BindingContext" reads from the page's view model; the town and postcode
				// entries bind Addr3 and Addr4.
				SetUpEntry(addr1Entry, "Parent.BindingContext.Addr1", addr2Entry, ReturnType.Next);
				form.Children.Add(CreateFieldLabel(SignUpResources.AddressLine1, 1));
				form.Children.Add(CreateFieldFrame(addr1Entry, 1));

				SetUpEntry(addr2Entry, "Parent.BindingContext.Addr2", townEntry, ReturnType.Next);
				form.Children.Add(CreateFieldLabel(SignUpResources.AddressLine2, 2));
				form.Children.Add(CreateFieldFrame(addr2Entry, 2));

				SetUpEntry(townEntry, "Parent.BindingContext.Addr3", postCodeEntry, ReturnType.Next);
				form.Children.Add(CreateFieldLabel(SignUpResources.Town, 3));
				form.Children.Add(CreateFieldFrame(townEntry, 3));

				// The last entry passes no next entry and uses Done, which ends the chain.
				SetUpEntry(postCodeEntry, "Parent.BindingContext.Addr4", null, ReturnType.Done);
				form.Children.Add(CreateFieldLabel(SignUpResources.Postcode, 4));
				form.Children.Add(CreateFieldFrame(postCodeEntry, 4));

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
				// Sits under the county picker, in the value column, shown only while the county
				// is required.
				Grid.SetRow(countyRequiredLabel, 6);
				Grid.SetColumn(countyRequiredLabel, 1);
				countyRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.CountyRequired"));
				form.Children.Add(countyRequiredLabel);

				form.Children.Add(CreateFieldLabel(SignUpResources.Country, 7));

				var countryPicker = CreatePicker("Parent.BindingContext.Country", "CountryPicker");
				// The country shows the bound value but can't be tapped to change it.
				countryPicker.IsEnabled = false;
				form.Children.Add(CreateFieldFrame(countryPicker, 7));

				scrollView.Content = form;
				root.Children.Add(scrollView);

				var contentPresenter = new ContentPresenter();
				Grid.SetRow(contentPresenter, 1);
				root.Children.Add(contentPresenter);

				return root;
			}

			private static void RegisterName(INameScope nameScope, string name, Element element)
			{
				nameScope.RegisterName(name, element);
				// An explicit StyleId is kept; only an unset one takes the registered name.
				if (element.StyleId == null)
				{
					element.StyleId = name;
				}
			}

			/// <summary>
			/// Searches the parent values in order, then the application resources; the first
			/// dictionary holding the key wins. Returns null when none has it, leaving the control
			/// with its default style.
			/// </summary>
			private Style FindStyle(string key)
			{
				if (parentValues != null)
				{
					foreach (object parent in parentValues)
					{
						if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object dictionaryValue))
						{
							// Assumes any value stored under a style key is a Style; another type
							// there throws an invalid cast.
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

			private Frame CreateFieldFrame(View child, int row)
			{
				var frame = new Frame { Style = FindStyle("FrameBorder") };
				Grid.SetRow(frame, row);
				Grid.SetColumn(frame, 1);

				var stack = new StackLayout { Style = FindStyle("DataEntryStackStyle") };
				// Row and column here have no effect, because the stack sits inside a frame, not
				// inside the grid.
				Grid.SetRow(stack, row);
				Grid.SetColumn(stack, 1);
				stack.Children.Add(child);

				frame.Content = stack;
				return frame;
			}

			private void SetUpEntry(BaseEntry entry, string textPath, BaseEntry nextEntry, ReturnType returnType)
			{
				entry.Keyboard = Keyboard.Text;
				if (nextEntry != null)
				{
					// Binding with path "." hands the next entry itself to this one, so the Next
					// key can move focus along the chain addr1, addr2, town, postcode.
					entry.SetBinding(BaseEntry.NextEntryProperty, new Binding(".", source: nextEntry));
				}
				entry.Placeholder = "";
				entry.SetValue(BaseEntry.ReturnTypeProperty, returnType);
				entry.Style = FindStyle("DataEntryStyle");
				entry.SetBinding(Entry.TextProperty, new TemplateBinding(textPath));
				// Caps each address field at 100 characters.
				entry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 100 });
			}

			private StackLayout CreatePicker(string textPath, string pickerName)
			{
				var picker = new StackLayout { Style = FindStyle("PickerStackStyle") };

				// The picker name goes to the shared ShowPickerCommand so it can tell which picker
				// was tapped.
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
