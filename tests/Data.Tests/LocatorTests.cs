/*
 * Checks the app's service locator after Entorno.Init. One registration returns the same instance
 * on every resolve and another returns a new one each time. View models are built with their
 * constructor services, shown by OpcionesViewModel reading options that were saved through a
 * separately resolved ISqliteService.
 */
using System.Threading.Tasks;
using DeviceStub;
using RegistroSesion.Models;
using RegistroSesion.ViewModels.Login;
using RegistroSesion.ViewModels.Opciones;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using Xunit;

namespace Data.Tests
{
    /// <summary>
    /// Locator with the app's registrations (LocatorManager).
    /// </summary>
    public class LocatorTests
    {
        /// <summary>
        /// xunit builds a new instance for every test, so each test starts from the environment
        /// Entorno.Init sets up.
        /// </summary>
        public LocatorTests() => Entorno.Init();

        [Fact]
        public void Singleton_una_vez_y_transitorio_de_nuevo()
        {
            Assert.Same(Locator.Instance.Resolve<ISqliteDatabaseCreatorService>(), Locator.Instance.Resolve<ISqliteDatabaseCreatorService>());
            Assert.NotSame(Locator.Instance.Resolve<ISqliteService>(), Locator.Instance.Resolve<ISqliteService>());
        }

        [Fact]
        public async Task Inyecta_los_servicios_del_constructor()
        {
            Assert.NotNull(Locator.Instance.Resolve<LoginViewModel>());
            var sqlite = Locator.Instance.Resolve<ISqliteService>();
            // Clearing first leaves exactly one saved options row, so the value read back can only
            // be the one saved next.
            await sqlite.DeleteAllAsync<OpcionesUsuario>();
            await sqlite.SaveItemAsync(new OpcionesUsuario { LoginAutomatico = false });

            // OpcionesViewModel lee las opciones guardadas con el ISqliteService que recibe.
            var opciones = FormsHost.Run(() => Locator.Instance.Resolve<OpcionesViewModel>());
            await FormsHost.RunAsync(() => opciones.InitAsync(null));

            Assert.False(opciones.Opciones.LoginAutomatico);
        }
    }
}
