/*
 * A Xamarin.Forms resource dictionary whose entries come from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    public partial class SwitchStyle : Xamarin.Forms.ResourceDictionary
    {
		public SwitchStyle()
        {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
