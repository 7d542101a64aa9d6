/*
 * Supplies a Xamarin.Forms resource dictionary whose entries come from companion XAML markup.
 */
namespace Rendara.ResourceDictionary
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    public partial class GridStyle : global::Xamarin.Forms.ResourceDictionary
    {
        public GridStyle()
        {
            // Populates the dictionary from its XAML markup.
            this.InitializeComponent();
        }
    }
}
