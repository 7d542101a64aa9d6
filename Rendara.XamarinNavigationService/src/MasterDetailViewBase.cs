using Xamarin.Forms;

namespace Rendara.XamarinNavigationService
{
    /// <summary>
    /// Página principal con menú (Master) y contenido (Detail). NavigationService pone en Detail una
    /// NavigationPage con las páginas a las que se navega.
    /// </summary>
    public class MasterDetailViewBase : MasterDetailPage
    {
    }
}
