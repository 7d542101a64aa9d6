/*
 * Adds two InitCrud overloads, one taking an object parameter, one a nullable id.
 */
using System.Threading.Tasks;

namespace Rendara.XamarinViewModelsBase
{
    public interface IViewModelCrud : IViewModelBase
    {
        Task InitCrud(object parameter, object parameter2 = null, object mensaje = null);

        Task InitCrud(int? id, object parameter2 = null, object mensaje = null);
    }
}
