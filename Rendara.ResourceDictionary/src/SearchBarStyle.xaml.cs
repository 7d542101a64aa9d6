/*
 * Xamarin.Forms resource dictionary whose entries are loaded from paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    public partial class SearchBarStyle : Xamarin.Forms.ResourceDictionary
    {
        public SearchBarStyle()
        {
            // Without this call the dictionary holds none of its XAML-declared resources.
            InitializeComponent();
        }
    }
}
