/*
 * Builds the side-menu entries. Each call returns a new collection of three CustomMenuItem
 * objects, and each item pairs a localized title, a target view model type and an icon read from
 * the application resources.
 */
using Rendara.ControlsNuGet.Model;
using RegistroSesion.Enumerados;
using RegistroSesion.Models;
using RegistroSesion.Resources;
using RegistroSesion.ViewModels.ControlPresencia;
using RegistroSesion.ViewModels.Grafico;
using RegistroSesion.ViewModels.Incidencias;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Rendara.XamarinResources.ImageResource;

namespace RegistroSesion.Services.Menu
{
    public class MenuService:IMenuService
    {
        public ObservableCollection<CustomMenuItem> LoadMenu()
        {
            // Each icon key must exist in Application.Current.Resources and hold a
            // FileImageSource, or the cast throws. The Ayuda item carries a null view model type.
            ObservableCollection<CustomMenuItem> menu = new ObservableCollection<CustomMenuItem>() {
                new CustomMenuItem(AppResource.SesionesUsuario,typeof(ListaControlPresenciaViewModel),
                BaseImageResourceExtension.GetImage((FileImageSource)Application.Current.Resources["blueConfig"]),false,false),
                new CustomMenuItem(AppResource.Estadisticas,typeof(GraficoViewModel),
                BaseImageResourceExtension.GetImage((FileImageSource)Application.Current.Resources["Grafico"]),false,false),
                new CustomMenuItem(AppResource.Ayuda,null,
                BaseImageResourceExtension.GetImage((FileImageSource)Application.Current.Resources["VideoIcon"]),false,false),
            };

            return menu;
        }
      


    }
}
