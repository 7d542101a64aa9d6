/*
 * Shows every item of a bindable collection as a plain child view, creating all views up front.
 * Changes to ItemsSource, ItemTemplate, MaxItems or ItemsLayout, and CollectionChanged events from
 * the source collection, all lead to CreateItems. CreateItems discards every child view and
 * rebuilds them from the start.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    /// <summary>
    /// Muestra una vista por elemento de ItemsSource (como mucho MaxItems), creada con ItemTemplate y
    /// con el elemento como BindingContext, dentro del layout que crea ItemsLayout (por defecto un
    /// StackLayout vertical). Se rehace al cambiar la colección.
    /// </summary>
    public class ItemsControl : ContentView
    {
        #region Propiedades enlazables

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsControl), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsControl), null, propertyChanged: OnItemsChanged);

        /// <summary>
        /// Typed as DataTemplate, but its content is cast to Layout&lt;View&gt; when applied, so
        /// the template must produce a layout.
        /// </summary>
        public static readonly BindableProperty ItemsLayoutProperty =
            BindableProperty.Create(nameof(ItemsLayout), typeof(DataTemplate), typeof(ItemsControl), null, propertyChanged: OnItemsLayoutChanged);

        /// <summary>
        /// The default int.MaxValue leaves the list uncapped; zero or a negative value shows no
        /// items, because Take yields nothing for those.
        /// </summary>
        public static readonly BindableProperty MaxItemsProperty =
            BindableProperty.Create(nameof(MaxItems), typeof(int), typeof(ItemsControl), int.MaxValue, propertyChanged: OnItemsChanged);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate ItemsLayout
        {
            get => (DataTemplate)GetValue(ItemsLayoutProperty);
            set => SetValue(ItemsLayoutProperty, value);
        }

        public int MaxItems
        {
            get => (int)GetValue(MaxItemsProperty);
            set => SetValue(MaxItemsProperty, value);
        }

        #endregion

        /// <summary>
        /// Receives the item views; OnItemsLayoutChanged replaces it, and CreateItems always fills
        /// whichever layout is current.
        /// </summary>
        Layout<Xamarin.Forms.View> _itemsHost = new StackLayout();

        public ItemsControl()
        {
            Content = _itemsHost;
        }

        #region Métodos privados

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ItemsControl)bindable;

            // Unsubscribing from the old collection keeps its later changes from rebuilding this
            // control.
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= control.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += control.OnCollectionChanged;

            control.CreateItems();
        }

        static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ItemsControl)bindable).CreateItems();
        }

        static void OnItemsLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ItemsControl)bindable;
            // The new layout becomes both Content and the host, and the old host's children are
            // not moved, so CreateItems refills the new one.
            control.Content = control._itemsHost = (Layout<Xamarin.Forms.View>)((DataTemplate)newValue).CreateContent();
            control.CreateItems();
        }

        /// <summary>
        /// Every kind of change (add, remove, reset) rebuilds all views; there is no incremental
        /// update.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CreateItems();
        }

        void CreateItems()
        {
            // Clearing first means a null ItemsSource or ItemTemplate leaves the control empty
            // instead of showing stale views.
            _itemsHost.Children.Clear();

            if (ItemsSource == null || ItemTemplate == null)
                return;

            // Cast<object> lets LINQ work on a non-generic IEnumerable; for example, five items
            // with MaxItems 3 show only the first three.
            foreach (var item in ItemsSource.Cast<object>().Take(MaxItems))
            {
                // The template root must be a View, or this cast throws.
                var view = (Xamarin.Forms.View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                _itemsHost.Children.Add(view);
            }
        }

        #endregion
    }
}
