/*
 * Code-behind for a popup page, built on the Rg.Plugins.Popup PopupPage, whose layout comes from
 * compiled XAML and which adds no behavior of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;


namespace RegistroSesion.Views.Incidencias
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidenciasView : PopupPage
    {
        //---------------------------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public IncidenciasView()
        {
            // Builds the controls declared in the paired XAML; its named elements can't be used
            // before this call returns.
            InitializeComponent();
        }

        //---------------------------------------------------
    }
}
