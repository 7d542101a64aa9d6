/*
 * Code-behind of a page whose layout comes from compiled XAML.
 */
using Rendara.XamarinViews;
using Xamarin.Forms.Xaml;

namespace RegistroSesion.Views.ControlPresencia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlPresenciaView : ViewBase
    {
        public ControlPresenciaView()
        {
            InitializeComponent();
            // Passes the Content built by InitializeComponent, so this call must come after it.
            CreateBaseControls(base.Content);
        }
    }
}
