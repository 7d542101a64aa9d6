/*
 * Code-behind for a Xamarin.Forms resource dictionary whose entries are defined in paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    public partial class BoxViewStyle: Xamarin.Forms.ResourceDictionary
    {
        public BoxViewStyle()
        {
            // Loads the XAML entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
