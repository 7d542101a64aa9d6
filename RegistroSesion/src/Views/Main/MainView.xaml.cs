/*
 * Code-behind for the main master-detail page; its constructor only builds the layout declared in
 * XAML.
 */
using Xamarin.Forms;

namespace RegistroSesion.Views.Main
{
    public partial class MainView : Rendara.XamarinNavigationService.MasterDetailViewBase
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
