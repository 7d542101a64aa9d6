/*
 * Starts the app: OnStart builds the service locator, then resolves the logger, creates the SQLite
 * database, sets dialog texts, configures and starts navigation, and stores device info. Most
 * steps resolve services from Locator.Instance, so the locator must be configured first.
 */
using System;
using System.Threading.Tasks;
using Rendara.XamarinDialogService;
using Rendara.XamarinLog;
using Rendara.XamarinLogBase;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using RegistroSesion.Helpers;
using RegistroSesion.Services.Locator;
using RegistroSesion.Services.Navigator;
using Xamarin.Forms;
using Plugin.DeviceInfo;
using RegistroSesion.Resources;

namespace RegistroSesion
{
	public partial class App : Application
	{
		public App()
		{
			InitializeComponent();
		}

		private void InicializarLog()
        {
			try
            {
				GlobalValues.LOG = Locator.Instance.Resolve<ILogManager>();
			}
			catch (Exception e)
            {
                // If resolving failed, LOG may still be unset, so any error from this write is
                // swallowed and startup continues.
                try
                {
					GlobalValues.LOG.WriteLogErr(typeof(App).ToString(), "App", e);
                }
                catch (Exception)
                {

                    
                }
            }
        }

		protected override async void OnStart()
		{
			base.OnStart();
			// The Resolve calls below depend on the registrations this makes.
			ConfigLocator();
			InicializarLog();
			// The tables exist before the first screen opens and queries them.
			await CreateDataBase();
			ConfigDialogService();
			// Must run before InitNavigation, which asks the resolved navigation service for the
			// start page.
			ConfigNavigationService();
			InitNavigation();
			LoadInfoDevice();
        }

		private void ConfigLocator()
		{
			LocatorManager locatorManager = new LocatorManager();
			locatorManager.ConfigLocator();
		}

        private Task CreateDataBase()
        {
            return Locator.Instance.Resolve<ISqliteDatabaseCreatorService>().CreateDatabaseAsync();
        }

        private void ConfigDialogService()
        {
			// Default dialog texts come from the localized resources.
			ConfigValues.LoadingDefaultMessage = AppResource.Cargando;
			ConfigValues.OkText = AppResource.Aceptar;
			ConfigValues.CancelText = AppResource.Cancelar;
		}

		private void ConfigNavigationService()
		{
			NavigatorManager navManager = new NavigatorManager();
			navManager.ConfigNavigator();
		}

		private void InitNavigation()
        {
			Locator.Instance.Resolve<INavigationService>().NavigateToStart();
        }

		private void LoadInfoDevice()
        {
			// Assigned last, after start navigation has been requested.
			GlobalValues.DEVICE_INFO = CrossDeviceInfo.Current;
        }
    }
}
