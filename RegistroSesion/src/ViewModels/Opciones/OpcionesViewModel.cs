/*
 * Backs the options screen, whose title combines the configuration label with the app version. On
 * initialisation it loads the stored user options, falling back to defaults with automatic login
 * on, and it saves them when the page disappears. The login screen reads those same options at its
 * next start. The Diagnosticar command sends diagnostic data when online and always ends with an
 * OK or not-OK alert.
 */
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using RegistroSesion.Resources;
using RegistroSesion.Services.WebService;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rendara.AzureStorage;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RegistroSesion.ViewModels.Opciones
{
    public class OpcionesViewModel : ViewModelBase
    {
        #region Propiedades        
        OpcionesUsuario _opciones;
        public OpcionesUsuario Opciones
        {
            get { return _opciones; }
            set
            {
                _opciones = value;
                OnPropertyChanged();
            }
        }        

        public string Titulo
        {
            get { return $"{AppResource.Configuracion} - {RestUtils.VERSION_APP}"; }
        }
        #endregion

        ISqliteService _sqliteService;
        IWebService _webService;
        public OpcionesViewModel(IWebService webService, ISqliteService sqliteService)
        {
            _sqliteService = sqliteService;
            _webService = webService;
        }

        protected override void CreateCommands()
        {
            // The command simply awaits SendDiagnostico, which manages its own busy state and
            // alerts.
            Diagnosticar = new Command(async () => await SendDiagnostico() );
        }
        public ICommand Diagnosticar { get; set; }


        #region LifeCycle
        public override async Task InitAsync(object navigationData)
        {
            try
            {
                InitOcupado(AppResource.Cargando);
                await base.InitAsync(navigationData);
                await LoadOpcionesUsuario();
            }
            finally
            {
                FinishOcupado();
            }
        }

        async Task LoadOpcionesUsuario()
        {
            try
            {
                // Only the first stored options row is used; a null list also ends in the defaults
                // below.
                var opCargadas = await _sqliteService.GetItemsWithChildrenAsync<OpcionesUsuario>();
                Opciones = opCargadas?.FirstOrDefault();
                // With no stored row, defaults are built with automatic login switched on, matching
                // how the login screen treats missing options; a failed read gets them too.
                if (Opciones == null)
                {
                    Opciones = new OpcionesUsuario()
                    {
                        LoginAutomatico = true,
                    };
                }
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(nameof(OpcionesViewModel), nameof(LoadOpcionesUsuario), ex);
                Opciones = new OpcionesUsuario() { LoginAutomatico = true };
            }
        }

        /// <summary>
        /// SaveOpcionesUsuarioAsync is async void and is started without being awaited, so the busy
        /// state wraps only the start of the save; save errors are logged inside that method.
        /// </summary>
        public override void OnDisappearing()
        {
            try
            {
                InitOcupado();
                SaveOpcionesUsuarioAsync();
                base.OnDisappearing();
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Saves the whole Opciones object; LoginViewModel reads the first OpcionesUsuario row when
        /// it next initialises, so a changed LoginAutomatico takes effect from then on.
        /// </summary>
        async void SaveOpcionesUsuarioAsync()
        {
            try
            {                
                await _sqliteService.SaveItemAsync(Opciones);
            }
            catch(Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(nameof(OpcionesViewModel), nameof(SaveOpcionesUsuarioAsync), ex);
            }
        }

        /// <summary>
        /// The device identifier is the local database path, and the business partner value is its
        /// last '/' segment; for example, a path ending in "/data/abc.db3" gives "abc.db3". The
        /// response stays false when offline or after an exception, so those cases also end in the
        /// not-OK alert, shown after the busy state is cleared.
        /// </summary>
        async Task SendDiagnostico()
        {
            bool response = false;
            try
            {
                InitOcupado(AppResource.Diagnosticando);
                if (await _webService.ComprobarConexion())
                {
                    var diagnostico = new DiagnosticoService();
                    string idDispositivo = Xamarin.Forms.DependencyService.Get<ISqliteClientService>().GetPath();
                    string socioNegocio = idDispositivo.Split('/').Last();
                    response = await diagnostico.EnviarDatosDiagnostico("AppQuateraRegistroSesion", socioNegocio, idDispositivo, GlobalValues.Suscripcion, GlobalValues.NUMERODISPOSITIVOFRONTAL);
                }
                else
                {
                    await _dialogService.ShowAlertAsync(AppResource.OfflineSyncMsg, AppResource.OfflineLoginTitle, AppResource.Aceptar);
                }
            }
            catch(Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(OpcionesViewModel).ToString(), nameof(SendDiagnostico), ex);
            }
            finally
            {
                FinishOcupado();
            }

            if(response)
                await _dialogService.ShowAlertAsync(AppResource.DiagnosticoOK, AppResource.Diagnostico, AppResource.Aceptar);
            else
                await _dialogService.ShowAlertAsync(AppResource.DiagnosticoNoOk, AppResource.Diagnostico, AppResource.Aceptar);
        }
        #endregion
    }
}
