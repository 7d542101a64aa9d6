/*
 * Fills the shared Rendara locator at start-up. ConfigLocator registers service interfaces with
 * their implementations, then the app's view models, and then builds the container. LogApp,
 * NavigatorManager and WebServiceComun all resolve their dependencies from that same
 * Locator.Instance, so ConfigLocator has to run before they are used. The class keeps no state of
 * its own, and every registration lives in the locator singleton.
 */
using Rendara.Utils;
using Rendara.UtilsBase;
using Rendara.XamarinDialogService;
using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinLog;
using Rendara.XamarinLogBase;
using Rendara.XamarinNavigationService;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinPermissionService;
using Rendara.XamarinPermissionServiceBase;
using Rendara.XamarinServiciosWeb;
using Rendara.XamarinServiciosWebBase;
using Rendara.XamarinServiciosWebExtension;
using Rendara.XamarinServiciosWebExtensionBase;
using Rendara.XamarinSqlite;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using RegistroSesion.Services.Log;
using RegistroSesion.Services.Menu;
using RegistroSesion.Services.SqliteCreatorService;
using RegistroSesion.Services.WebService;
using RegistroSesion.ViewModels.ControlPresencia;
using RegistroSesion.ViewModels.ContenedorImagen;
using RegistroSesion.ViewModels.Grafico;
using RegistroSesion.ViewModels.Incidencias;
using RegistroSesion.ViewModels.Login;
using RegistroSesion.ViewModels.Main;
using RegistroSesion.ViewModels.Opciones;
using System;

namespace RegistroSesion.Services.Locator
{
    public class LocatorManager
    {
        public LocatorManager()
        {

        }

        #region Métodos públicos

        /// <summary>
        /// Services are registered before view models, and both before Buid, so the container has
        /// every mapping when it is built. An exception from Buid is swallowed, and ConfigLocator
        /// still returns normally.
        /// </summary>
        public void ConfigLocator()
        {
            RegisterServices();
            RegisterViewModels();
            try
            {
                Rendara.XamarinViewModelsBase.Locator.Instance.Buid();
            }
            catch (Exception)
            {

            }
           
        }


        #endregion

        #region Métodos privados
        /// <summary>
        /// Each view model is registered under its own concrete type, with no interface, so callers
        /// resolve it by that type.
        /// </summary>
        private void RegisterViewModels()
        {
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<LoginViewModel>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<MainViewModel>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<ListaControlPresenciaViewModel>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<ControlPresenciaViewModel>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<ContenedorImagenViewModel>();            
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<IncidenciasViewModel>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<GraficoViewModel>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<MainMenuViewModel>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<OpcionesViewModel>();

        }

        /// <summary>
        /// Navigation, dialog and database-creator services go through RegisterSingleton; the rest
        /// of the services use Register.
        /// </summary>
        private void RegisterServices()
        {
            Rendara.XamarinViewModelsBase.Locator.Instance.RegisterSingleton<INavigationService, NavigationService>();
            Rendara.XamarinViewModelsBase.Locator.Instance.RegisterSingleton<IDialogService, DialogService>();
            Rendara.XamarinViewModelsBase.Locator.Instance.RegisterSingleton<ISqliteDatabaseCreatorService, SqliteDatabaseCreatorServiceApp>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<ISqliteService, SqliteService>();

            Rendara.XamarinViewModelsBase.Locator.Instance.Register<IMenuService, MenuService>();

            Rendara.XamarinViewModelsBase.Locator.Instance.Register<ILogManager, LogApp>();
            // IBaseWebService and IWebService both map to WebService.WebService, so a request for
            // either interface gets that class. Its REST client sits in a static field, so every
            // such instance shares one client.
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<IBaseWebService, WebService.WebService>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<IWebService, WebService.WebService>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<IUtilsService, UtilsService>();
            Rendara.XamarinViewModelsBase.Locator.Instance.Register<IPermissionSqliteService, PermissionSqliteService>();
        }
        #endregion
    }
}
