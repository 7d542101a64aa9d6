/*
 * Drives the whole app without a device through AppHost, covering startup, login, the side menu,
 * weekly statistics, options, email and the incidents popup; every test builds its own host and
 * disposes it with using. Tests reach state in three ways: through the UI, by tapping texts and
 * setting controls inside FormsHost.Run; through the local SQLite file opened with BaseDeDatos;
 * and through the server, with Api and Token. Asynchronous steps are followed by Esperar on a
 * condition rather than by direct asserts. Handlers added to shared static state, such as the
 * EssentialsHost event and MessagingCenter, are removed in finally blocks so later tests don't
 * receive them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Acr.UserDialogs;
using DeviceStub;
using Microcharts;
using Newtonsoft.Json.Linq;
using RegistroSesion.Controls;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using RegistroSesion.ViewModels.Grafico;
using RegistroSesion.ViewModels.Incidencias;
using RegistroSesion.ViewModels.Login;
using RegistroSesion.ViewModels.Opciones;
using RegistroSesion.Views.ControlPresencia;
using RegistroSesion.Views.Grafico;
using RegistroSesion.Views.Incidencias;
using RegistroSesion.Views.Login;
using RegistroSesion.Views.Opciones;
using Rendara.AzureStorage;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static App.Tests.AppHost;

namespace App.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Tables that startup must create. The check below uses Except, so extra tables in the
        /// database are allowed and only a missing name fails.
        /// </summary>
        static readonly string[] Tablas = { "Credenciales", "Log", "UsuariosSesiones", "UsuariosSesionesTarea", "Tareas",
            "UsuariosSesionesIncidencia", "IncidenciasSesiones", "Personas", "OpcionesUsuario" };

        [Fact]
        public void Arranque_CreaLasTablasYMuestraElLogin_OEntraSoloConCredencialesGuardadas()
        {
            // The first host starts on an empty database, so the app must create the tables and
            // stop at the login page.
            using (var app = new AppHost())
            {
                app.Arrancar();
                app.EsperarLogin();
                using (var db = app.BaseDeDatos())
                    Assert.Empty(Tablas.Except(db.Query<Tabla>("select name from sqlite_master where type = 'table'").Select(t => t.name)));
            }

            // The second host writes remembered credentials before starting, creating the table
            // itself because the app hasn't run yet. With RecordarPassword true, the app skips
            // login and the menu shows the saved user.
            using (var app = new AppHost())
            {
                using (var db = app.BaseDeDatos())
                {
                    db.CreateTable<Credenciales>();
                    db.Insert(new Credenciales { Suscripcion = "DEMO", Usuario = "usuario", Password = "usuario", RecordarPassword = true });
                }
                app.Arrancar();
                app.Esperar(() => app.Principal != null);
                Assert.Equal("usuario", app.Menu.Usuario);
            }
        }

        [Fact]
        public void Login_AvisaDelCampoQueFaltaRechazaCredencialesYAbreElMenu()
        {
            using var app = new AppHost();
            app.Arrancar();
            app.EsperarLogin();

            // Each tap of Acceder with one more field filled warns about the next empty field, in
            // the order subscription, user, password. The indices passed to Escribir follow the
            // same order.
            app.Pulsar(Texto("Acceder"));
            app.Aviso("IndiqueSuscripcion");
            app.Escribir(0, "DEMO");
            app.Pulsar(Texto("Acceder"));
            app.Aviso("IndiqueUsuario");
            app.Escribir(1, "usuario");
            app.Pulsar(Texto("Acceder"));
            app.Aviso("IndiquePassword");
            app.Escribir(2, "mala");
            app.Pulsar(Texto("Acceder"));
            app.Aviso("CredencialesIncorrectas");
            // A wrong password only warns and leaves the login page in place.
            Assert.IsType<LoginView>(app.Pagina);

            app.Entrar("DEMO", "usuario", "usuario");
            using (var db = app.BaseDeDatos())
            {
                var guardadas = db.Table<Credenciales>().Single();
                // Entrar here doesn't ask to remember the password, so the single stored row keeps
                // the subscription and the user but has an empty password.
                Assert.Equal(("DEMO", "usuario", ""), (guardadas.Suscripcion, guardadas.Usuario, guardadas.Password));
            }
            // After login, the permission group loaded for the user has exactly one option group.
            Assert.Equal("AppRegistroSesiones", GlobalValues.GrupoPermisos.GrupoOpciones.Single().NombreObjeto);
            // Labels are read on the Forms thread through FormsHost.Run, and the master page must
            // show both the subscription and the user.
            var textos = FormsHost.Run(() => AppHost.Buscar<Label>(app.Principal.Master).Select(l => l.Text).ToList());
            Assert.Contains("DEMO", textos);
            Assert.Contains("usuario", textos);
            // Menu entries are compared by their translated names and in this order.
            Assert.Equal(new[] { "SesionesUsuario", "Estadisticas", "Ayuda" }.Select(Texto), app.Menu.Menu.Select(m => m.Name));
        }

        [Fact]
        public void Menu_AbreCadaEntradaLaAyudaYCierraSesion_SinConexionAvisa()
        {
            using var app = new AppHost();
            app.Arrancar();
            app.Entrar("DEMO", "usuario", "usuario");

            // Each menu entry is checked only by the type of page it ends on.
            app.Elegir("SesionesUsuario");
            app.Esperar(() => app.Pagina is ListaControlPresenciaView);
            app.Elegir("Estadisticas");
            app.Esperar(() => app.Pagina is GraficoView);
            // Help doesn't navigate but opens a URI. The test records opened URIs through the
            // EssentialsHost event and removes the handler in finally, even if the wait times out.
            var abiertas = new List<Uri>();
            Action<Uri> abrir = abiertas.Add;
            EssentialsHost.UriOpened += abrir;
            try
            {
                app.Elegir("Ayuda");
                app.Esperar(() => abiertas.Any(u => u.Host == "vimeo.com"));
            }
            finally
            {
                EssentialsHost.UriOpened -= abrir;
            }

            // The token is kept before logout so the server can be asked about it afterwards;
            // success false shows that logout invalidated it.
            var token = GlobalValues.Token;
            app.Pulsar(Texto("CerrarSesion"), FormsHost.Run(() => app.Principal.Master));
            // Answer(0) takes the first option of the confirmation. Logout then returns to login
            // and the stored credentials are deleted.
            app.Dialogo(Texto("AskLogout")).Answer(0);
            app.Esperar(() => app.Pagina is LoginView);
            using (var db = app.BaseDeDatos())
                Assert.Empty(db.Table<Credenciales>());
            Assert.False((bool)app.Api(HttpMethod.Get, "/api/v2/seguridadinternet/tokenUsuarioTpv?token=" + token)["success"]);

            app.Entrar("DEMO", "usuario", "usuario");
            // Disposing the server leaves the app without a connection. Logout then shows the
            // offline message instead of the confirmation, and the main page stays.
            app.Servidor.Dispose();
            app.Pulsar(Texto("CerrarSesion"), FormsHost.Run(() => app.Principal.Master));
            app.Dialogo(Texto("OfflineLogoutMsg")).Answer(0);
            Assert.NotNull(app.Principal);
        }

        [Fact]
        public void Estadisticas_MuestraLaSemanaDelServidorYRecargaAlCambiarDeSemana()
        {
            using var app = new AppHost();
            var ahora = DateTime.UtcNow;
            // La semana va de lunes a domingo en cualquier cultura: el domingo anterior al lunes pasado no es de esa semana.
            var lunesPasado = ahora.Date.AddDays(-7 - ((int)ahora.DayOfWeek + 6) % 7);
            // lunesPasado is the Monday of the previous week. On a Wednesday, (3 + 6) % 7 = 2, so
            // it goes back 9 days; on a Sunday, (0 + 6) % 7 = 6, so it goes back 13. Two 45-minute
            // sessions are saved through the API before the app starts: one ending five minutes
            // ago, and one starting at 10:00 on the Sunday before that Monday.
            var token = app.Token("DEMO", "usuario", "usuario");
            foreach (var inicio in new[] { ahora.AddMinutes(-50), lunesPasado.AddHours(-14) })
                app.Api(HttpMethod.Post, "/api/v3/registrosesiones/saveycerrarsesiones", token,
                    new JObject { ["Inicio"] = inicio.ToString("s"), ["Fin"] = inicio.AddMinutes(45).ToString("s"), ["Aplicacion"] = "APP" });
            app.Arrancar();
            app.Entrar("DEMO", "usuario", "usuario");

            app.Elegir("Estadisticas");
            app.Esperar(() => app.Pagina is GraficoView && app.Vm<GraficoViewModel>().TotalesSesiones != null);
            var vm = app.Vm<GraficoViewModel>();
            // dia maps the session's weekday to a Monday-first index, from Monday 0 to Sunday 6.
            // Only that position must read 0:45 and the others 0:00, and the bar at the same index
            // must have value 1.
            int dia = ((int)ahora.AddMinutes(-50).DayOfWeek + 6) % 7;
            Assert.Equal(Enumerable.Range(0, 7).Select(i => i == dia ? "0:45" : "0:00"), vm.TotalesSesiones);
            var barras = FormsHost.Run(() => app.Pagina.FindByName<AnimatedChart>("barChart").Chart);
            Assert.IsType<BarChart>(barras);
            Assert.Equal(1f, barras.Entries.ElementAt(dia).Value);

            // Moving the date picker to lunesPasado shows last week. Its only saved session is on
            // the Sunday before it, so after reloading every total is 0:00.
            FormsHost.Run(() => AppHost.Buscar<DatePicker>(app.Pagina).First().Date = lunesPasado);
            app.Esperar(() => vm.Date == lunesPasado && vm.TotalesSesiones.All(t => t == "0:00"));
        }

        [Fact]
        public void Opciones_GuardaLoginAutomaticoAlSalirLoObedeceAlArrancarYEnviaElDiagnostico()
        {
            using var app = new AppHost();
            app.Arrancar();
            app.Entrar("DEMO", "usuario", "usuario", recordar: true);

            // The first image button in the master page opens the options page.
            FormsHost.Run(() => AppHost.Buscar<ImageButton>(app.Principal.Master).First().Command.Execute(null));
            app.Esperar(() => app.Pagina is OpcionesView && app.Vm<OpcionesViewModel>().Opciones != null);
            // Entrar with recordar true leaves automatic login on, which the switch then turns
            // off.
            Assert.True(app.Vm<OpcionesViewModel>().Opciones.LoginAutomatico);
            FormsHost.Run(() => AppHost.Buscar<Switch>(app.Pagina).First().IsToggled = false);

            // One second of slack lets a LastModified value truncated to whole seconds still count
            // as newer.
            var antes = DateTimeOffset.UtcNow.AddSeconds(-1);
            // The diagnostic upload needs the demo container to exist, so it is created first.
            // Enviar must report success and leave a new zip under the Database folder.
            FormsHost.RunAsync(() => AzureStorage.CrearContenedor(AzureStorage.StorageAccount.AlfaCloudDrive, "demo")).Wait();
            app.Pulsar(Texto("Enviar"));
            app.Dialogo(Texto("DiagnosticoOK")).Answer(0);
            var blobs = FormsHost.RunAsync(() => AzureStorage.ObtenerBlobs(AzureStorage.StorageAccount.AlfaCloudDrive, "demo", "AppQuateraRegistroSesion/Database/")).Result;
            Assert.Contains(blobs, b => b.Name.EndsWith(".zip") && b.Properties.LastModified >= antes);

            app.Elegir("Estadisticas");
            // The switch change is not checked on the screen. The test leaves the page for
            // Estadisticas and waits until the stored options show automatic login off.
            app.Esperar(() => { using var db = app.BaseDeDatos(); return db.Table<OpcionesUsuario>().Any(o => !o.LoginAutomatico); });

            // Restarting with automatic login off stops at the login page, with the user field
            // still filled from the saved credentials.
            app.Arrancar();
            app.EsperarLogin();
            Assert.Equal("usuario", app.Vm<LoginViewModel>().Credenciales.Usuario);
        }

        [Fact]
        public void EnvioEmail_ConAdjuntos_LlegaAlServidor()
        {
            using var app = new AppHost();
            app.Arrancar();
            var token = app.Token("DEMO", "usuario", "usuario");
            // The email service is called directly, with a fresh token and one three-byte
            // attachment, and must report true.
            Assert.True(FormsHost.RunAsync(() => new Rendara.Utils.UtilsService().EnvioEmail("Cuerpo", "Asunto", "origen@example.com",
                new[] { "destino@example.com" }, token, new[] { new byte[] { 1, 2, 3 } })).Result);
        }

        [Fact]
        public void Incidencias_ListaLasDelServidorPreseleccionaYEnviaLaEleccion()
        {
            using var app = new AppHost();
            app.Arrancar();
            app.Entrar("DEMO", "usuario", "usuario");

            // The listener is registered before the popup opens. The fresh object is the
            // subscriber key, so Unsubscribe in finally removes only this handler from the static
            // MessagingCenter.
            CustomParam recibido = null;
            var receptor = new object();
            MessagingCenter.Subscribe<IncidenciasViewModel, CustomParam>(receptor, MessageNames.ACEPT_INCIDENT, (s, p) => recibido = p);
            try
            {
                // The register parameters carry incident 2 and a note, which the popup must
                // preselect.
                var registro = new CustomParam { ParamName = ParamNames.INCIDENT_REGISTER, Params = new object[] { 2, "Nota" } };
                FormsHost.RunAsync(() => Locator.Instance.Resolve<INavigationService>().NavigateToPopupAsync<IncidenciasViewModel>(registro, false));
                app.Esperar(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is IncidenciasView v && ((IncidenciasViewModel)v.BindingContext).Incidencias != null);
                var popup = PopupNavigation.Instance.PopupStack.Last();
                var vm = (IncidenciasViewModel)popup.BindingContext;
                // The server lists incidents 1, 2 and 3, and the preselection from the parameters
                // is applied to the view model.
                Assert.Equal(new[] { 1, 2, 3 }, vm.Incidencias.Select(i => i.Id));
                Assert.Equal((2, "Nota"), (vm.IncidenciasSelected.Id, vm.Observacion));

                // Index 2 is the third item, incident 3. Aceptar must send that choice with the
                // unchanged note and close the popup.
                FormsHost.Run(() => popup.FindByName<Picker>("IncidenciaPicker").SelectedIndex = 2);
                app.Pulsar(Texto("Aceptar"), popup);
                app.Esperar(() => recibido != null && PopupNavigation.Instance.PopupStack.Count == 0);
                var datos = (object[])recibido.Params;
                // The message carries the chosen IncidenciasSesiones first and the note second.
                Assert.Equal((3, "Nota"), (((IncidenciasSesiones)datos[0]).Id, (string)datos[1]));
            }
            finally
            {
                MessagingCenter.Unsubscribe<IncidenciasViewModel, CustomParam>(receptor, MessageNames.ACEPT_INCIDENT);
            }
        }

        /// <summary>
        /// Row type for the sqlite_master query. The lower-case property matches the name column
        /// the query selects.
        /// </summary>
        class Tabla
        {
            public string name { get; set; }
        }
    }
}
