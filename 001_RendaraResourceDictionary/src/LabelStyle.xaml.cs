using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelStyle : Xamarin.Forms.ResourceDictionary
    {
        /// <summary>
        /// Dictionary holding the app's label styles; merges Colours.xaml and FontsSize.xaml first.
        /// </summary>
        public LabelStyle()
        {
            // Loads the XAML, which must resolve its merged resources before any StaticResource
            // lookup.
            InitializeComponent();
        }
    }
}
