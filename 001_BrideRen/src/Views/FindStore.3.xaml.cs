using System.Collections.Generic;
using BrideRen.Resources;
using Xamarin.Forms;

namespace BrideRen.Views {
	public partial class FindStore : ContentPage {
		private sealed partial class aj {
			/// <summary>
			/// Builds one station row as a ViewCell with five auto-height rows. The name goes in
			/// row 0, the address lines in rows 1 to 3, and the footer in row 4.
			/// </summary>
			internal object LoadDataTemplate() {
				var cell = new ViewCell();
				var grid = new Grid {
					Padding = new Thickness(10),
					RowSpacing = 0
				};
				// The rows are Auto-sized, so an address label hidden by its converter takes no
				// height. A blank line therefore leaves no gap.
				grid.RowDefinitions.Add(new RowDefinition {
					Height = new GridLength(1, GridUnitType.Auto)
				});
				grid.RowDefinitions.Add(new RowDefinition {
					Height = new GridLength(1, GridUnitType.Auto)
				});
				grid.RowDefinitions.Add(new RowDefinition {
					Height = new GridLength(1, GridUnitType.Auto)
				});
				grid.RowDefinitions.Add(new RowDefinition {
					Height = new GridLength(1, GridUnitType.Auto)
				});
				grid.RowDefinitions.Add(new RowDefinition {
					Height = new GridLength(1, GridUnitType.Auto)
				});

				var nameLabel = new Label();
				Grid.SetRow(nameLabel, 0);
				nameLabel.Style = (Style)FindResource("DetailLabel1Style");
				nameLabel.SetBinding(Label.TextProperty, "StoreDisplayName");
				grid.Children.Add(nameLabel);

				var addressLine1Label = new Label();
				Grid.SetRow(addressLine1Label, 1);
				// Visibility and text are bound to the same property, so an empty address line
				// hides its own label.
				addressLine1Label.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddressLine1", converter: (IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));
				addressLine1Label.Style = (Style)FindResource("DetailLabel2Style");
				addressLine1Label.SetBinding(Label.TextProperty, "AddressLine1");
				grid.Children.Add(addressLine1Label);

				var addressLine2Label = new Label();
				Grid.SetRow(addressLine2Label, 2);
				addressLine2Label.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddressLine2", converter: (IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));
				addressLine2Label.Style = (Style)FindResource("DetailLabel2Style");
				addressLine2Label.SetBinding(Label.TextProperty, "AddressLine2");
				grid.Children.Add(addressLine2Label);

				var addressLine3Label = new Label();
				Grid.SetRow(addressLine3Label, 3);
				addressLine3Label.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddressLine3", converter: (IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));
				addressLine3Label.Style = (Style)FindResource("DetailLabel2Style");
				addressLine3Label.SetBinding(Label.TextProperty, "AddressLine3");
				grid.Children.Add(addressLine3Label);

				// The footer splits its width 0.7 to 0.3 by star weights. For example, 300 units
				// of width give 210 to the hours box and 90 to the details label.
				var footerGrid = new Grid {
					Padding = new Thickness(0, 10),
					ColumnDefinitions = {new ColumnDefinition {
						Width = new GridLength(.7, GridUnitType.Star)
					},new ColumnDefinition {
						Width = new GridLength(.3, GridUnitType.Star)
					}}
				};
				Grid.SetRow(footerGrid, 4);

				var openingHoursFrame = new Frame {
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					BackgroundColor = (Color)FindResource("OpeningHoursBackgroundColor"),
					CornerRadius = 5,
					HasShadow = false
				};
				// This sets the row inside the footer grid, not the outer grid. Only column 0 is
				// used there.
				Grid.SetRow(openingHoursFrame, 0);
				Grid.SetColumn(openingHoursFrame, 0);
				// The whole framed box, caption included, is hidden when no opening hours are
				// known, so an empty highlighted box never shows.
				openingHoursFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpeningHours", converter: (IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));

				var openingHoursGrid = new Grid {
					Padding = new Thickness(10),
					VerticalOptions = LayoutOptions.Center,
					ColumnDefinitions = {new ColumnDefinition {
						Width = new GridLength(.3, GridUnitType.Star)
					},new ColumnDefinition {
						Width = new GridLength(.7, GridUnitType.Star)
					}}
				};

				var openingHoursCaptionLabel = new Label();
				Grid.SetColumn(openingHoursCaptionLabel, 0);
				openingHoursCaptionLabel.Style = (Style)FindResource("DetailLabel4Style");
				// The caption is fixed text from the resources, not bound, so it is the same for
				// every row.
				openingHoursCaptionLabel.Text = FindStoreResources.OpeningHours;
				openingHoursGrid.Children.Add(openingHoursCaptionLabel);

				var openingHoursValueLabel = new Label();
				Grid.SetColumn(openingHoursValueLabel, 1);
				openingHoursValueLabel.Style = (Style)FindResource("DetailLabel4Style");
				openingHoursValueLabel.SetBinding(Label.TextProperty, "OpeningHours");
				openingHoursGrid.Children.Add(openingHoursValueLabel);

				openingHoursFrame.Content = openingHoursGrid;
				footerGrid.Children.Add(openingHoursFrame);

				var detailsLayout = new StackLayout {
					Padding = new Thickness(10),
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(detailsLayout, 1);

				var detailsLabel = new Label {
					HorizontalTextAlignment = TextAlignment.Center,
					Style = (Style)FindResource("DetailLabel1Style"),
					Text = FindStoreResources.StoreDetailsButton,
					VerticalTextAlignment = TextAlignment.Center
				};
				detailsLayout.Children.Add(detailsLabel);
				footerGrid.Children.Add(detailsLayout);
				grid.Children.Add(footerGrid);

				cell.View = grid;
				return cell;
			}

			/// <summary>
			/// Looks up a resource the way a StaticResource would: first in each element's own
			/// resources, in the order of parentValues, then in the application's resources, and
			/// throws KeyNotFoundException if neither has it. Every style, color and converter key
			/// used in the template must exist in one of these places, or building the row fails.
			/// </summary>
			private object FindResource(string key) {
				foreach (var parent in parentValues) {
					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
						return value;
				}
				var application = Application.Current;
				if (application?.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
					return applicationValue;
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
