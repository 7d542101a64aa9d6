/*
 * Code-behind for a XAML resource dictionary whose constructor loads the entries declared in its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    public partial class FontsSize : Xamarin.Forms.ResourceDictionary
    { 
        public FontsSize()
        {
            InitializeComponent();
        }
    }
}
