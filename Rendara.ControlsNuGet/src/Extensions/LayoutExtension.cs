/*
 * Declares an attached bool IsItemsHost on Layout<View>, read and written through the layout's
 * bindable storage. It also provides GetInternalField, which reads a named field from an element's
 * runtime type by reflection.
 */
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Extensions
{
    // Propiedad adicional al Layout XamarinForm, para que se pueda marcar transitioner como ItemsHost
    // Xamarin Forms no lo permite nativamente
    internal static class LayoutExtension
    {
        /// <summary>
        /// Attached property with a default of false, so unmarked layouts report false.
        /// </summary>
        public static readonly BindableProperty IsItemsHostProperty =
        BindableProperty.CreateAttached("IsItemsHost", typeof(bool), typeof(Layout<View>), default(bool));

        public static bool GetIsItemsHost(Layout<View> layout)
        {
            return (bool)layout.GetValue(IsItemsHostProperty);
        }

        public static void SetIsItemsHost(Layout<View> layout, bool value)
        {
            layout.SetValue(IsItemsHostProperty, value);
        }
    }

    public static class XamarinFormsExtensions
    {
        /// <summary>
        /// Returns null when no field matches, and throws InvalidCastException when the value is
        /// not a T. Type.GetField does not return private fields declared on base types;
        /// FlattenHierarchy affects only static members.
        /// </summary>
        public static T GetInternalField<T>(this BindableObject element, string propertyKeyName) where T : class
            => (T)element.GetType()
                .GetField(propertyKeyName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy |
                        System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                ?.GetValue(element);
    }
}
