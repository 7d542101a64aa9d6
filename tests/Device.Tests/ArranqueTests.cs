using System;
using System.IO;
using System.Linq;
using DeviceStub;
using RegistroSesion.Droid;
using RegistroSesion.Views.Login;
using Xunit;

namespace Device.Tests
{
    public class ArranqueTests
    {
        [Fact]
        public void SplashActivity_abre_MainActivity_y_la_app_muestra_el_login()
        {
            Dispositivo.Encender(Path.Combine(Path.GetTempPath(), "device-tests-" + Guid.NewGuid().ToString("N")));

            // La splash (NoHistory) se cierra al abrir MainActivity, que carga la app en su página de inicio.
            Assert.IsType<MainActivity>(Android.App.Application.Actividades.Single());
            Assert.IsType<LoginView>(Dispositivo.PaginaVisible);
        }
    }
}
