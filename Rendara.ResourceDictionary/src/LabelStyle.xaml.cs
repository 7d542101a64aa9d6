/*
 * Code-behind for a XAML resource dictionary, compiled ahead of time and filled on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelStyle : Xamarin.Forms.ResourceDictionary
    {
        public LabelStyle()
        {
            // Loads the XAML-defined entries into this dictionary.
            InitializeComponent();
        }
    }
}
