/*
 * Code-behind for a build-time-compiled XAML resource dictionary that loads its entries when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatePickerStyle : Xamarin.Forms.ResourceDictionary
    {
        public DatePickerStyle()
        {
            // Loads the entries declared in the paired XAML into this dictionary.
            InitializeComponent();
        }
    }
}
