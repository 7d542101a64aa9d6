/*
 * Drives the login screen. On initialisation it reads the stored credentials from the local SQLite
 * store and logs the app version. When subscription, user and password are all present and the
 * stored options allow it, it then tries to sign in with no user action; otherwise the Entrar
 * command validates the fields and runs the same login path. A login checks connectivity, resolves
 * the subscription's environment and validates the credentials through the web service. It then
 * persists the credentials, loads group permissions, registers the push token and navigates to the
 * main view. IsAutomatic starts true so that a silent startup attempt suppresses most error
 * dialogs, and it becomes false as soon as that attempt is skipped or fails.
 */
using Rendara.XamarinEncrypting;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModels;
using RegistroSesion.Enumerados;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using RegistroSesion.Resources;
using RegistroSesion.Services.WebService;
using RegistroSesion.Views.Main;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rendara.XamarinLogBase;
using Plugin.DeviceInfo.Abstractions;
using RegistroSesion.Services.DependecyService;
using RegistroSesion.ViewModels.ControlPresencia;
using RegistroSesion.ViewModels.Main;
using RegistroSesion.Views.ControlPresencia;
using Xamarin.Forms;

namespace RegistroSesion.ViewModels.Login
{
    using Rendara.XamarinViewModelsBase;
    public class LoginViewModel : ViewModelBase
    {
        #region Propiedades
        private Models.Credenciales _credenciales;
        public Models.Credenciales Credenciales
        {
            get { return _credenciales; }
            set
            {
                _credenciales = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Holds every stored Credenciales row from the last load; only the first one becomes the
        /// bound Credenciales.
        /// </summary>
        List<Credenciales> _sqlCredenciales;
        private MD5Encrypting _md5;
        /// <summary>
        /// Starts true so failures of the startup attempt stay quiet; AutomaticLogin and
        /// LoginProcess set it to false on every path that does not navigate away, so later manual
        /// attempts show their errors.
        /// </summary>
        bool _isAutomatic = true;
        public MD5Encrypting Md5
        {
            get { return _md5; }
            set { _md5 = value; OnPropertyChanged(); }
        }
        public bool IsAutomatic
        {
            get { return _isAutomatic; }
            set { _isAutomatic = value; OnPropertyChanged(); }
        }
        #endregion

        #region Servicios
        private readonly ISqliteService _sqliteService;
        private readonly IWebService _webService;
        #endregion

        #region Comandos        
        public ICommand Entrar { get; set; }
        #endregion

        #region ComandosHandlers        
        /// <summary>
        /// Runs the login only when ValidacionesLogin passes; the finally block clears the busy
        /// indicator whether validation fails, the login completes or an exception is thrown.
        /// </summary>
        async void EntrarExecute()
        {
            try
            {
                InitOcupado(AppResource.Validando);
                if (ValidacionesLogin())
                    await LoginProcess();
            }
            catch (Exception)
            {
            }
            finally
            {
                FinishOcupado();
            }
        }

        protected override void CreateCommands()
        {
            base.CreateCommands();
            Entrar = new Command(EntrarExecute);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Credenciales starts as an empty object so bindings and validations have a non-null
        /// target before LoadCredenciales replaces it.
        /// </summary>
        public LoginViewModel(ISqliteService sqliteService, IWebService webService)
        {
            Credenciales = new Models.Credenciales();
            _md5 = new MD5Encrypting();
            _sqliteService = sqliteService;
            _webService = webService;
        }
        #endregion

        #region LifeCycle
        /// <summary>
        /// Order matters: LoadData must fill Credenciales before AutomaticLogin inspects its
        /// fields, and the version is logged before any login attempt.
        /// </summary>
        public override async Task InitAsync(object navigationData)
        {
            try
            {
                InitOcupado(AppResource.Validando);
                await base.InitAsync(navigationData);
                await LoadData();
                SalvarVersionEnLog();
                await AutomaticLogin();
            }
            finally
            {
                FinishOcupado();
            }
        }

        private void SalvarVersionEnLog()
        {
            try
            {
                GlobalValues.LOG.WriteLog(LevelLog.TRACE, typeof(LoginViewModel).ToString(), nameof(SalvarVersionEnLog), "Version: " + RestUtils.VERSION_APP);
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(LoginViewModel).ToString(), nameof(SalvarVersionEnLog), ex);
            }
        }

        /// <summary>
        /// All three fields must be non-empty. A missing options row counts as automatic login
        /// allowed, so a first run with stored credentials but no saved options still logs in; only
        /// a stored row with LoginAutomatico false stops it.
        /// </summary>
        private async Task AutomaticLogin()
        {
            if (string.IsNullOrEmpty(Credenciales.Suscripcion) ||
                string.IsNullOrEmpty(Credenciales.Usuario) ||
                string.IsNullOrEmpty(Credenciales.Password))
            {
                IsAutomatic = false;
                return;                
            }

            var lstOpcionesUsu = await _sqliteService.GetItemsAsync<OpcionesUsuario>();
            OpcionesUsuario op = lstOpcionesUsu?.FirstOrDefault();
            if(op == null || op.LoginAutomatico)
                await LoginProcess();
            else
            {
                IsAutomatic = false;
                return;
            }
        }
        /// <summary>
        /// When the connection check fails, nothing is shown and control falls through to clearing
        /// IsAutomatic. The environment is resolved first because Credenciales.IdEntorno is set
        /// before ConexionLogin sends the whole Credenciales object for validation.
        /// </summary>
        private async Task LoginProcess()
        {
            try
            {
                if (await _webService.ComprobarConexion())
                {
                    GlobalValues.EntornoSuscripcion = (EntornosEnum)await _webService.GetEntornoSuscripcion(Credenciales.Suscripcion);
                    Credenciales.IdEntorno = (int)GlobalValues.EntornoSuscripcion;
                    bool loginCorrecto = await ConexionLogin();
                    if (loginCorrecto)
                    {                    
                        GlobalValues.LOG.WriteLog(LevelLog.TRACE, typeof(LoginViewModel).ToString(), nameof(LoginProcess), "Modo con conexión" + " - " + "login correcto" + ". suscripcion: " + GlobalValues.Suscripcion + " - Usuario: " + GlobalValues.Usuario);
                        // After a correct login, credentials are saved and permissions loaded
                        // before navigating; SendTokenNotification is not awaited, so navigation
                        // does not wait for the token to be sent.
                        await SaveCredencialesAsync();
                        await LoadPermisos();
                        SendTokenNotification();
                        await _navigationService.NavigateToAsync<MainViewModel>();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                if (!IsAutomatic)
                    _dialogService.ShowError(AppResource.ErrorLogin);
                GlobalValues.LOG.WriteLogErr(nameof(LoginViewModel), nameof(LoginProcess), ex);
            }
            // Reached when offline, when credentials are rejected or after an exception; from here
            // on every error is shown to the user.
            IsAutomatic = false;
        }

        /// <summary>
        /// Acts only on Android and iOS. The token is fetched through the dependency service inside
        /// Task.Run; an empty token is logged and nothing is sent. Otherwise a PushDevice carrying
        /// the token, a numeric platform code, the current UTC time and the ERP user's associated
        /// person is sent. Exceptions from inside the task surface through the await and are
        /// logged.
        /// </summary>
        private async Task SendTokenNotification()
        {
            try
            {
                if(Device.RuntimePlatform != Device.Android && Device.RuntimePlatform != Device.iOS)
                    return;

                await Task.Run(async () => 
                {
                    string token = await DependencyService.Get<INotificationService>().GetTokenAsync();

                    if(string.IsNullOrEmpty(token))
                    {
                        GlobalValues.LOG.WriteLog(typeof(LoginViewModel).ToString(), nameof(SendTokenNotification), "El token de Firebase de usuario viene vacío");
                        return;
                    }   

                    int plataforma = ConvertEnum(GlobalValues.DEVICE_INFO.Platform);
                    PushDevice push = new PushDevice()
                    {
                        Token = token,
                        Plataforma = plataforma,
                        UltimoUso = DateTime.UtcNow
                    };
                    push.PushDevicePersona = new PushDevicePersona()
                    {
                        IdPersona = GlobalValues.Tokenusuario.Erp.PersonaAsociada
                    };
                    await _webService.SendTokenNotificacion(push);
                });
            }
            catch (Exception ex)
            {                
                GlobalValues.LOG.WriteLogErr(typeof(LoginViewModel).ToString(), nameof(SendTokenNotification), ex);
            }
        }

        /// <summary>
        /// Maps the device platform to the numeric code sent to the server: Android 1, iOS 2,
        /// Windows 3 and any other value 0.
        /// </summary>
        private int ConvertEnum(Platform plataforma)
        {
            switch (plataforma)
            {
                case Platform.Android:
                    return 1;
                case Platform.iOS:
                    return 2;
                case Platform.Windows:
                    return 3;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Loads the group permissions, then sets PermisoRegistroAplicacion to true whatever that
        /// load returned; MainViewModel reads this flag to choose the first screen.
        /// </summary>
        private async Task LoadPermisos()
        {
            await LoadPermisosDialogo();

            GlobalValues.PermisoRegistroAplicacion = true;
        }

        /// <summary>
        /// Makes a request only when the user has an associated person (non-zero). The permission
        /// becomes true only if the service returns 1; any other value sets it to false. With no
        /// person, the flag keeps its previous value.
        /// </summary>
        private async Task LoadPermisosOrigenSesionUsuario()
        {
            if (GlobalValues.Tokenusuario.Erp.PersonaAsociada != 0)
            {
                var esOrigenSesionUsuario = await _webService.GetOrigenSesionUsuario(GlobalValues.Tokenusuario.Erp.PersonaAsociada);
                if (esOrigenSesionUsuario == 1)
                    GlobalValues.PermisoRegistroAplicacion = true;
                else
                    GlobalValues.PermisoRegistroAplicacion = false;
            }
        }
        /// <summary>
        /// A group of 0 makes no request. Both that case and a failed request store null in
        /// GrupoPermisos, so a previous session's group is never kept.
        /// </summary>
        private async Task LoadPermisosDialogo()
        {
            Grupo grupoPermisos = null;
            try
            {
                if (GlobalValues.Tokenusuario.Grupo != 0)
                    grupoPermisos = await _webService.GetPermisosDialogo(GlobalValues.Tokenusuario.Grupo, GlobalValues.QUATERA_ENUM_NAME);
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(nameof(LoginViewModel), nameof(LoadPermisosDialogo), ex);
            }
            GlobalValues.GrupoPermisos = grupoPermisos;
        }

        async Task LoadData()
        {
            try
            {
                InitOcupado(AppResource.Iniciando);
                await LoadCredenciales();
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// A null or empty result gives fresh empty credentials, which makes AutomaticLogin skip
        /// the attempt; otherwise the first stored row is used.
        /// </summary>
        async Task LoadCredenciales()
        {
            _sqlCredenciales = await _sqliteService.GetItemsAsync<Models.Credenciales>();
            if (_sqlCredenciales == null || _sqlCredenciales.Count == 0)
                Credenciales = new Models.Credenciales();
            else
                Credenciales = _sqlCredenciales[0];
        }
        /// <summary>
        /// Checks the fields in order and reports only the first missing one. Whitespace-only
        /// values count as missing here, whereas AutomaticLogin uses IsNullOrEmpty, so a password
        /// of "  " passes the automatic check but not this one.
        /// </summary>
        bool ValidacionesLogin()
        {
            if (string.IsNullOrWhiteSpace(Credenciales.Suscripcion))
                _dialogService.ShowError(AppResource.IndiqueSuscripcion);
            else if (string.IsNullOrWhiteSpace(Credenciales.Usuario))
                _dialogService.ShowError(AppResource.IndiqueUsuario);
            else if (string.IsNullOrWhiteSpace(Credenciales.Password))
                _dialogService.ShowError(AppResource.IndiquePassword);
            else
                return true;
            return false;
        }


        #endregion

        #region MetodosPrivados


        /// <summary>
        /// An exception from the web service leaves the result false and is logged; the
        /// incorrect-credentials dialog appears only on manual attempts.
        /// </summary>
        private async Task<bool> ConexionLogin()
        {
            bool credencialesValidos = false;
            try
            {
                credencialesValidos = await _webService.ValidateCredenciales(Credenciales);
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(LoginViewModel).ToString(), nameof(ConexionLogin), ex);
            }

            if (!credencialesValidos && !IsAutomatic)
                _dialogService.ShowError(AppResource.CredencialesIncorrectas);
            return credencialesValidos;
        }                
        /// <summary>
        /// The password is cleared unless RecordarPassword is set, so on the next start the stored
        /// row has an empty password and AutomaticLogin skips. The globals are updated in every
        /// case, but the row is saved only when CheckPersona passes; the stored copy always has
        /// EsAdministrador false and the current device numbers.
        /// </summary>
        async Task SaveCredencialesAsync()
        {
            if (!Credenciales.RecordarPassword)
                Credenciales.Password = string.Empty;
            GlobalValues.Suscripcion = Credenciales.Suscripcion;
            GlobalValues.Usuario = Credenciales.Usuario;
            GlobalValues.EntornoSuscripcion = (EntornosEnum)Credenciales.IdEntorno;
            Credenciales.Token = GlobalValues.Token;
            bool contiene = CheckPersona();
            if (contiene)
            {
                GlobalValues.EsAdministrador = false;
                Credenciales.EsAdministrador = GlobalValues.EsAdministrador;
                Credenciales.NumeroDispositivoFrontal = GlobalValues.NUMERODISPOSITIVOFRONTAL;
                Credenciales.NumeroDispositivoLocal = GlobalValues.NUMERODISPOSITIVOLOCAL;
                await _sqliteService.SaveItemAsync(Credenciales);
            }
        }
        /// <summary>
        /// Sends the MD5 hash of the password together with subscription, user and token. A null
        /// response means not administrator; an exception leaves EsAdministrador unchanged.
        /// </summary>
        async Task ObtainPermisos()
        {
            try
            {
                PermisosUsuarioEntity permisos = await _webService.GetPermisos(GlobalValues.Suscripcion,
                    GlobalValues.Usuario, Md5.Encrypt(Credenciales.Password), GlobalValues.Token);
                if (permisos != null)
                    GlobalValues.EsAdministrador = permisos.EsAdministrador;
                else
                    GlobalValues.EsAdministrador = false;
            }
            catch (Exception)
            {
                if (IsAutomatic)
                    _dialogService.ShowError(AppResource.ErrorPermisos);
            }
        }
        /// <summary>
        /// Registers this device by identifier and name with the current time. The response fills
        /// the global device numbers and name that SaveCredencialesAsync copies into the stored
        /// credentials; on failure the globals keep their previous values.
        /// </summary>
        async Task GetNumeroDispositivo()
        {
            DispositivoLocal disLocal = new DispositivoLocal()
            {
                FechaUltimoAcceso = DateTimeExtension.NowV2(),
                Identificador = GlobalValues.DEVICE_INFO.Id,
                Nombre = GlobalValues.DEVICE_INFO.DeviceName
            };
            try
            {
                var dispositivoLocal = await _webService.SaveDispositivoLocal(disLocal);
                GlobalValues.NUMERODISPOSITIVOLOCAL = dispositivoLocal.Id;
                GlobalValues.NUMERODISPOSITIVOFRONTAL = dispositivoLocal.NumeroDispositivoFrontal;
                GlobalValues.NOMBREDISPOSITIVO = dispositivoLocal.Nombre;
            }
            catch (Exception)
            {
                if (!IsAutomatic)
                    _dialogService.ShowError(AppResource.ErrorNDispositivo);
            }
        }
        /// <summary>
        /// A user whose ERP record has associated person 0 fails this check; the error dialog
        /// appears only on manual attempts.
        /// </summary>
        bool CheckPersona()
        {
            bool esCorrecto = true;
            if (GlobalValues.Tokenusuario.Erp.PersonaAsociada == 0)
            {
                if (!IsAutomatic)
                    _dialogService.ShowError(AppResource.UsuarioSinPersona);
                esCorrecto = false;
            }
            return esCorrecto;
        }
        #endregion
    }
}
