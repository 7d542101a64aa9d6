/*
 * Backs a XAML-defined Xamarin.Forms resource dictionary, loading its entries when constructed.
 */
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    public partial class PickerStyle : Xamarin.Forms.ResourceDictionary
    {
        /// <summary>
        /// Without InitializeComponent, the dictionary stays empty of its XAML resources.
        /// </summary>
        public PickerStyle() => InitializeComponent();
    }
}
