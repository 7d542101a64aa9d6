/*
 * A tappable menu view whose items, template, column count, selection command and tap animation
 * are set through bindable properties. A change to ItemTemplate is forwarded to the _collection
 * element. A tap on a Frame first awaits either the custom animation delegate or a default scale
 * pulse. It then runs ItemSelectedCommand with a clone of the frame's CustomMenuItem binding
 * context. A flag ignores further taps until this sequence finishes.
 */
using Rendara.ControlsNuGet.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ControlsNuGet.Controls.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlMenu : ContentView
    {
        /// <summary>
        /// Value Columns returns when nothing has been set or bound.
        /// </summary>
        const int DEFAULT_COLUMNS = 3;

        /// <summary>
        /// True while a tap is being handled, so taps arriving during the awaited animation are
        /// dropped; it is reset only after the command step.
        /// </summary>
        bool _isItemTapped;

        public ControlMenu()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty ItemSelectedCommandProperty =
          BindableProperty.Create(nameof(ItemSelectedCommand), typeof(ICommand), typeof(ControlMenu), null, BindingMode.OneWay);

        public ICommand ItemSelectedCommand
        {
            get { return (ICommand)GetValue(ItemSelectedCommandProperty); }
            set { SetValue(ItemSelectedCommandProperty, value); OnPropertyChanged(); }
        }

        public static readonly BindableProperty ItemsProperty =
          BindableProperty.Create(nameof(Items), typeof(IEnumerable<CustomMenuItem>), typeof(ControlMenu), null, BindingMode.OneWay);

        public IEnumerable<CustomMenuItem> Items
        {
            get { return (IEnumerable<CustomMenuItem>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); OnPropertyChanged(); }
        }

        /// <summary>
        /// Custom tap animation; it receives the tapped Frame and is awaited before the command
        /// runs.
        /// </summary>
        public delegate Task OnSelectedItemDelegate(VisualElement selectedItem);

        public static readonly BindableProperty OnSelectedItemActionProperty =
          BindableProperty.Create(nameof(OnSelectedItemAction), typeof(OnSelectedItemDelegate), typeof(ControlMenu), null, BindingMode.OneWay);

        public OnSelectedItemDelegate OnSelectedItemAction
        {
            get { return (OnSelectedItemDelegate)GetValue(OnSelectedItemActionProperty); }
            set { SetValue(OnSelectedItemActionProperty, value); OnPropertyChanged(); }
        }

        public static readonly BindableProperty ItemTemplateProperty =
          BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ControlMenu), null, BindingMode.OneWay, propertyChanged: OnItemTemplateChanged);

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); OnPropertyChanged(); }
        }

        public static readonly BindableProperty ColumnsProperty =
          BindableProperty.Create(nameof(Columns), typeof(int), typeof(ControlMenu), DEFAULT_COLUMNS, BindingMode.OneWay);

        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); OnPropertyChanged(); }
        }

        /// <summary>
        /// Forwards the new template to _collection; a value that is not a DataTemplate is passed
        /// on as null.
        /// </summary>
        static void OnItemTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as ControlMenu;

            if (view != null)
                view._collection.ItemTemplate = newValue as DataTemplate;
        }

        /// <summary>
        /// For example, two quick taps: the first sets the flag and awaits the 140 ms default
        /// pulse; the second finds the flag set and does nothing.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!_isItemTapped)
            {
                var selectedItem = sender as Frame;

                if (selectedItem != null)
                {
                    _isItemTapped = true;

                    // A custom delegate replaces the default pulse rather than running alongside
                    // it.
                    if (OnSelectedItemAction != null)
                    {
                        await OnSelectedItemAction(selectedItem);
                    }
                    else
                    {
                        await DefaultSelectedItemAction(selectedItem);
                    }

                    var itemSelected = selectedItem.BindingContext as CustomMenuItem;

                    if (itemSelected != null)
                    {
                        // A null command yields null here, which ?? turns into false, so nothing
                        // executes.
                        if (ItemSelectedCommand?.CanExecute(itemSelected) ?? false)
                        {
                            // CanExecute is checked against the bound item, but Execute receives
                            // the result of Clone() instead.
                            ItemSelectedCommand?.Execute(itemSelected?.Clone());
                        }
                    }

                    _isItemTapped = false;
                }
            }
        }

        /// <summary>
        /// Shrinks the element to 90% over 70 ms, then restores full size over another 70 ms.
        /// </summary>
        private async Task DefaultSelectedItemAction(VisualElement item)
        {
            await item.ScaleTo(0.9, 70, Easing.Linear);
            await item.ScaleTo(1, 70, Easing.Linear);
        }
    }
}
