/*
 * Every public navigation call leads to one of two private paths: InternalNavigateToAsync for
 * pages and InternalNavigateToPopupAsync for popups. Unless an instance is passed in, the
 * ViewModel is first resolved by its type. Both paths build the page through CreatePage, which
 * depends on mappings registered beforehand with AddPageViewModelMapping, and both end in
 * InitViewModel. Back navigation and back-stack removal act only on the NavigationPage stack
 * chosen by GetCurrentNavigation, not on popups shown through PopupNavigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rendara.XamarinNavigationService
{
    /// <summary>
    /// Navegación por ViewModel: resuelve el ViewModel con Locator, crea el View asociado
    /// (AddPageViewModelMapping), los enlaza, lo muestra y después lo inicia con los valores recibidos.
    /// Las páginas simples (ConfigValues.SimplePageViewTypes) y los MasterDetail pasan a ser la página
    /// principal; las demás van al Detail del MasterDetail; los popups van por Rg.Plugins.Popup.
    /// pushPage no se tiene en cuenta: ninguna llamada lo pone a true.
    /// </summary>
    public class NavigationService : INavigationService
    {
        #region Variables de Clase

        /// <summary>
        /// Maps a ViewModel type to its View type; only AddPageViewModelMapping writes it and only
        /// CreatePage reads it.
        /// </summary>
        readonly Dictionary<Type, Type> _mappings = new Dictionary<Type, Type>();

        #endregion

        #region INavigationService

        public Task NavigateToStart()
        {
            // With backNavigation false the start page is never pushed onto an existing stack: it
            // becomes the main page or replaces the Detail of a MasterDetail main page.
            return NavigateToAsync(ConfigValues.StartPageViewModelType, false, false);
        }

        public Task NavigateToAsync(IViewModelBase viewModel, bool backNavigation = true, bool pushPage = false)
        {
            // Uses the given instance as it is, without resolving through Locator; isItem is
            // false, so the ViewModel receives null as navigation data.
            return InternalNavigateToAsync(viewModel, null, false, null, null, null, backNavigation);
        }

        public Task NavigateToAsync(IViewModelBase viewModel, object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
        {
            return InternalNavigateToAsync(viewModel, parameter, false, null, parameter2, mensaje, backNavigation);
        }

        public Task NavigateToAsync<TViewModel>(bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelBase
        {
            return NavigateToAsync(typeof(TViewModel), backNavigation, pushPage);
        }

        public Task NavigateToAsync<TViewModel>(object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelBase
        {
            return NavigateToAsync(typeof(TViewModel), parameter, parameter2, mensaje, backNavigation, pushPage);
        }

        public Task NavigateToAsync(Type viewModelType, bool backNavigation = true, bool pushPage = false)
        {
            return InternalNavigateToAsync(CreateViewModel(viewModelType), null, false, null, null, null, backNavigation);
        }

        public Task NavigateToAsync(Type viewModelType, object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
        {
            return InternalNavigateToAsync(CreateViewModel(viewModelType), parameter, false, null, parameter2, mensaje, backNavigation);
        }

        public Task NavigateToItemAsync<TViewModel>(int id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
            where TViewModel : IViewModelCrud
        {
            // Goes through the Type overload, so parameter stays null and parameter2 reaches
            // InitViewModel as the extra value.
            return NavigateToItemAsync(typeof(TViewModel), id, parameter2, mensaje, backNavigation, pushPage);
        }

        public Task NavigateToItemAsync<TViewModel>(int id, object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
           where TViewModel : IViewModelCrud
        {
            // Both parameter and parameter2 are passed along; for a crud ViewModel a non-null
            // parameter takes the place of parameter2 as InitCrud's second argument.
            return InternalNavigateToAsync(CreateViewModel(typeof(TViewModel)), parameter, true, id, parameter2, mensaje, backNavigation);
        }

        public Task NavigateToItemAsync(Type viewModelType, int id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
        {
            return InternalNavigateToAsync(CreateViewModel(viewModelType), null, true, id, parameter2, mensaje, backNavigation);
        }

        public async Task NavigateBackAsync()
        {
            INavigation navigation = GetCurrentNavigation();

            // A count above one keeps the root page in place; if GetCurrentNavigation finds no
            // navigation, nothing happens.
            if (navigation != null && navigation.NavigationStack.Count > 1)
            {
                await navigation.PopAsync();
            }
        }

        public Task RemoveLastFromBackStackAsync()
        {
            INavigation navigation = GetCurrentNavigation();

            if (navigation != null && navigation.NavigationStack.Count > 1)
            {
                // Removes the page just below the top one: with a stack A, B, C it removes B, so
                // going back from C lands on A.
                navigation.RemovePage(navigation.NavigationStack[navigation.NavigationStack.Count - 2]);
            }

            return Task.CompletedTask;
        }

        public Task NavigateToPopupAsync<TViewModel>(bool animate, object parameter2 = null, object mensaje = null) where TViewModel : IViewModelBase
        {
            return InternalNavigateToPopupAsync(CreateViewModel(typeof(TViewModel)), null, false, null, parameter2, mensaje, animate);
        }

        public Task NavigateToPopupAsync<TViewModel>(object parameter, bool animate, object parameter2 = null, object mensaje = null)
            where TViewModel : IViewModelBase
        {
            return InternalNavigateToPopupAsync(CreateViewModel(typeof(TViewModel)), parameter, false, null, parameter2, mensaje, animate);
        }

        public Task NavigateToItemPopupAsync<TViewModel>(int id, bool animate, object parameter2 = null, object mensaje = null)
            where TViewModel : IViewModelBase
        {
            return InternalNavigateToPopupAsync(CreateViewModel(typeof(TViewModel)), null, true, id, parameter2, mensaje, animate);
        }

        public Task NavigateToItemPopupAsync<TViewModel>(int id, object parameter, bool animate, object parameter2 = null, object mensaje = null)
            where TViewModel : IViewModelBase
        {
            return InternalNavigateToPopupAsync(CreateViewModel(typeof(TViewModel)), parameter, true, id, parameter2, mensaje, animate);
        }

        public void AddPageViewModelMapping(Type viewModel, Type view)
        {
            // Assigning through the indexer means registering the same ViewModel type twice
            // replaces the View instead of throwing.
            _mappings[viewModel] = view;
        }

        #endregion

        #region Métodos privados

        IViewModelBase CreateViewModel(Type viewModelType)
        {
            return (IViewModelBase)Locator.Instance.Resolve(viewModelType);
        }

        /// <summary>
        /// Crea el View del ViewModel y los enlaza: el ViewModel es el BindingContext y recibe el
        /// OnAppearing/OnDisappearing de la página.
        /// </summary>
        Page CreatePage(IViewModelBase viewModel)
        {
            Type viewModelType = viewModel.GetType();

            // The lookup uses the exact runtime type, not base types; a ViewModel with no
            // registered View stops navigation here, before any page is shown or initialised.
            if (!_mappings.TryGetValue(viewModelType, out Type viewType))
            {
                throw new KeyNotFoundException($"No hay un View asociado a {viewModelType}");
            }

            // The View type needs a public parameterless constructor for Activator.CreateInstance.
            Page page = (Page)Activator.CreateInstance(viewType);
            page.BindingContext = viewModel;
            // The handlers are attached to this page instance, so each page forwards its own
            // lifecycle events to the ViewModel it was built with.
            page.Appearing += (sender, e) => viewModel.OnAppearing();
            page.Disappearing += (sender, e) => viewModel.OnDisappearing();

            return page;
        }

        NavigationPage CreateNavigationPage(Page page)
        {
            // The bar colours are read from ConfigValues when the page is created, so changing
            // them later only affects NavigationPages created afterwards.
            return new NavigationPage(page)
            {
                BarBackgroundColor = ConfigValues.NavigationViewBarBackgroundColor,
                BarTextColor = ConfigValues.NavigationViewBarTextColor
            };
        }

        /// <summary>
        /// La navegación de las páginas normales: la del Detail si la página principal es un
        /// MasterDetail, si no la de la página principal.
        /// </summary>
        INavigation GetCurrentNavigation()
        {
            Page mainPage = Application.Current.MainPage;

            if (mainPage is MasterDetailPage masterDetail)
            {
                // Returns null when Detail is not a NavigationPage, which makes NavigateBackAsync
                // and RemoveLastFromBackStackAsync do nothing.
                return (masterDetail.Detail as NavigationPage)?.Navigation;
            }

            return (mainPage as NavigationPage)?.Navigation;
        }

        async Task InternalNavigateToAsync(IViewModelBase viewModel, object parameter, bool isItem, int? id, object parameter2, object mensaje, bool backNavigation)
        {
            Page page = CreatePage(viewModel);
            // Read before any branch can replace Application.Current.MainPage, so the checks below
            // test the page that was showing.
            Page mainPage = Application.Current.MainPage;

            // The checks run in order; a MasterDetail page or a simple page ignores backNavigation
            // and replaces the whole main page, discarding the previous stack.
            if (page is MasterDetailPage)
            {
                Application.Current.MainPage = page;
            }
            else if (ConfigValues.SimplePageViewTypes.Contains(page.GetType()))
            {
                Application.Current.MainPage = CreateNavigationPage(page);
            }
            else if (mainPage is MasterDetailPage masterDetail)
            {
                if (backNavigation && masterDetail.Detail is NavigationPage detailNavigation)
                {
                    await detailNavigation.PushAsync(page);
                }
                else
                {
                    // Sin navegación hacia atrás, la página empieza una pila nueva.
                    masterDetail.Detail = CreateNavigationPage(page);
                }

                // Closes the Master pane so the new Detail content is in view.
                masterDetail.IsPresented = false;
            }
            else if (backNavigation && mainPage is NavigationPage navigationPage)
            {
                // A NavigationPage main page gets the push only when backNavigation is true;
                // otherwise the last branch replaces it.
                await navigationPage.PushAsync(page);
            }
            else
            {
                // Reached when there is no main page, when the main page is a plain page, or when
                // backNavigation is false: the new page becomes the root of a fresh
                // NavigationPage.
                Application.Current.MainPage = CreateNavigationPage(page);
            }

            // Initialisation runs only after the page is shown, so the View is already bound to
            // the ViewModel before InitViewModel gives it its data.
            await InitViewModel(viewModel, parameter, isItem, id, parameter2, mensaje);
        }

        async Task InternalNavigateToPopupAsync(IViewModelBase viewModel, object parameter, bool isItem, int? id, object parameter2, object mensaje, bool animate)
        {
            // The View mapped to a popup ViewModel must derive from PopupPage, otherwise this cast
            // throws before anything is pushed.
            PopupPage page = (PopupPage)CreatePage(viewModel);

            await PopupNavigation.Instance.PushAsync(page, animate);

            // As with pages, the popup is on screen before its ViewModel is initialised.
            await InitViewModel(viewModel, parameter, isItem, id, parameter2, mensaje);
        }

        /// <summary>
        /// Un IViewModelCrud se inicia con InitCrud (por id si se navega a un elemento); los demás con
        /// el InitAsync que corresponde a lo recibido: navigationData (el parámetro, o el id), y
        /// además parameter2 y/o mensaje.
        /// </summary>
        Task InitViewModel(IViewModelBase viewModel, object parameter, bool isItem, int? id, object parameter2, object mensaje)
        {
            if (viewModel is IViewModelCrud crud)
            {
                if (isItem)
                {
                    // Thanks to parameter ?? parameter2, item navigations that pass no parameter
                    // still give parameter2 to InitCrud as its second argument.
                    return crud.InitCrud(id, parameter ?? parameter2, mensaje);
                }

                return crud.InitCrud(parameter, parameter2, mensaje);
            }

            // Example: NavigateToItemPopupAsync<T>(5, "x", true) on a non-crud ViewModel gives
            // navigationData 5 and extra "x", and with no mensaje calls InitAsync(5, "x"); when
            // parameter is null, extra falls back to parameter2.
            object navigationData = isItem ? id : parameter;
            object extra = isItem && parameter != null ? parameter : parameter2;

            if (mensaje != null)
            {
                // mensaje is passed as its ToString text, and this overload is used even when
                // extra is null.
                return viewModel.InitAsync(navigationData, extra, mensaje.ToString());
            }

            if (extra != null)
            {
                return viewModel.InitAsync(navigationData, extra);
            }

            // Reached only when both mensaje and extra are null.
            return viewModel.InitAsync(navigationData);
        }

        #endregion
    }
}
