using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    [XamlFilePath("LabelStyle.xaml")]
    public partial class LabelStyle : Xamarin.Forms.ResourceDictionary
    {
    }
}
