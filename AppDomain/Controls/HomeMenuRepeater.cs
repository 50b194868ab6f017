/*
 * Lays out home menu tiles as equal-width columns of a one-row grid. Setting ItemsSource moves the
 * CollectionChanged subscription from the old collection to the new one and then rebuilds. Any
 * later change to that collection rebuilds again, and so does a new ItemTemplate. Each rebuild
 * discards every tile and column and recreates all of them from the template.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using AppDomain.Models;
using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// One row of home menu tiles: a column per item of ItemsSource, each made from ItemTemplate
    /// with the item as its BindingContext. The row is rebuilt when ItemsSource is replaced or
    /// its items change.
    /// </summary>
    public class HomeMenuRepeater : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(ObservableCollection<HomeMenuItem>), typeof(HomeMenuRepeater), null, propertyChanged: OnItemsSourceChanged);

        public ObservableCollection<HomeMenuItem> ItemsSource
        {
            get { return (ObservableCollection<HomeMenuItem>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(HomeMenuRepeater), null, propertyChanged: (bindable, oldValue, newValue) => ((HomeMenuRepeater)bindable).Rebuild());

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var repeater = (HomeMenuRepeater)bindable;

            // Unsubscribing stops a collection that is no longer shown from triggering rebuilds of
            // this repeater.
            if (oldValue is ObservableCollection<HomeMenuItem> oldItems)
            {
                oldItems.CollectionChanged -= repeater.OnItemsChanged;
            }

            if (newValue is ObservableCollection<HomeMenuItem> newItems)
            {
                newItems.CollectionChanged += repeater.OnItemsChanged;
            }

            repeater.Rebuild();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            Children.Clear();
            ColumnDefinitions.Clear();

            // Both are needed. If either is null the grid stays empty, since it was just cleared.
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }

            foreach (var item in ItemsSource)
            {
                // The template's content is cast to View, so the template must produce a View and
                // not a cell.
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;

                // The column index is read before the column is added, so the first tile gets
                // column 0, the second column 1, and so on. With three items, each star column
                // takes a third of the width.
                SetColumn(view, ColumnDefinitions.Count);
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                Children.Add(view);
            }
        }
    }
}
