using System;
using System.IO;
using System.Linq;
using DeviceStub;
using RegistroSesion.Droid;
using RegistroSesion.Droid.Services;
using RegistroSesion.Resources;
using RegistroSesion.Views.Login;
using Tests.Shared;
using Xunit;

namespace Device.Tests
{
    public class ArranqueTests : IClassFixture<ApiServerHost>
    {
        public ArranqueTests(ApiServerHost servidor)
        {
            Environment.SetEnvironmentVariable("REGISTROSESION_API", servidor.BaseUrl);
            Environment.SetEnvironmentVariable("REGISTROSESION_IP_SERVICE", servidor.IpServiceUrl);
            Dispositivo.Encender(Path.Combine(Path.GetTempPath(), "device-tests-" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void SplashActivity_abre_MainActivity_y_la_app_muestra_el_login()
        {
            // La splash (NoHistory) se cierra al abrir MainActivity, que carga la app en su página de inicio.
            Assert.IsType<MainActivity>(Android.App.Application.Actividades.Single());
            Assert.IsType<LoginView>(Dispositivo.PaginaVisible);
        }

        /// <summary>
        /// Como en la consola: se ve la pantalla (que numera sus controles), se da la orden y se
        /// devuelve lo que se ve después.
        /// </summary>
        static string Orden(string orden)
        {
            Dispositivo.Pantalla();
            Dispositivo.Ejecutar(orden);
            return Dispositivo.Pantalla();
        }

        [Fact]
        public void El_recordatorio_de_dos_horas_avisa_solo_con_una_sesion_abierta()
        {
            foreach (var orden in new[] { "type 2 DEMO", "type 3 usuario", "type 4 usuario", "tap 6" })
                Orden(orden);
            string recordatorio = AppResourceManager.GetResource("RecordatorioSesion");

            Assert.DoesNotContain(recordatorio, Orden("wait 120"));

            Orden("tap 2");
            Orden("answer 1");
            // Un nuevo inicio del servicio (al volver a crearse la actividad) no duplica el recordatorio.
            var contexto = Android.App.Application.Context;
            FormsHost.Run(() => contexto.StartService(new Android.Content.Intent(contexto, typeof(AndroidNotificationService))));
            int recordatorios = 0;
            Action<int, Android.App.Notification> contar = (id, n) => { if (n.Titulo == recordatorio) recordatorios++; };
            var notificaciones = (Android.App.NotificationManager)contexto.GetSystemService(Android.Content.Context.NotificationService);
            notificaciones.Publicada += contar;
            Assert.Contains($"{recordatorio} - {AppResourceManager.GetResource("ExisteSesionIniciada")}", Orden("wait 120"));
            notificaciones.Publicada -= contar;
            Assert.Equal(1, recordatorios);
        }
    }
}
