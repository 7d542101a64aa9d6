/*
 * Exposes the app's REST operations. Each public call wraps a method of the shared ApiRest client
 * in GetServiceBaseV2 or GetServiceBaseV3 from BaseWebService. The client sits in a static Lazy,
 * so it is created on first use of Instance with whatever ApiUri holds at that moment. Both the
 * static constructor and CrearNuevoRestClient pick ApiUri from GlobalValues.EntornoSuscripcion,
 * with an environment variable taking precedence. ValidateCredenciales rebuilds the client, logs
 * in and stores the token in GlobalValues, where GetToken and LogOut read it.
 */
using Rendara.XamarinLogBase;
using Rendara.XamarinServiciosWebExtension;
using Rendara.XamarinServiciosWebExtensionBase;
using RegistroSesion.Enumerados;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using RegistroSesion.Services.ApiRest;
using RegistroSesion.ViewModels.Login;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RegistroSesion.Services.WebService
{
    public class WebService : BaseWebService, IWebService, IBaseWebService
    {
        /// <summary>
        /// Shared by every WebService instance, and replaced as a whole by CrearNuevoRestClient.
        /// </summary>
        private static Lazy<ApiRest.ApiRest> _restClient;

        #region CONSULTAS GET
        public async Task<List<UsuariosSesiones>> GetUsuariosSesiones(string producto)
        {
            // The call is passed as a lambda, so Instance is read and the request started only
            // when the base method invokes it.
            return await base.GetServiceBaseV3<List<UsuariosSesiones>>(() => Instance.GetUsuariosSesiones(producto));
        }
        public async Task<List<IncidenciasSesiones>> GetIncidencias()
        {
            return await base.GetServiceBaseV3<List<IncidenciasSesiones>>(() => Instance.GetIncidencias());
        }

        public async Task<List<Tareas>> GetTareas()
        {
            return await base.GetServiceBaseV3<List<Tareas>>(() => Instance.GetTareas());
        }
        public async Task<UsuariosSesiones> GetUsuariosSesionesById(int id)
        {
            return await base.GetServiceBaseV3<UsuariosSesiones>(() => Instance.GetUsuariosSesionesById(id));
        }
        public async Task<UsuariosSesiones> SaveUsuarioSesion(UsuariosSesiones entity)
        {
            return await base.GetServiceBaseV3<UsuariosSesiones>(() => Instance.SaveUsuarioSesion(entity));
        }
        public async Task<bool> DeleteUsuarioSesion(int id)
        {
            return await base.GetServiceBaseV3<bool>(() => Instance.RemoveUsuarioSesion(id));
        }
        public async Task<bool> SaveImagesBBDD(int idUsuarioSesion, string azurePath, string name)
        {           
            return await base.GetServiceBaseV3<bool>(() => Instance.SaveImagesBBDD(idUsuarioSesion, azurePath, name));
        }
        #endregion

        static WebService()
        {
            // The Lazy is created before GetUrlServer sets ApiUri. This still picks up the new
            // value because the factory reads ApiUri only when Instance is first read.
            _restClient = new Lazy<ApiRest.ApiRest>(() => new ApiRest.ApiRest(BaseWebService.ApiUri));

            GetUrlServer();
        }
        private static void GetUrlServer()
        {
            // Maps the subscription environment to a base URL. Any value not listed falls back to
            // the same URL as Produccion.
            switch (GlobalValues.EntornoSuscripcion)
            {
                case EntornosEnum.Produccion:
                    {
                        BaseWebService.ApiUri = "https://prod-api.example/";
                        break;
                    }
                case EntornosEnum.Beta:
                    {
                        BaseWebService.ApiUri = "https://beta-api.example/";
                        break;
                    }
                case EntornosEnum.Ensayo:
                    {
                        BaseWebService.ApiUri = "https://test-api.example/";
                        break;
                    }
                case EntornosEnum.Desarrollo:
                    {
                        BaseWebService.ApiUri = "https://dev-api.example/";
                        break;
                    }
                default:
                    {
                        BaseWebService.ApiUri = "https://prod-api.example/";
                        break;
                    }
            }
            // When the REGISTROSESION_API environment variable is set, its value replaces the URL
            // chosen above for every environment.
            BaseWebService.ApiUri = Environment.GetEnvironmentVariable("REGISTROSESION_API") ?? BaseWebService.ApiUri;
        }
        /// <summary>
        /// Rebuilds the shared client so a changed environment takes effect; the old client is
        /// dropped, not disposed. The field is replaced in one step, so a concurrent read of
        /// Instance gets the old client or the new one.
        /// </summary>
        protected void CrearNuevoRestClient()
        {
            GetUrlServer();
            _restClient = new Lazy<ApiRest.ApiRest>(() => new ApiRest.ApiRest(BaseWebService.ApiUri));
        }
        /// <summary>
        /// Returns the shared token that ValidateCredenciales stores in GlobalValues.Token.
        /// </summary>
        public override string GetToken()
        {
            return GlobalValues.Token;
        }

        /// <summary>
        /// Reading Value builds the client on the first access to the current Lazy. Later reads
        /// return that same object until CrearNuevoRestClient swaps the Lazy.
        /// </summary>
        public static ApiRest.ApiRest Instance
        {
            get
            {
                return _restClient.Value;
            }
        }

        public async Task<DispositivoLocal> SaveDispositivoLocal(DispositivoLocal dispositivoLocal)
        {
            return await base.GetServiceBaseV2<DispositivoLocal>(() => Instance.SaveDispositivoLocal(dispositivoLocal));
        }

        public async Task<Grafico> GetSesionesGrafico(DateTime date)
        {
            return await base.GetServiceBaseV3<Grafico>(() => Instance.GetSesionesGrafico(date));
        }

        public async Task<PushDevice> SendTokenNotificacion(PushDevice pushDevice)
        {
            return await base.GetServiceBaseV3<PushDevice>(() => Instance.SendTokenNotificacion(pushDevice));
        }

        public async Task<Grupo> GetPermisosDialogo(int idGrupo, string nombreDialogo)
        {
            return await base.GetServiceBaseV3<Grupo>(() => Instance.GetPermisosDialogo(idGrupo, nombreDialogo));
        }

        public async Task<int> GetOrigenSesionUsuario(int idPersona)
        {
            return await base.GetServiceBaseV3<int>(() => Instance.GetOrigenSesionUsuario(idPersona));
        }

        public async Task<UsuariosSesiones> GetUltimaSesionAbierta()
        {
            return await base.GetServiceBaseV3<UsuariosSesiones>(() => Instance.GetUltimaSesionAbierta());
        }

        public async Task<bool> ValidateCredenciales(Credenciales credenciales)
        {
            try
            {
                // Rebuilding first makes the login use the URL for the current environment, not
                // the one in effect when the client was first created.
                CrearNuevoRestClient();

                var result = await Instance.Login(credenciales);
                // On a failed login, the server message and response are logged when a logger is
                // present, and the method returns false. An exception from the logger itself is
                // swallowed.
                if (!result.success)
                {
                    if (this.Log != null)
                    {
                        try
                        {
                            this.Log.WriteLog(LevelLog.ERROR, typeof(WebService).ToString(), "ValidateCredenciales",
                                "Message = " + result.message + "\n Response = " + result.response);
                        }
                        catch (Exception e)
                        {

                        }
                    }
                    return false;
                }

                // The token is stored before GetTokenUsuario runs, and it is also passed to that
                // call explicitly.
                GlobalValues.Token = result.response;

                GlobalValues.Tokenusuario = await GetTokenUsuario(GlobalValues.Token);

                // A successful result with a null response leaves Token null, so the login counts
                // as failed. Any exception in this method also yields false.
                if (GlobalValues.Token == null)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        public async Task<Rendara.StandardLoginServiceBase.TokenUsuario> GetTokenUsuario(string token)
        {
            return await base.GetServiceBaseV2<Rendara.StandardLoginServiceBase.TokenUsuario>(() => Instance.GetTokenUsuario(token));
        }
        public async Task<int> GetEntornoSuscripcion(string nombreSuscripcion)
        {
            return await base.GetServiceBaseV2<int>(() => Instance.GetEntornoSuscripcion(nombreSuscripcion));
        }
        public async Task<PermisosUsuarioEntity> GetPermisos(string suscripcion,string usuario, string password, string token)
        {
            return await base.GetServiceBaseV3<PermisosUsuarioEntity>(() => Instance.GetPermisos(suscripcion,usuario,password,token));
        }

        /// <summary>
        /// Sends whatever token GlobalValues holds at the time of the call.
        /// </summary>
        public async Task<bool> LogOut()
        {
            return await base.GetServiceBaseV2<bool>(() => Instance.LogOut(GlobalValues.Token));
        }

    }
}
