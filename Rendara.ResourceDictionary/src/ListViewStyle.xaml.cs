/*
 * Builds a Xamarin.Forms resource dictionary filled from its companion XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    public partial class ListViewStyle : Xamarin.Forms.ResourceDictionary
    {
        public ListViewStyle()
        {
            // Loads the XAML-declared entries; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
