/*
 * Declares page view model hooks: three InitAsync overloads with optional parameter and message,
 * plus appearing and disappearing.
 */
using System.Threading.Tasks;

namespace Rendara.XamarinViewModelsBase
{
    public interface IViewModelBase
    {
        Task InitAsync(object navigationData);

        Task InitAsync(object navigationData, object parameter);

        Task InitAsync(object navigationData, object parameter, string mensaje);

        void OnAppearing();

        void OnDisappearing();
    }
}
