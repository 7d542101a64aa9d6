namespace Rendara.ResourceDictionary
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [XamlFilePath("GridStyle.xaml")]
    public partial class GridStyle : global::Xamarin.Forms.ResourceDictionary
    {
        public GridStyle()
        {
            // Loads the XAML styles and merged colours; without this the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
