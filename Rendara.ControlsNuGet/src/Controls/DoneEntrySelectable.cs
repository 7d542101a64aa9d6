/*
 * An Entry that adds a bindable LineColor, defaulting to Color.Default with one-way binding.
 * Nothing in this class reads the value, so any visual effect comes from whatever consumes the
 * property.
 */
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class DoneEntrySelectable : Entry
    {
        public static readonly BindableProperty LineColorProperty = BindableProperty.Create(propertyName: nameof(LineColor), returnType: typeof(Color), declaringType: typeof(DoneEntrySelectable), defaultValue: Color.Default, defaultBindingMode: BindingMode.OneWay);

        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }

        public DoneEntrySelectable()
        {
        }
    }
}
