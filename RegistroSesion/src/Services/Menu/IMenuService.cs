/*
 * Supplies the menu items as an observable collection for binding.
 */
using Rendara.ControlsNuGet.Model;
using System.Collections.ObjectModel;

namespace RegistroSesion.Services.Menu
{
    public interface IMenuService
    {
        ObservableCollection<CustomMenuItem> LoadMenu();
    }
}
