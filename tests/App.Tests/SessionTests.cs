/*
 * Exercises the session screens end to end on top of AppHost: the list grouped by day, the
 * attendance form with its tasks, photos and incidents, and the photo viewer. Small static helpers
 * bundle the waits and taps the two tests repeat: logging in with a user whose password equals its
 * name, opening the list, opening a row by id, starting a session and attaching a task. Results
 * are checked in the view models and also against the server through Api, blob storage and the
 * server's output lines. GlobalValues is static, so the permission flag changed in the second test
 * is set back afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Acr.UserDialogs;
using DeviceStub;
using Plugin.Media;
using RegistroSesion.Helpers;
using RegistroSesion.ViewModels.ContenedorImagen;
using RegistroSesion.ViewModels.ControlPresencia;
using RegistroSesion.ViewModels.Incidencias;
using RegistroSesion.Views.ContenedorImagen;
using RegistroSesion.Views.ControlPresencia;
using RegistroSesion.Views.Incidencias;
using Rendara.AzureStorage;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static App.Tests.AppHost;

namespace App.Tests
{
    /// <summary>
    /// Las pantallas de la sesión: lista por días, control de presencia y visor de la foto.
    /// </summary>
    public class SessionTests
    {
        /// <summary>
        /// View model of the page currently shown, read once the attendance page is up.
        /// </summary>
        static ControlPresenciaViewModel Sesion(AppHost app) => app.Vm<ControlPresenciaViewModel>();

        static void Entrar(AppHost app, string usuario)
        {
            app.Arrancar();
            app.Entrar("DEMO", usuario, usuario);
        }

        /// <summary>
        /// Also waits for GroupItems, because the list's data arrives after the page appears.
        /// </summary>
        static void Lista(AppHost app)
        {
            app.Elegir("SesionesUsuario");
            app.Esperar(() => app.Pagina is ListaControlPresenciaView && app.Vm<ListaControlPresenciaViewModel>().GroupItems != null);
        }

        /// <summary>
        /// Waits for the row to arrive, selects it in the first ListView, then waits until the
        /// attendance page shows that session with no loading dialog, so later taps don't hit a
        /// half-loaded form.
        /// </summary>
        static void AbrirFila(AppHost app, int id)
        {
            app.Esperar(() => app.Pagina is ListaControlPresenciaView && app.Vm<ListaControlPresenciaViewModel>().GroupItems.SelectMany(g => g).Any(r => r.Id == id));
            FormsHost.Run(() => Buscar<ListView>(app.Pagina).First().SelectedItem =
                app.Vm<ListaControlPresenciaViewModel>().GroupItems.SelectMany(g => g).First(r => r.Id == id));
            app.Esperar(() => app.Pagina is ControlPresenciaView && Sesion(app).Entity?.Id == id && UserDialogs.Loading == null);
        }

        /// <summary>
        /// Runs the command of the image button at that position on the page. In these tests, index
        /// 0 acts on the selected task's photo and index 1 deletes the task.
        /// </summary>
        static void Boton(AppHost app, int indice) => FormsHost.Run(() => Buscar<ImageButton>(app.Pagina).ElementAt(indice).Command.Execute(null));

        /// <summary>
        /// After login with no open session, the attendance page shows a new one. PulseInicio
        /// starts it, and the success dialog is dismissed.
        /// </summary>
        static void Iniciar(AppHost app)
        {
            app.Esperar(() => app.Pagina is ControlPresenciaView && Sesion(app).EsNueva && UserDialogs.Loading == null);
            app.Pulsar(Texto("PulseInicio"));
            app.Dialogo(Texto("SesionAbiertaCorrectamente")).Answer(0);
        }

        /// <summary>
        /// Picks the first task, adds it, and selects the added row, which is the last one. The
        /// photo buttons work on the selected task.
        /// </summary>
        static void AsociarTarea(AppHost app)
        {
            FormsHost.Run(() => Buscar<Picker>(app.Pagina).First().SelectedIndex = 0);
            app.Pulsar(Texto("PulseAsociarTarea"));
            FormsHost.Run(() => Buscar<ListView>(app.Pagina).First().SelectedItem = Sesion(app).Entity.UsuarioSesionesTarea.Last());
        }

        [Fact]
        public void Sesion_SeIniciaListaReabreConTareaFotoEIncidenciaCierraYBorra()
        {
            using var app = new AppHost();
            // Photos produced by the media stub are written under the temp folder.
            MediaImplementation.Folder = Path.GetTempPath();
            // The demo container receives the uploaded photos, and the location set here must
            // reach the server record.
            FormsHost.RunAsync(() => AzureStorage.CrearContenedor(AzureStorage.StorageAccount.AlfaCloudDrive, "demo")).Wait();
            EssentialsHost.Location = new Location(40.25, -3.5);
            Entrar(app, "admin");

            // Sin sesión abierta el menú abre una nueva: se inicia con ubicación e IP.
            Iniciar(app);
            // The opened session is read back from the server: it has a nonzero Id, the stubbed
            // coordinates, the local IP and the app version.
            var abierta = app.Api(HttpMethod.Get, "/api/v3/registrosesiones/getultimasesionabierta", GlobalValues.Token);
            int id = (int)abierta["Id"];
            Assert.NotEqual(0, id);
            Assert.Equal((40.25m, -3.5m, "127.0.0.1", RestUtils.VERSION_APP), ((decimal)abierta["Latitud"], (decimal)abierta["Longitud"], (string)abierta["DireccionIpConexion"], (string)abierta["Version"]));

            Lista(app);
            var fila = app.Vm<ListaControlPresenciaViewModel>().GroupItems.Single().Single();
            // An open session shows an empty Fin in the list.
            Assert.Equal((id, ""), (fila.Id, fila.Fin));

            AbrirFila(app, id);
            Assert.True(Sesion(app).Abierta);
            AsociarTarea(app);
            // With no photo yet, button 0 takes one and stores its path on the task.
            Boton(app, 0);
            app.Esperar(() => Sesion(app).Entity.UsuarioSesionesTarea.Single().RutaImagen != null);
            var tarea = Sesion(app).Entity.UsuarioSesionesTarea.Single();
            var primera = tarea.RutaImagen;

            // El visor: volver a tomar cambia la foto de la tarea y borrar la quita.
            Boton(app, 0);
            // Once the task has a photo, the same button opens the viewer instead of the camera.
            app.Esperar(() => app.Pagina is ContenedorImagenView && app.Vm<ContenedorImagenViewModel>().Image != null);
            app.Pulsar(Texto("VolverATomar"));
            app.Esperar(() => app.Pagina is ControlPresenciaView && tarea.RutaImagen != primera && tarea.RutaImagen != null);
            Boton(app, 0);
            app.Esperar(() => app.Pagina is ContenedorImagenView);
            app.Pulsar(Texto("Borrar"));
            app.Esperar(() => app.Pagina is ControlPresenciaView && tarea.RutaImagen == null);
            Boton(app, 0);
            app.Esperar(() => tarea.RutaImagen != null);
            // The blob name and the server log line must contain the file name of the last photo
            // taken.
            var nombre = Path.GetFileNameWithoutExtension(tarea.RutaImagen);

            app.Pulsar(Texto("RegistrarIncidencia"));
            app.Esperar(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is IncidenciasView v && ((IncidenciasViewModel)v.BindingContext).Incidencias != null);
            var popup = PopupNavigation.Instance.PopupStack.Last();
            FormsHost.Run(() =>
            {
                // Index 1 is the second incident, Id 2, which the server record must show later.
                popup.FindByName<Picker>("IncidenciaPicker").SelectedIndex = 1;
                ((IncidenciasViewModel)popup.BindingContext).Observacion = "Nota";
            });
            app.Pulsar(Texto("Aceptar"), popup);
            app.Esperar(() => Sesion(app).Entity.Observaciones == "Nota");

            // Noventa minutos antes, y se cierra: la lista recargada da el total del día.
            var inicio = Sesion(app).Entity.Inicio.AddMinutes(-90);
            // Moving the start 90 minutes earlier and stopping almost at once gives a duration of
            // 1:30. The day group takes the date of the new start.
            FormsHost.Run(() =>
            {
                Buscar<DatePicker>(app.Pagina).First().Date = inicio.Date;
                Buscar<TimePicker>(app.Pagina).First().Time = inicio.TimeOfDay;
            });
            app.Pulsar(Texto("PulseParada"));
            app.Dialogo(Texto("SesionCerradaCorrectamente")).Answer(0);
            // Stopping returns to the list, which reloads. Waiting for a non-empty Fin avoids
            // reading the rows loaded before the stop.
            app.Esperar(() => app.Pagina is ListaControlPresenciaView && app.Vm<ListaControlPresenciaViewModel>().GroupItems.Single().Single().Fin != "");
            var dia = app.Vm<ListaControlPresenciaViewModel>().GroupItems.Single();
            Assert.Equal((inicio.Date.ToShortDateString(), "1:30"), (dia.Fecha, dia.Duracion));

            // The closed session on the server keeps incident 2, the note and the attached task.
            // The photo sits in the container under the front device number, and the server logged
            // registering it for this session.
            var cerrada = app.Api(HttpMethod.Get, "/api/v3/registrosesiones?id=" + id, GlobalValues.Token);
            Assert.Equal((2, "Nota"), ((int)cerrada["UsuarioSesionIncidencias"][0]["IdIncidenciaSesion"], (string)cerrada["Observaciones"]));
            Assert.Equal(tarea.IdTarea, (int)cerrada["UsuarioSesionesTarea"][0]["IdTarea"]);
            var blobs = FormsHost.RunAsync(() => AzureStorage.ObtenerBlobs(AzureStorage.StorageAccount.AlfaCloudDrive, "demo", "AppRegistroSesiones/")).Result;
            Assert.Contains(blobs, b => b.Name == $"AppRegistroSesiones/{GlobalValues.NUMERODISPOSITIVOFRONTAL}/{nombre}.png");
            Assert.Contains(app.Servidor.Salida, l => l.StartsWith($"Imagen registrada: sesión {id},") && l.Contains(nombre));

            // Borrar pide confirmación.
            AbrirFila(app, id);
            app.Pulsar(Texto("Borrar"));
            // Logged in as admin, deleting asks for confirmation. After it, the list and the
            // server both have no sessions for the user.
            app.Dialogo(Texto("BorrarConfirmacionMensaje")).Answer(0);
            app.Esperar(() => app.Pagina is ListaControlPresenciaView && app.Vm<ListaControlPresenciaViewModel>().GroupItems.Count == 0);
            Assert.Empty(app.Api(HttpMethod.Get, "/api/v3/registrosesiones/getusuariossesionesbyidpersona", GlobalValues.Token));
        }

        [Fact]
        public void Sesion_RechazaConSuMensaje()
        {
            using var app = new AppHost();
            MediaImplementation.Folder = Path.GetTempPath();
            // User usuario, unlike admin in the test above, is refused when deleting a saved
            // session.
            Entrar(app, "usuario");

            app.Esperar(() => app.Pagina is ControlPresenciaView && UserDialogs.Loading == null);
            // Deleting a session that hasn't been started yet is refused with its own message.
            app.Pulsar(Texto("Borrar"));
            app.Dialogo(Texto("ErrorBorrarUsuarioSesionNuevo")).Answer(0);
            Iniciar(app);
            Lista(app);
            var id = app.Vm<ListaControlPresenciaViewModel>().GroupItems.Single().Single().Id;

            // With registration permission off, the list's last image button refuses a new record.
            // The flag is restored because GlobalValues is shared.
            GlobalValues.PermisoRegistroAplicacion = false;
            FormsHost.Run(() => Buscar<ImageButton>(app.Pagina).Last().Command.Execute(null));
            app.Dialogo(Texto("AlertaNuevoRegistroSinPermiso")).Answer(0);
            GlobalValues.PermisoRegistroAplicacion = true;

            AbrirFila(app, id);
            Boton(app, 0);
            // Without a selected task, taking a photo is refused.
            app.Dialogo(Texto("ErrorImagenDebeSeleccionarTarea")).Answer(0);
            AsociarTarea(app);
            Boton(app, 0);
            app.Esperar(() => Sesion(app).Entity.UsuarioSesionesTarea.Single().RutaImagen != null);
            Boton(app, 1);
            // Answer(1) on the warning about a task that has a photo keeps the task.
            app.Dialogo(Texto("AvisoEliminarTareaConFoto")).Answer(1);
            Assert.Single(Sesion(app).Entity.UsuarioSesionesTarea);

            app.Pulsar(Texto("Borrar"));
            // This user can't delete a saved session.
            app.Dialogo(Texto("ErrorBorrarRegistroSinPermiso")).Answer(0);

            app.Pulsar(Texto("PulseParada"));
            app.Dialogo(Texto("SesionCerradaCorrectamente")).Answer(0);
            AbrirFila(app, id);
            var fin = Sesion(app).Entity.Fin.Value.Date;
            // The last DatePicker is the end date. An end date one day before the start is
            // rejected on save.
            FormsHost.Run(() => Buscar<DatePicker>(app.Pagina).Last().Date = Sesion(app).Entity.Inicio.Date.AddDays(-1));
            app.Pulsar(Texto("Guardar"));
            app.Dialogo(Texto("ErrorFechaFinInferiorAInicio")).Answer(0);

            // With the end date restored and the server gone, saving fails with the save error.
            FormsHost.Run(() => Buscar<DatePicker>(app.Pagina).Last().Date = fin);
            app.Servidor.Dispose();
            app.Pulsar(Texto("Guardar"));
            app.Dialogo(Texto("ErrorGuardarUsuarioSesion")).Answer(0);
        }
    }
}
