using AppDomain.Controls;
using BrideRen.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileStyle : ResourceDictionary
    {
        public ProfileStyle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The result is unboxed by callers with (Style) or (Color) casts; a missing "MainColor"
        /// key makes the (Color) cast throw on null, while a missing style key just leaves Style
        /// null.
        /// </summary>
        private object FindResource(string key)
        {
            // Keys defined in this dictionary win over application-level resources with the same
            // key; a key found in neither returns null.
            if (TryGetValue(key, out var value))
                return value;
            // Application.Current is null before the app object exists, so the app-level lookup is
            // skipped then rather than throwing.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Builds the profile page template: a scrolling form in the top 92% of the height and a
        /// ContentPresenter in the bottom 8% for the page's own content. Star weights are relative,
        /// so 0.92 and 0.08 split the height like 92 and 8 would.
        /// </summary>
        private Grid CreateProfilePage3Template()
        {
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
            Grid.SetColumnSpan(headerLabel, 2);
            content.Children.Add(headerLabel);

            var contactByLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)FindResource("DataLabelLeftStyle"),
                Text = SignUpResources.ContactBy,
                VerticalOptions = LayoutOptions.Start
            };
            // Row 1 of the content grid is left empty and has Auto height, so it collapses to
            // nothing; rows 2 and 4 carry the contact choice and the delete button.
            Grid.SetRow(contactByLabel, 2);
            Grid.SetColumn(contactByLabel, 0);
            content.Children.Add(contactByLabel);

            var contactStack = new StackLayout();
            Grid.SetRow(contactStack, 2);
            Grid.SetColumn(contactStack, 1);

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

            // Each option takes one row of contactGrid, with the label in the 70% column and the
            // checkbox in the 20% column; the first 10% column and rows 3 and 4 stay empty.
            AddContactOption(contactGrid, 0, "Parent.BindingContext.ContactByEmail", SignUpResources.ContactByEmail);
            AddContactOption(contactGrid, 1, "Parent.BindingContext.ContactBySMS", SignUpResources.ContactBySms);
            AddContactOption(contactGrid, 2, "Parent.BindingContext.ContactByInApp", SignUpResources.ContactByInApp);

            contactStack.Children.Add(contactGrid);
            content.Children.Add(contactStack);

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
            // Spanning both columns gives the delete button the full form width; the 40-unit top
            // margin separates it from the contact options.
            Grid.SetRow(deleteFrame, 4);
            Grid.SetColumn(deleteFrame, 0);
            Grid.SetColumnSpan(deleteFrame, 2);

            var deleteTap = new TapGestureRecognizer();
            // TemplateBinding resolves against the templated parent, so the path climbs to that
            // parent's Parent and binds to its BindingContext, where DeleteMyAccountCommand must
            // live.
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.DeleteMyAccountCommand"));
            deleteFrame.GestureRecognizers.Add(deleteTap);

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
            // The icon sits in the left 20% column and the text in the middle 60%, leaving the
            // right 20% empty so the text stays visually centred.
            Grid.SetColumn(deleteImage, 0);
            deleteGrid.Children.Add(deleteImage);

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

            // The page's own content is shown here, below the scroll area, so it stays visible
            // while the form scrolls.
            var presenter = new ContentPresenter();
            Grid.SetRow(presenter, 1);
            root.Children.Add(presenter);

            return root;
        }

        private void AddContactOption(Grid grid, int row, string checkedPath, string text)
        {
            var checkbox = new CustomCheckbox
            {
                Style = (Style)FindResource("ImageCheckbox")
            };
            Grid.SetRow(checkbox, row);
            Grid.SetColumn(checkbox, 2);
            // The checked state is bound two levels up through Parent.BindingContext, so the page
            // using this template needs a view model exposing the ContactBy properties.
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
    }
}
