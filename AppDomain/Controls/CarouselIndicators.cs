/*
 * Draws a horizontal row of round dots that mirrors a carousel. Setting ItemsSource to a new value
 * rebuilds one dot per item and then marks the current page. Changing Position only resets the
 * dots' opacities. Dots are counted only when ItemsSource itself is replaced, because that is the
 * only thing that runs CreateDots; items added to the same collection later add no dots.
 */
using System.Collections;
using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// A row of dots, one per item of ItemsSource; the dot at Position is shown solid and the
    /// others faded. The dots take the app's MainColor.
    /// </summary>
    public class CarouselIndicators : StackLayout
    {
        private const double DotSize = 8;
        private const double FadedOpacity = 0.4;

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(CarouselIndicators), null, propertyChanged: (bindable, oldValue, newValue) => ((CarouselIndicators)bindable).CreateDots());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create("Position", typeof(int), typeof(CarouselIndicators), 0, propertyChanged: (bindable, oldValue, newValue) => ((CarouselIndicators)bindable).MarkPosition());

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public CarouselIndicators()
        {
            Orientation = StackOrientation.Horizontal;
        }

        private void CreateDots()
        {
            Children.Clear();

            if (ItemsSource == null)
            {
                return;
            }

            foreach (var item in ItemsSource)
            {
                // A corner radius of half the 8-unit size, which is 4, rounds each square box into
                // a circle.
                var dot = new BoxView
                {
                    WidthRequest = DotSize,
                    HeightRequest = DotSize,
                    CornerRadius = DotSize / 2,
                    VerticalOptions = LayoutOptions.Center
                };
                // The dynamic resource keeps each dot tied to MainColor, so replacing that
                // resource at run time recolours the dots.
                dot.SetDynamicResource(BoxView.ColorProperty, "MainColor");
                Children.Add(dot);
            }

            // Position may have been set before these dots existed, so it is applied again to the
            // new children.
            MarkPosition();
        }

        private void MarkPosition()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                // A Position outside the range leaves every dot faded, for example -1, or 5 when
                // there are three dots.
                Children[i].Opacity = i == Position ? 1 : FadedOpacity;
            }
        }
    }
}
