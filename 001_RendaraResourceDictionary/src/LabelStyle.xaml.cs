using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    [XamlFilePath("LabelStyle.xaml")]
    public partial class LabelStyle : Xamarin.Forms.ResourceDictionary
    {
        public LabelStyle()
        {
            // Loads the styles declared in markup; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
