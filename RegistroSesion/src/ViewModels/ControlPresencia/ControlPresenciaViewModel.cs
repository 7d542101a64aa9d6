/*
 * Edits one work session against the server. A new session (Id 0) is started by Iniciar, which
 * stamps the start time, location and public IP and then saves. Parar stamps the end and saves
 * again, so the Id and Fin of the stored copy decide whether the screen shows it as new, open or
 * closed. Tasks, photos and the incident are edited in memory on Entity. Photos stay as local
 * paths in _fotosPendientes until SaveEntity uploads them after the session is stored. The image
 * viewer and the incidents popup reply through the constructor's MessagingCenter subscriptions,
 * which _tareaImagen and _esperandoIncidencia guard.
 */
using Rendara.AzureStorage;
using Rendara.XamarinNavigationServiceBase;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using RegistroSesion.Models.AuxModels;
using RegistroSesion.Resources;
using RegistroSesion.ViewModels.Base;
using RegistroSesion.ViewModels.ContenedorImagen;
using RegistroSesion.ViewModels.Incidencias;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RegistroSesion.ViewModels.ControlPresencia
{
    /// <summary>
    /// Sesión de trabajo (control de presencia): inicio y parada, tareas con su foto, incidencia,
    /// guardado en el servidor con subida de las fotos y borrado.
    /// </summary>
    public class ControlPresenciaViewModel : ViewModelWebServiceBase<UsuariosSesiones>
    {
        #region Propiedades
        Tareas _tareaSeleccionada;
        UsuariosSesionesTarea _tareaSesionSeleccionada;

        /// <summary>
        /// Tarea cuya foto está abierta en el visor; recibe lo que el visor devuelva.
        /// </summary>
        UsuariosSesionesTarea _tareaImagen;

        /// <summary>
        /// True mientras el popup de incidencias está abierto desde esta sesión.
        /// </summary>
        bool _esperandoIncidencia;

        /// <summary>
        /// Fotos tomadas y aún no subidas; se suben al guardar la sesión.
        /// </summary>
        readonly List<string> _fotosPendientes = new List<string>();

        /// <summary>
        /// Permissions are read for the dialog named by GlobalValues.QUATERA_ENUM_NAME; the base
        /// class grants everything only when this name is empty.
        /// </summary>
        protected override string NombreDialogoPermisos => GlobalValues.QUATERA_ENUM_NAME;
        protected override string LoadMessage => AppResource.Cargando;

        /// <summary>
        /// State is derived from Entity: Id 0 means not yet saved, and a saved session without Fin
        /// is still open; e.g. Id 12 with Fin null gives Abierta true and Cerrada false.
        /// </summary>
        public bool EsNueva => Entity == null || Entity.Id == 0;
        public bool Abierta => !EsNueva && !Entity.Fin.HasValue;
        public bool Cerrada => !EsNueva && Entity.Fin.HasValue;
        public bool Iniciada => !EsNueva;

        /// <summary>
        /// Date and time are bound to separate pickers and recombined on set, keeping the other
        /// half; e.g. an Inicio at 08:30 given a new date stays at 08:30 on that date.
        /// </summary>
        public DateTime FechaInicio
        {
            get { return Iniciada ? Entity.Inicio.Date : DateTime.Today; }
            set
            {
                // Antes de PulseInicio no hay inicio que editar.
                if (Iniciada)
                    Entity.Inicio = value.Date + Entity.Inicio.TimeOfDay;
                OnPropertyChanged();
            }
        }

        public TimeSpan HoraInicio
        {
            get { return Iniciada ? Entity.Inicio.TimeOfDay : TimeSpan.Zero; }
            set
            {
                if (Iniciada)
                    Entity.Inicio = Entity.Inicio.Date + value;
                OnPropertyChanged();
            }
        }

        public DateTime FechaFin
        {
            // Until the session is closed, the end pickers show today and midnight.
            get { return Entity?.Fin?.Date ?? DateTime.Today; }
            set
            {
                // Sin fin la sesión sigue abierta: sólo PulseParada la cierra.
                if (Entity.Fin.HasValue)
                    Entity.Fin = value.Date + Entity.Fin.Value.TimeOfDay;
                OnPropertyChanged();
            }
        }

        public TimeSpan HoraFin
        {
            get { return Entity?.Fin?.TimeOfDay ?? TimeSpan.Zero; }
            set
            {
                if (Entity.Fin.HasValue)
                    Entity.Fin = Entity.Fin.Value.Date + value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shared catalogue loaded in ProcessData; CompletarSesion also reads it to attach each
        /// task's description.
        /// </summary>
        public List<Tareas> Tareas => GlobalValues.Tareas;

        public Tareas TareaSeleccionada
        {
            get { return _tareaSeleccionada; }
            set
            {
                _tareaSeleccionada = value;
                OnPropertyChanged();
            }
        }

        public UsuariosSesionesTarea TareaSesionSeleccionada
        {
            get { return _tareaSesionSeleccionada; }
            set
            {
                _tareaSesionSeleccionada = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Comandos
        public ICommand Iniciar { get; set; }
        public ICommand Parar { get; set; }
        public ICommand AsociarTarea { get; set; }
        public ICommand EliminarTarea { get; set; }
        public ICommand HacerFoto { get; set; }
        public ICommand RegistrarIncidencia { get; set; }

        protected override void CreateCommands()
        {
            base.CreateCommands();

            Iniciar = new Command(async () => await IniciarExecute());
            Parar = new Command(PararExecute);
            AsociarTarea = new Command(AsociarTareaExecute);
            EliminarTarea = new Command(async () => await EliminarTareaExecute());
            HacerFoto = new Command(async () => await HacerFotoExecute());
            RegistrarIncidencia = new Command(async () => await RegistrarIncidenciaExecute());
        }
        #endregion

        #region Constructor
        public ControlPresenciaViewModel() : base()
        {
            // Las propiedades que dependen de la sesión se refrescan cuando cambia la entidad.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Entity))
                    RefrescarPropiedades();
            };

            // Each handler acts only while this view model is waiting on the viewer or popup,
            // through _tareaImagen and _esperandoIncidencia; a null image payload clears the photo
            // like a deletion.
            MessagingCenter.Subscribe<IncidenciasViewModel, CustomParam>(this, MessageNames.ACEPT_INCIDENT, (s, param) => AplicarIncidencia(param));
            MessagingCenter.Subscribe<ContenedorImagenViewModel, ImageModel>(this, MessageNames.TAKE_IMAGE, (s, imagen) => AplicarImagen(imagen?.Path));
            MessagingCenter.Subscribe<ContenedorImagenViewModel>(this, MessageNames.IMAGE_DELETED, (s) => AplicarImagen(null));
        }
        #endregion

        #region LifeCycle
        public override async Task ProcessData()
        {
            await base.ProcessData();
            // Reloads the shared task list on every load and notifies the picker, because Tareas
            // reads GlobalValues rather than a field that raises its own change.
            GlobalValues.Tareas = await WebService.GetTareas();
            OnPropertyChanged(nameof(Tareas));
        }

        public override async Task LoadEntity(int id)
        {
            await base.LoadEntity(id);
            // A null result falls back to a fresh unsaved session rather than leaving Entity null.
            Entity = await WebService.GetUsuariosSesionesById(id);
            if (Entity == null)
                await SetDefaultValues();
        }

        public override async Task SetDefaultValues()
        {
            // New session for the logged-in person (0 when the token has no associated person),
            // with a fresh GUID plus the app name and version; Inicio keeps its default until
            // Iniciar.
            Entity = new UsuariosSesiones
            {
                IdPersona = GlobalValues.Tokenusuario?.Erp?.PersonaAsociada ?? 0,
                GuidUsuarioSesion = Guid.NewGuid().ToString(),
                Aplicacion = GlobalValues.NOMBREAPLICACION,
                Version = RestUtils.VERSION_APP
            };
        }

        public override async Task PostLoadEntity()
        {
            await base.PostLoadEntity();
            // Normalises the lists so the task and incident code never meets null.
            CompletarSesion(Entity);
        }
        #endregion

        #region Inicio y parada
        /// <summary>
        /// Inicia la sesión ahora, con la ubicación del dispositivo y su IP pública, y la guarda.
        /// </summary>
        private async Task IniciarExecute()
        {
            // Only an unsaved session can be started; another tap after saving does nothing.
            if (!EsNueva)
                return;

            try
            {
                InitOcupado(AppResource.Iniciando);

                Entity.Inicio = DateTimeExtension.NowV2();
                // Location and IP failures are logged inside the helpers and do not stop the
                // start; the session is saved with whatever was obtained.
                await ObtenerUbicacion();
                await ObtenerIpPublica();
            }
            finally
            {
                FinishOcupado();
            }

            // Called once the busy block is closed; SaveEntity opens its own busy message, and
            // Save is async void, so this method returns before the save ends.
            Save(null);
        }

        private void PararExecute()
        {
            if (!Abierta)
                return;

            // Closing only stamps Fin and saves; SaveValidation rejects an end earlier than the
            // start.
            Entity.Fin = DateTimeExtension.NowV2();
            Save(null);
        }

        private async Task ObtenerUbicacion()
        {
            try
            {
                // A null location leaves the coordinates untouched, and any exception is logged
                // with the same result.
                Location location = await Geolocation.GetLocationAsync();
                if (location != null)
                {
                    Entity.Latitud = (decimal)location.Latitude;
                    Entity.Longitud = (decimal)location.Longitude;
                }
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ControlPresenciaViewModel).ToString(), nameof(ObtenerUbicacion), ex);
            }
        }

        private async Task ObtenerIpPublica()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // The reply is trimmed and stored as the connection IP; on failure the field
                    // keeps its previous value.
                    Entity.DireccionIpConexion = (await client.GetStringAsync(RestUtils.URL_IP_SERVICE)).Trim();
                }
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ControlPresenciaViewModel).ToString(), nameof(ObtenerIpPublica), ex);
            }
        }
        #endregion

        #region Tareas y fotos
        private void AsociarTareaExecute()
        {
            if (TareaSeleccionada == null)
                return;

            // Copies the list and reassigns it instead of adding to the current one; the same task
            // can be added more than once.
            var tareas = new List<UsuariosSesionesTarea>(Entity.UsuarioSesionesTarea);
            tareas.Add(new UsuariosSesionesTarea
            {
                IdUsuarioSesion = Entity.Id,
                IdTarea = TareaSeleccionada.Id,
                Tarea = TareaSeleccionada
            });
            Entity.UsuarioSesionesTarea = tareas;
            // Clears the picker so the next choice starts empty.
            TareaSeleccionada = null;
        }

        /// <summary>
        /// Quita la tarea seleccionada; si tiene foto se pide confirmación antes.
        /// </summary>
        private async Task EliminarTareaExecute()
        {
            var tarea = TareaSesionSeleccionada;
            if (tarea == null)
                return;

            // Confirmation is asked only when the task has a photo; without one it is removed at
            // once.
            if (!string.IsNullOrEmpty(tarea.RutaImagen) && !await _dialogService.ConfirmationAction(AppResource.AvisoEliminarTareaConFoto, AppResource.Alerta))
                return;

            Entity.UsuarioSesionesTarea = Entity.UsuarioSesionesTarea.Where(t => t != tarea).ToList();
            // A photo not yet uploaded leaves the pending list so SaveEntity skips it; a task
            // without a photo removes nothing.
            _fotosPendientes.Remove(tarea.RutaImagen);
            TareaSesionSeleccionada = null;
        }

        /// <summary>
        /// Sin foto, la toma con la cámara para la tarea seleccionada; con foto, la abre en el
        /// visor, que puede volver a tomarla o borrarla.
        /// </summary>
        private async Task HacerFotoExecute()
        {
            var tarea = TareaSesionSeleccionada;
            if (tarea == null)
            {
                await _dialogService.ShowAlertAsync(AppResource.ErrorImagenDebeSeleccionarTarea, AppResource.Alerta, AppResource.Aceptar);
                return;
            }

            if (!string.IsNullOrEmpty(tarea.RutaImagen))
            {
                // Remembers the task so the viewer's TAKE_IMAGE or IMAGE_DELETED reply is applied
                // to it.
                _tareaImagen = tarea;
                await _navigationService.NavigateToAsync<ContenedorImagenViewModel>(tarea.RutaImagen);
                return;
            }

            ImageModel imagen = await CameraControl.TakeImageAsync();
            // A null result leaves the task without a photo.
            if (imagen != null)
            {
                _tareaImagen = tarea;
                AplicarImagen(imagen.Path);
            }
        }

        /// <summary>
        /// Swaps the photo of _tareaImagen: the old path leaves the pending list, and a non-empty
        /// new path joins it, while null or empty just clears the task's photo. _tareaImagen is
        /// then reset so later messages with no request behind them are ignored.
        /// </summary>
        private void AplicarImagen(string ruta)
        {
            if (_tareaImagen == null)
                return;

            _fotosPendientes.Remove(_tareaImagen.RutaImagen);
            _tareaImagen.RutaImagen = ruta;
            if (!string.IsNullOrEmpty(ruta))
                _fotosPendientes.Add(ruta);
            _tareaImagen = null;
        }

        /// <summary>
        /// Sube cada foto pendiente de las tareas y la registra en el servidor.
        /// </summary>
        private async Task SubirImagenes(int idUsuarioSesion, List<UsuariosSesionesTarea> tareas)
        {
            var storeFileService = new StoreFileService();

            foreach (var tarea in tareas)
            {
                // Only tasks whose path is still pending are uploaded; photos already registered
                // keep their path and are skipped.
                if (string.IsNullOrEmpty(tarea.RutaImagen) || !_fotosPendientes.Contains(tarea.RutaImagen))
                    continue;

                try
                {
                    // The file name without extension names the upload, and the path recorded on
                    // the server is built as app/device/name.png.
                    string nombre = Path.GetFileNameWithoutExtension(tarea.RutaImagen);
                    if (await storeFileService.UploadImageToAzure(GlobalValues.NOMBREAPPAZURE, GlobalValues.Suscripcion, GlobalValues.NUMERODISPOSITIVOFRONTAL, nombre, tarea.RutaImagen))
                    {
                        string azurePath = $"{GlobalValues.NOMBREAPPAZURE}/{GlobalValues.NUMERODISPOSITIVOFRONTAL}/{nombre}.png";
                        // A photo leaves the pending list only when both upload and registration
                        // succeed, so after a failure it stays there for the next save.
                        if (await WebService.SaveImagesBBDD(idUsuarioSesion, azurePath, nombre))
                            _fotosPendientes.Remove(tarea.RutaImagen);
                    }
                }
                catch (Exception ex)
                {
                    // A failed photo is logged and the loop goes on with the rest.
                    GlobalValues.LOG.WriteLogErr(typeof(ControlPresenciaViewModel).ToString(), nameof(SubirImagenes), ex);
                }
            }
        }
        #endregion

        #region Incidencia
        private async Task RegistrarIncidenciaExecute()
        {
            // Set before navigating so that AplicarIncidencia accepts the popup's reply.
            _esperandoIncidencia = true;
            // Only the first incident is passed to the popup, together with the current
            // observations.
            int? idIncidencia = Entity.UsuarioSesionIncidencias?.FirstOrDefault()?.IdIncidenciaSesion;
            var param = new CustomParam(ParamNames.INCIDENT_REGISTER, new object[] { idIncidencia, Entity.Observaciones });
            await _navigationService.NavigateToPopupAsync<IncidenciasViewModel>(param, true);
        }

        /// <summary>
        /// Params: [0] la incidencia elegida (null si se quitó), [1] la observación.
        /// </summary>
        private void AplicarIncidencia(CustomParam param)
        {
            // Ignored unless this screen opened the popup and the payload is an object array;
            // clearing the flag stops a repeated message from being applied twice.
            if (!_esperandoIncidencia || !(param?.Params is object[] datos))
                return;

            _esperandoIncidencia = false;
            var incidencia = datos[0] as IncidenciasSesiones;
            // The incident list is replaced, never merged: null empties it, otherwise it holds
            // only the chosen incident.
            Entity.UsuarioSesionIncidencias = incidencia == null
                ? new List<UsuariosSesionesIncidencia>()
                : new List<UsuariosSesionesIncidencia> { new UsuariosSesionesIncidencia { IdUsuarioSesion = Entity.Id, IdIncidenciaSesion = incidencia.Id } };
            // A second element that isn't a string clears Observaciones.
            Entity.Observaciones = datos[1] as string;
        }
        #endregion

        #region Guardar y borrar
        protected override async Task<bool> SaveValidation()
        {
            // Only closed sessions are checked; e.g. Inicio 09:00 and Fin 08:00 on the same day is
            // rejected.
            if (Entity.Fin.HasValue && Entity.Fin.Value < Entity.Inicio)
            {
                await _dialogService.ShowAlertAsync(AppResource.ErrorFechaFinInferiorAInicio, AppResource.Error, AppResource.Aceptar);
                return false;
            }
            return true;
        }

        protected override async Task<bool> SaveEntity()
        {
            UsuariosSesiones guardada = null;
            try
            {
                InitOcupado(AppResource.Guardando);

                // Captured before the call so the local photo paths are uploaded even though
                // Entity is then replaced by the returned copy.
                var tareas = Entity.UsuarioSesionesTarea;
                guardada = await WebService.SaveUsuarioSesion(Entity);
                // A returned Id of 0 counts as a failed save, the same as null.
                if (guardada != null && guardada.Id != 0)
                {
                    await SubirImagenes(guardada.Id, tareas);
                    CompletarSesion(guardada);
                    // Replacing Entity with the server copy gives it an Id, so EsNueva, Abierta
                    // and Cerrada move from new to open or closed.
                    Entity = guardada;
                }
            }
            finally
            {
                FinishOcupado();
            }

            // The error alert is shown only after the busy indicator has been closed.
            if (guardada == null || guardada.Id == 0)
            {
                await _dialogService.ShowAlertAsync(AppResource.ErrorGuardarUsuarioSesion, AppResource.Error, AppResource.Aceptar);
                return false;
            }

            // The message depends on whether the saved copy has an end: closed versus opened.
            await _dialogService.ShowAlertAsync(guardada.Fin.HasValue ? AppResource.SesionCerradaCorrectamente : AppResource.SesionAbiertaCorrectamente,
                AppResource.Informacion, AppResource.Aceptar);
            return true;
        }

        /// <summary>
        /// Una sesión nueva no se puede borrar, ni ninguna sin permiso de borrado.
        /// </summary>
        protected override async void Remove(object obj)
        {
            // Checked before the base Remove, which would otherwise ask for confirmation and call
            // the server with Id 0.
            if (EsNueva)
            {
                await _dialogService.ShowAlertAsync(AppResource.ErrorBorrarUsuarioSesionNuevo, AppResource.Error, AppResource.Aceptar);
                return;
            }
            if (!PermisoEliminar)
            {
                await _dialogService.ShowAlertAsync(AppResource.ErrorBorrarRegistroSinPermiso, AppResource.Error, AppResource.Aceptar);
                return;
            }

            // The base asks for confirmation through RemoveValidation, deletes, notifies listeners
            // of Mensaje and navigates back.
            base.Remove(obj);
        }

        protected override Task<bool> RemoveValidation()
        {
            return _dialogService.ConfirmationAction(AppResource.BorrarConfirmacionMensaje, AppResource.BorrarConfirmacionTitulo);
        }

        protected override async Task<bool> RemoveEntity()
        {
            bool borrada = false;
            try
            {
                InitOcupado(AppResource.Eliminando);
                borrada = await WebService.DeleteUsuarioSesion(Entity.Id);
            }
            finally
            {
                FinishOcupado();
            }

            // On failure the user stays on the screen after this alert; the base navigates back
            // only on true.
            if (!borrada)
                await _dialogService.ShowAlertAsync(AppResource.ErrorBorrarUsuarioSesion, AppResource.Error, AppResource.Aceptar);
            return borrada;
        }
        #endregion

        #region Métodos privados
        /// <summary>
        /// Listas vacías en lugar de null y cada tarea con su descripción de GlobalValues.Tareas.
        /// </summary>
        private void CompletarSesion(UsuariosSesiones sesion)
        {
            // Null lists from the server become empty ones.
            sesion.UsuarioSesionesTarea = sesion.UsuarioSesionesTarea ?? new List<UsuariosSesionesTarea>();
            sesion.UsuarioSesionIncidencias = sesion.UsuarioSesionIncidencias ?? new List<UsuariosSesionesIncidencia>();
            // Tasks lacking a Tarea object get it from GlobalValues.Tareas by IdTarea; if the
            // catalogue isn't loaded or lacks that id, Tarea stays null.
            foreach (var tarea in sesion.UsuarioSesionesTarea.Where(t => t.Tarea == null))
                tarea.Tarea = GlobalValues.Tareas?.FirstOrDefault(t => t.Id == tarea.IdTarea);
        }

        /// <summary>
        /// Runs whenever Entity changes, because these properties are computed from it and raise no
        /// change of their own.
        /// </summary>
        private void RefrescarPropiedades()
        {
            OnPropertyChanged(nameof(EsNueva));
            OnPropertyChanged(nameof(Abierta));
            OnPropertyChanged(nameof(Cerrada));
            OnPropertyChanged(nameof(Iniciada));
            OnPropertyChanged(nameof(FechaInicio));
            OnPropertyChanged(nameof(HoraInicio));
            OnPropertyChanged(nameof(FechaFin));
            OnPropertyChanged(nameof(HoraFin));
        }
        #endregion
    }
}
