/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RegistroSesion.Views.ContenedorImagen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContenedorImagenView : ContentPage
    {
        public ContenedorImagenView()
        {
            // Loads the XAML layout; named elements stay unset until this call runs.
            InitializeComponent();
        }
    }
}
