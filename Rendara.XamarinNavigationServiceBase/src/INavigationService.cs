using System;
using System.Threading.Tasks;
using Rendara.XamarinViewModelsBase;

namespace Rendara.XamarinNavigationServiceBase
{
    /// <summary>
    /// Contract for moving between screens by view model instance, Type or type argument, with an
    /// optional id, popup and control over the back history.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Navega al View cuyo ViewModel Type esté en la primera página
        /// </summary>
        Task NavigateToStart();

        /// <summary>
        /// Navega al View asociado al ViewModel especificado
        /// </summary>
        /// <param name="viewModel">ViewModel del cual se requiere obtener el View</param>
        /// <param name="backNavigation">Si es false, no agrega esta navegación a la pila para navegar hacia atrás</param>
        /// <param name="pushPage">Si es true, navega a la página hija del contenedor especificado en la vista en lugar del View de la Page</param>
        Task NavigateToAsync(IViewModelBase viewModel, bool backNavigation = true, bool pushPage = false);

        /// <summary>
        /// Navega al View asociado al ViewModel especificado
        /// </summary>
        /// <param name="viewModel">ViewModel del cual se requiere obtener el View</param>
        /// <param name="parameter">Parámetro que se pasará al ViewModel de la página asociada por la propiedad NavParam</param>
        /// <param name="parameter2">Parámetro que se pasará al ViewModel de la página asociada por la propiedad NavParam2</param>
        /// <param name="mensaje">Parámetro que se pasará al ViewModel de la página asociada por la propiedad Mensaje</param>
        /// <param name="backNavigation">Si es false, no agrega esta navegación a la pila para navegar hacia atrás</param>
        /// <param name="pushPage">Si es true, navega a la página hija del contenedor especificado en la vista en lugar del View de la Page</param>
        Task NavigateToAsync(IViewModelBase viewModel, object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false);

        Task NavigateToAsync<TViewModel>(bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelBase;

        /// <summary>
        /// Up to three values reach the target view model: parameter, parameter2 and mensaje, in
        /// that order.
        /// </summary>
        Task NavigateToAsync<TViewModel>(object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelBase;

        Task NavigateToAsync(Type viewModelType, bool backNavigation = true, bool pushPage = false);

        Task NavigateToAsync(Type viewModelType, object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false);

        /// <summary>
        /// Item navigation requires IViewModelCrud, but the Type overload below takes any Type, so
        /// this rule is not checked at compile time there.
        /// </summary>
        Task NavigateToItemAsync<TViewModel>(int id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
            where TViewModel : IViewModelCrud;

        /// <summary>
        /// Here the objects start at parameter, while in the overload above they start at
        /// parameter2, so positional arguments shift by one between the two.
        /// </summary>
        Task NavigateToItemAsync<TViewModel>(int id, object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
           where TViewModel : IViewModelCrud;

        Task NavigateToItemAsync(Type viewModelType, int id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false);

        Task NavigateBackAsync();

        Task RemoveLastFromBackStackAsync();

        /// <summary>
        /// Popups take a required animate flag and have no backNavigation or pushPage options.
        /// </summary>
        Task NavigateToPopupAsync<TViewModel>(bool animate, object parameter2 = null, object mensaje = null) where TViewModel : IViewModelBase;

        Task NavigateToPopupAsync<TViewModel>(object parameter, bool animate, object parameter2 = null, object mensaje = null)
            where TViewModel : IViewModelBase;

        /// <summary>
        /// Unlike NavigateToItemAsync, item popups only require IViewModelBase.
        /// </summary>
        Task NavigateToItemPopupAsync<TViewModel>(int id, bool animate, object parameter2 = null, object mensaje = null)
            where TViewModel : IViewModelBase;

        Task NavigateToItemPopupAsync<TViewModel>(int id, object parameter, bool animate, object parameter2 = null, object mensaje = null)
            where TViewModel : IViewModelBase;

        /// <summary>
        /// Pairs a view model type with its view type, and navigation by view model relies on this
        /// pairing.
        /// </summary>
        void AddPageViewModelMapping(Type viewModel, Type view);
    }
}
