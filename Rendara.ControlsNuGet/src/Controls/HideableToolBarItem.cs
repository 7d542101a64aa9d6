/*
 * Shows or hides a toolbar item by adding it to or removing it from the ToolbarItems of the page
 * held in Parent. Visibility changes made while Parent is null are ignored. The constructor
 * therefore re-applies the current IsVisible 100 ms later, so a Parent assigned just after
 * construction still gets the initial state.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class HideableToolBarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty =
                      BindableProperty.Create(propertyName: "IsVisible", returnType: typeof(bool), declaringType: typeof(HideableToolBarItem), defaultValue: true, propertyChanged: OnIsVisibleChanged, defaultBindingMode: BindingMode.TwoWay);

        public HideableToolBarItem()
        {
            InitVisibility();
        }

        /// <summary>
        /// This hides the inherited Element.Parent; only this property is consulted.
        /// </summary>
        public ContentPage Parent { get; set; }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        private static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var instance = bindable as HideableToolBarItem;
            if (instance.Parent == null)
            {
                return;
            }

            var items = instance.Parent.ToolbarItems;

            // The Contains checks keep repeated calls from adding the item twice or removing it
            // when it is absent.
            if ((bool)newValue && !items.Contains(instance))
            {
                items.Add(instance);
            }
            else if (!((bool)newValue) && items.Contains(instance))
            {
                items.Remove(instance);
            }
        }

        private async void InitVisibility()
        {
            await Task.Delay(100);
            // Passing false as the old value is harmless, because only newValue decides the
            // action.
            OnIsVisibleChanged(this, false, IsVisible);
        }
    }
}
