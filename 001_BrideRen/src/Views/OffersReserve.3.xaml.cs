namespace BrideRen.Views {
    public partial class OffersReserve : global::Xamarin.Forms.ContentPage {
        private sealed partial class az {
            /// <summary>
            /// Every call builds a new cell with its own NameScope, so "AppImageName" is registered
            /// once per row and never clashes between rows.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.ViewCell viewCell = new global::Xamarin.Forms.ViewCell();
                global::Xamarin.Forms.Internals.INameScope nameScope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(viewCell, nameScope);

                global::Xamarin.Forms.Image appImage = new global::Xamarin.Forms.Image();
                nameScope.RegisterName("AppImageName", appImage);
                // Sets StyleId to the registered name only when no StyleId is already present, so
                // an existing one is kept.
                if (appImage.StyleId == null) {
                    appImage.StyleId = "AppImageName";
                }

                global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
                grid.RowSpacing = 0;
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                // The image row is fixed at 180, matching the HeightRequest of both images. The 98
                // + 70 overlay offsets also assume this height.
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(180) });
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });

                // Offer text
                global::Xamarin.Forms.StackLayout offerTextStack = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Grid.SetRow(offerTextStack, 0);
                offerTextStack.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveStack3Style");
                global::Xamarin.Forms.Label offerTextLabel = new global::Xamarin.Forms.Label();
                offerTextLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel3Style");
                offerTextLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("OfferText"));
                offerTextStack.Children.Add(offerTextLabel);
                grid.Children.Add(offerTextStack);

                // Offer image area
                global::Xamarin.Forms.OnPlatform<double> xConstant = new global::Xamarin.Forms.OnPlatform<double>();
                xConstant.Android = 76;
                xConstant.iOS = 68;
                // The OnPlatform value is converted to a double once, when the cell is built, and
                // the constraint lambdas capture that number. Android gives 76 and iOS gives 68.
                // Any other platform gets the default of 0.
                double xOffset = xConstant;

                global::Xamarin.Forms.RelativeLayout imageLayout = new global::Xamarin.Forms.RelativeLayout();
                imageLayout.Resources = new global::Xamarin.Forms.ResourceDictionary();
                // Registers the platform offset in the layout's own resources. The constraints
                // below use the captured xOffset instead.
                imageLayout.Resources.Add("XConstant", xConstant);
                global::Xamarin.Forms.Grid.SetRow(imageLayout, 1);
                imageLayout.BackgroundColor = (global::Xamarin.Forms.Color)FindResource("CacheImageBackgroundColor");

                global::Xamarin.Forms.Image loadingImage = new global::Xamarin.Forms.Image();
                loadingImage.Aspect = global::Xamarin.Forms.Aspect.Fill;
                // The placeholder binds to appImage rather than to the row item, so "IsLoading" is
                // the Image's own loading flag. It shows only while the offer image is still
                // loading.
                loadingImage.BindingContext = appImage;
                loadingImage.HeightRequest = 180;
                loadingImage.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
                loadingImage.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsLoading"));
                global::Xamarin.Forms.RelativeLayout.SetHeightConstraint(loadingImage, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Height));
                global::Xamarin.Forms.RelativeLayout.SetWidthConstraint(loadingImage, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width));
                loadingImage.Source = "LoadingTop.png";
                loadingImage.VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
                imageLayout.Children.Add(loadingImage);

                appImage.Aspect = global::Xamarin.Forms.Aspect.Fill;
                appImage.HeightRequest = 180;
                appImage.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
                global::Xamarin.Forms.RelativeLayout.SetHeightConstraint(appImage, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Height));
                global::Xamarin.Forms.RelativeLayout.SetWidthConstraint(appImage, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width));
                appImage.SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding("OfferImage"));
                appImage.VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
                // appImage is added after loadingImage, so it is drawn above the placeholder.
                // Swapping the two Add calls would let the placeholder cover the loaded image.
                imageLayout.Children.Add(appImage);

                // Points cost
                global::Xamarin.Forms.StackLayout pointsStack = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.RelativeLayout.SetHeightConstraint(pointsStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => 70));
                global::Xamarin.Forms.RelativeLayout.SetWidthConstraint(pointsStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width * 0.23 + 10));
                // The points box starts just right of centre. For a 360-wide parent on Android, x
                // = 180 + 76 = 256 and width = 360 × 0.23 + 10 = 92.8, so the box ends at 348.8,
                // inside the row.
                global::Xamarin.Forms.RelativeLayout.SetXConstraint(pointsStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width * 0.5 + xOffset));
                // With y fixed at 98 and height fixed at 70, the box ends at 168, which keeps it
                // inside the 180-high image row. Raising either number past that total makes the
                // box spill over.
                global::Xamarin.Forms.RelativeLayout.SetYConstraint(pointsStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => 98));
                pointsStack.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveStack4Style");
                global::Xamarin.Forms.Label pointsCostLabel = new global::Xamarin.Forms.Label();
                pointsCostLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel4Style");
                pointsCostLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("PointsCost"));
                pointsStack.Children.Add(pointsCostLabel);
                global::Xamarin.Forms.Label pointsTextLabel = new global::Xamarin.Forms.Label();
                pointsTextLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel5Style");
                // The points caption is fixed localized text and is not bound to the row item.
                pointsTextLabel.Text = global::BrideRen.Resources.CommonResources.PointsText;
                pointsStack.Children.Add(pointsTextLabel);
                imageLayout.Children.Add(pointsStack);

                // Voucher status
                global::Xamarin.Forms.StackLayout statusStack = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.RelativeLayout.SetHeightConstraint(statusStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => 70));
                global::Xamarin.Forms.RelativeLayout.SetWidthConstraint(statusStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width * 0.33 + 10));
                // The status box hugs the left edge. For a width of 360, x = 7.2 and width = 360 ×
                // 0.33 + 10 = 128.8, so it ends at 136 and stays clear of the points box at 256.
                global::Xamarin.Forms.RelativeLayout.SetXConstraint(statusStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width * 0.02));
                global::Xamarin.Forms.RelativeLayout.SetYConstraint(statusStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => 98));
                statusStack.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveStack4Style");
                global::Xamarin.Forms.Label voucherStatusLabel = new global::Xamarin.Forms.Label();
                voucherStatusLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel4Style");
                voucherStatusLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("VoucherStatus"));
                statusStack.Children.Add(voucherStatusLabel);
                imageLayout.Children.Add(statusStack);

                grid.Children.Add(imageLayout);

                // Validity and details
                global::Xamarin.Forms.StackLayout detailsStack = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Grid.SetRow(detailsStack, 2);
                detailsStack.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveStack5Style");
                global::Xamarin.Forms.Label voucherValidLabel = new global::Xamarin.Forms.Label();
                // The validity label is visible only when the converter accepts VoucherValidText.
                // The text itself is bound separately below.
                voucherValidLabel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("VoucherValidText", converter: (global::Xamarin.Forms.IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));
                voucherValidLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel7Style");
                voucherValidLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("VoucherValidText"));
                detailsStack.Children.Add(voucherValidLabel);
                global::Xamarin.Forms.Label findOutMoreLabel = new global::Xamarin.Forms.Label();
                findOutMoreLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel6Style");
                findOutMoreLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("FindOutMore"));
                // Renders FindOutMore as HTML markup rather than plain text.
                findOutMoreLabel.TextType = global::Xamarin.Forms.TextType.Html;
                detailsStack.Children.Add(findOutMoreLabel);
                grid.Children.Add(detailsStack);

                viewCell.View = grid;
                return viewCell;
            }

            /// <summary>
            /// Looks through parentValues in order and returns the first match, so nearer scopes
            /// override application-wide resources. If no scope has the key, the Application
            /// indexer is used, which throws when the key is missing there too.
            /// </summary>
            private object FindResource(string key) {
                foreach (object parent in parentValues) {
                    if (parent is global::Xamarin.Forms.VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value)) {
                        return value;
                    }
                }
                return global::Xamarin.Forms.Application.Current.Resources[key];
            }
        }
    }
}
