/*
 * Configures page navigation once the locator is built. ConfigNavigator sets the navigation bar
 * colours, the start view model and the simple page view list, then records which view each view
 * model opens. Both steps resolve services from Locator.Instance, so LocatorManager.ConfigLocator
 * must have run first. The static ClearNavigationStack trims the detail page's history down to its
 * current page.
 */
using RegistroSesion.ViewModels.ControlPresencia;
using RegistroSesion.ViewModels.ContenedorImagen;
using RegistroSesion.ViewModels.Grafico;
using RegistroSesion.ViewModels.Incidencias;
using RegistroSesion.ViewModels.Login;
using RegistroSesion.ViewModels.Main;
using RegistroSesion.ViewModels.Opciones;
using RegistroSesion.Views.ControlPresencia;
using RegistroSesion.Views.ContenedorImagen;
using RegistroSesion.Views.Grafico;
using RegistroSesion.Views.Incidencias;
using RegistroSesion.Views.Login;
using RegistroSesion.Views.Main;
using RegistroSesion.Views.Opciones;
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Rendara.XamarinViewModelsBase;
using Rendara.UtilsBase;
using Rendara.XamarinNavigationService;
using Rendara.XamarinPermissionServiceBase;
using Rendara.XamarinPermissionService;
using Rendara.XamarinNavigationServiceBase;

namespace RegistroSesion.Services.Navigator
{
    public class NavigatorManager
    {
        public NavigatorManager()
        {

        }

        #region Métodos públicos
        /// <summary>
        /// Values are set before mappings. The two steps write to separate targets: the static
        /// ConfigValues and the resolved INavigationService.
        /// </summary>
        public void ConfigNavigator()
        {
            ConfigValues();
            ConfigMappings();
        }
        #endregion
        #region Métodos privados
        private void ConfigValues()
        {
            IUtilsService utilsService = Rendara.XamarinViewModelsBase.Locator.Instance.Resolve<IUtilsService>();
            // The "Azul" and "Blanco" resources must hold Color values, or the unboxing casts
            // throw.
            Rendara.XamarinNavigationService.ConfigValues.NavigationViewBarBackgroundColor = (Color)utilsService.GetResourceValue("Azul");
            Rendara.XamarinNavigationService.ConfigValues.NavigationViewBarTextColor = (Color)utilsService.GetResourceValue("Blanco");

 
            // The app starts on the login view model, and LoginView is the only type placed in
            // SimplePageViewTypes.
            Rendara.XamarinNavigationService.ConfigValues.StartPageViewModelType = typeof(LoginViewModel);

            Rendara.XamarinNavigationService.ConfigValues.SimplePageViewTypes = new List<Type>() 
            {
                typeof(LoginView)
            };
        }
        private void ConfigMappings()
        {
            // LocatorManager registers INavigationService with RegisterSingleton, and these
            // mappings are added to the instance resolved here.
            INavigationService service = Rendara.XamarinViewModelsBase.Locator.Instance.Resolve<INavigationService>();

            service.AddPageViewModelMapping(typeof(LoginViewModel), typeof(LoginView));
            service.AddPageViewModelMapping(typeof(MainViewModel), typeof(MainView));
            service.AddPageViewModelMapping(typeof(OpcionesViewModel), typeof(OpcionesView));

            service.AddPageViewModelMapping(typeof(ListaControlPresenciaViewModel), typeof(ListaControlPresenciaView));
            service.AddPageViewModelMapping(typeof(ControlPresenciaViewModel), typeof(ControlPresenciaView));
            service.AddPageViewModelMapping(typeof(IncidenciasViewModel), typeof(IncidenciasView));
            service.AddPageViewModelMapping(typeof(ContenedorImagenViewModel), typeof(ContenedorImagenView));
            service.AddPageViewModelMapping(typeof(GraficoViewModel), typeof(GraficoView));
        }
        #endregion
        #region Métodos estáticos
        public static void ClearNavigationStack()
        {
            // The main page must be a MasterDetailViewBase; the loop works on the navigation stack
            // of its Detail page.
            MasterDetailViewBase masterDetailView = Application.Current.MainPage as MasterDetailViewBase;

            // The loop starts one below the top and walks down to index 0, removing every page
            // except the current one. With [A, B, C] it removes B, then A, leaving C. With a
            // single page the loop does not run. Walking downward keeps the lower indices valid
            // after each removal.
            for (int i = masterDetailView.Detail.Navigation.NavigationStack.Count - 2; i >= 0; i--)
            {
                Page pageToRemove = masterDetailView.Detail.Navigation.NavigationStack[i];
                masterDetailView.Detail.Navigation.RemovePage(pageToRemove);
            }
        }
        #endregion
    }
}
