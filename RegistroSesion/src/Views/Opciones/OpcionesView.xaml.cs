/*
 * Loads the options page XAML, then passes the resulting content to the base view.
 */
using Rendara.XamarinViews;
using Xamarin.Forms.Xaml;

namespace RegistroSesion.Views.Opciones
{
    public partial class OpcionesView : ViewBase
    {
        public OpcionesView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which sets the Content read here.
            CreateBaseControls(base.Content);
        }
    }
}
