/*
 * Hides a toolbar item without removing it from its page. On a true-to-false change, it saves
 * Text, Command and IconImageSource and then blanks them. On a false-to-true change, it restores
 * the saved values. Anything assigned to those properties while the item is hidden is overwritten
 * by the restore.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class HideableToolbarItemV2 : ToolbarItem
    {

        public static readonly BindableProperty IsVisibleProperty =
          BindableProperty.Create(propertyName: "IsVisible", returnType: typeof(bool), declaringType: typeof(HideableToolbarItemV2), defaultValue: true, propertyChanged: OnIsVisibleChanged, defaultBindingMode: BindingMode.OneWay);

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var instance = bindable as HideableToolbarItemV2;
            var newBool = (bool)newValue;
            var oldBool = (bool)oldValue;

            // Saving must come before blanking; otherwise the empty values would be what gets
            // restored.
            if (!newBool && oldBool)
            {
                instance.oldText = instance.Text;
                instance.oldCommand = instance.Command;
                instance.oldIconImageSource = instance.IconImageSource;

                instance.Text = "";
                instance.IconImageSource = null;
                // A null Command leaves nothing to run if the blank item is tapped.
                instance.Command = null;
            }

            // Both checks test the actual transition, so a change between equal values does
            // nothing.
            if (newBool && !oldBool)
            {
                instance.Text = instance.oldText;
                instance.IconImageSource = instance.oldIconImageSource;
                instance.Command = instance.oldCommand;
            }
        }

        string oldText = "";
        ImageSource oldIconImageSource = "";
        /// <summary>
        /// Holds the values saved by the last hide, for the next show to restore.
        /// </summary>
        ICommand oldCommand;
    }
}
