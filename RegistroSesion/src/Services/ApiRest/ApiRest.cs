/*
 * ApiRest extends ApiClient to call the remote service. Each method gets its address from
 * UrlServicio.GetUrlServicio with a TipoUrlServicio value, adds a token and any query parameters,
 * and calls one of the base V2 or V3 get, post or delete helpers. V2 calls return an IResponse
 * wrapper, while V3 calls return the deserialized payload directly. User sessions go through
 * AdapterUsuarioSesion: FillEntidadToQuatera is applied before posting and FillEntidadToLocal
 * after receiving. ActualizarToken and GetTokenUsuario change the Token held on the base client.
 */
using Rendara.XamarinServiciosWebBase;
using Rendara.StandardLoginServiceBase;
using Rendara.XamarinServiciosWeb;
using Newtonsoft.Json.Linq;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RegistroSesion.Adapter;

namespace RegistroSesion.Services.ApiRest
{
    public class ApiRest : ApiClient
	{
        //v3 -Con adaptador local

        public async Task<List<UsuariosSesiones>> GetUsuariosSesiones(string producto)
        {
            var adapter = new AdapterUsuarioSesion();

            var list = await GetAsyncV3<List<UsuariosSesiones>>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetUsuariosSesiones), GlobalValues.Token, new Dictionary<string, string> { { "producto", producto } });

            // The null-conditional call lets a null list come back to the caller unchanged. Each
            // item is passed as both source and target, so it is converted in place and the same
            // list is returned.
            list?.ForEach(item => adapter.FillEntidadToLocal(item, item));

            return list;
        }

        public async Task<List<IncidenciasSesiones>> GetIncidencias()
        {
            return await GetAsyncV3<List<IncidenciasSesiones>>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetIncidencias), GlobalValues.Token);
        }

        public async Task<List<Tareas>> GetTareas()
        {
            return await GetAsyncV3<List<Tareas>>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetTareas), GlobalValues.Token);
        }

        public async Task<UsuariosSesiones> GetUsuariosSesionesById(int id)
        {
            var adapter = new AdapterUsuarioSesion();

            var usuarioSesion =  await GetAsyncV3<UsuariosSesiones>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetUsuariosSesionesById), GlobalValues.Token, new Dictionary<string, string> { { "id", id.ToString() } });

            // Source and target are the same instance, so the entity returned to the caller is the
            // converted one.
            adapter.FillEntidadToLocal(usuarioSesion, usuarioSesion);

            return usuarioSesion;
        }

        public async Task<UsuariosSesiones> SaveUsuarioSesion(UsuariosSesiones entity)
        {

            var adapter = new AdapterUsuarioSesion();

            // The caller's own instance is passed as both source and target, so the conversion
            // happens on the object the caller still holds, before it is serialized into the
            // request body.
            adapter.FillEntidadToQuatera(entity, entity);

            var usuarioSesion = await PostAsyncV3<UsuariosSesiones, UsuariosSesiones>(UrlServicio.GetUrlServicio(TipoUrlServicio.SaveUsuarioSesion), GlobalValues.Token, entity);

            // The server's reply is converted back with the opposite adapter method before it is
            // returned.
            adapter.FillEntidadToLocal(usuarioSesion, usuarioSesion);

            return usuarioSesion;
        }

        public async Task<bool> RemoveUsuarioSesion(int id)
        {
            // The id goes out as a query parameter. The boolean result is the service's answer,
            // deserialized directly.
            return await DeleteAsyncV3(UrlServicio.GetUrlServicio(TipoUrlServicio.RemoveUsuarioSesion), GlobalValues.Token, new Dictionary<string, string> { { "id", id.ToString() } });
        }

        public async Task<bool> SaveImagesBBDD(int idUsuarioSesion, string azurePath, string name)
        {
            // The body is built as a JObject with exactly three properties. The service's reply is
            // read as a bool.
            JObject newJObject = new JObject();
            newJObject.Add("idUsuarioSesion", idUsuarioSesion);
            newJObject.Add("azurePath", azurePath);
            newJObject.Add("name", name);
            return await PostAsyncV3<bool, JObject>(UrlServicio.GetUrlServicio(TipoUrlServicio.SaveImagesBBDD), GlobalValues.Token, newJObject);
        }

        /// <summary>
        /// The base constructor receives the endpoint together with a fixed second argument of 4.
        /// </summary>
        public ApiRest(string baseEndpoint) : base(baseEndpoint, 4)
        {
        }

        /// <summary>
        /// The caller supplies the full address here, and the items come back untyped as object.
        /// The V2 form wraps them in IResponse; the V3 form below returns the list itself.
        /// </summary>
        public async Task<IResponse<List<object>>> GetAllEntitiesV2(string url)
        {
            return await GetAsyncV2<List<object>>(url, GlobalValues.Token);
        }

        public async Task<List<object>> GetAllEntitiesV3(string url)
        {
            return await GetAsyncV3<List<object>>(url, GlobalValues.Token);
        }

        public async Task<IResponse<List<object>>> PostAllEntitiesV2(string url)
        {
            // No body argument is passed, so the post carries only the address and the token.
            return await PostAsyncV2<List<object>, object>(url, GlobalValues.Token);
        }

        public async Task<List<object>> PostAllEntitiesV3(string url)
        {
            return await PostAsyncV3<List<object>, object>(url, GlobalValues.Token);
        }

        public async Task<IResponse<DispositivoLocal>> SaveDispositivoLocal(DispositivoLocal dispositivoLocal)
        {
            return await PostAsyncV2<DispositivoLocal, DispositivoLocal>(UrlServicio.GetUrlServicio(TipoUrlServicio.SaveDipositivoLocal), GlobalValues.Token, dispositivoLocal);
        }

        public async Task<Grafico> GetSesionesGrafico(DateTime date)
        {
            // The date is sent as its Ticks count (100-nanosecond intervals since 0001-01-01).
            // DateTime.Kind is not part of Ticks, so it is not sent.
            return await GetAsyncV3<Grafico>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetSesionesGrafico), GlobalValues.Token, new Dictionary<string, string> { { "date", date.Ticks.ToString() } });
        }
        public async Task<PushDevice> SendTokenNotificacion(PushDevice pushDevice)
        {
            return await PostAsyncV3<PushDevice, PushDevice>(UrlServicio.GetUrlServicio(TipoUrlServicio.SendNotificacionToken), GlobalValues.Token, pushDevice);
        }

        public async Task<Grupo> GetPermisosDialogo(int idGrupo,string nombreDialogo)
        {
            return await GetAsyncV3<Grupo>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetPermisosDialogo), GlobalValues.Token, new Dictionary<string, string> { { "idGrupo", idGrupo.ToString() }, { "nombreDialogo", nombreDialogo } });
        }

        public async Task<int> GetOrigenSesionUsuario(int idPersona)
        {
            // The payload is read as int? so that a null reply becomes 1. For example, null gives
            // 1 and 3 gives 3.
            return (await GetAsyncV3<int?>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetOrigenSesionUsuario), GlobalValues.Token, new Dictionary<string, string> { { "idPersona", idPersona.ToString() } })).GetValueOrDefault(1);
        }

        public async Task<UsuariosSesiones> GetUltimaSesionAbierta()
        {
            // false.ToString() gives "False" with a capital F, and that exact text is what the
            // query string carries.
            return await GetAsyncV3<UsuariosSesiones>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetUltimaSesionAbierta), GlobalValues.Token, new Dictionary<string, string> { { "allowNull",false.ToString() } });
        }


        //void

        public void ActualizarToken(string token)
        {
            // A null or empty argument leaves the current Token as it is.
            if (!string.IsNullOrEmpty(token))
            {
                Token = token;
            }
        }

        public async Task<bool> ComprobarConexion()
        {
            // An empty token is passed here, so this connectivity check does not depend on a
            // stored session token.
            return await GetAsyncV3<bool>(UrlServicio.GetUrlServicio(TipoUrlServicio.ComprobarConexion),string.Empty);
        }


        /// <summary>
        /// Besides the three credential fields, the body holds the fixed flags validarpersona and
        /// sesion, both "false", and the application code from GlobalValues.
        /// </summary>
        public async Task<IResponse<string>> Login(Credenciales credencial)
        {
            // The credentials travel in the request body, never in the address.
            return await PostAsyncV2<string, Dictionary<string, string>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Login), GlobalValues.Token, new Dictionary<string, string> { 
                { "suscripcion", credencial.Suscripcion }
                ,{ "usuario", credencial.Usuario }
                ,{ "password", credencial.Password }
                ,{ "validarpersona", "false" }
                ,{"sesion","false"}
                ,{"aplicacion", GlobalValues.CODIGOAPLICACION }
            });
        }

        public async Task<IResponse<int>> GetEntornoSuscripcion(string nombreSuscripcion)
        {
            return await GetAsyncV2<int>(UrlServicio.GetUrlServicio(TipoUrlServicio.GetEntornoSuscripcion), GlobalValues.Token, new Dictionary<string, string> { { "nombreSuscripcion", nombreSuscripcion } });
        }

        public async Task<IResponse<bool>> LogOut(string token = null)
        {
            // The token is used as the request token and is also added as a query parameter, but
            // only when it is non-empty. A null token sends no parameters.
            return await GetAsyncV2<bool>(UrlServicio.GetUrlServicio(TipoUrlServicio.LogOut), token, !string.IsNullOrEmpty(token) ? new Dictionary<string, string>
            {
                { "token", token }
            } : null);
        }

        public async Task<IResponse<TokenUsuario>> GetTokenUsuario(string token = null)
        {
            // The stored Token is updated before the call, so later requests that read the base
            // Token use the new value. The same token is also passed explicitly below.
            if (!string.IsNullOrEmpty(token))
            {
                Token = token;
            }

            return await GetAsyncV2<TokenUsuario>(UrlServicio.GetUrlServicio(TipoUrlServicio.TokenUsuario), token, !string.IsNullOrEmpty(token) ? new Dictionary<string, string>{ { "token", token } } : null);
        }

        public async Task<PermisosUsuarioEntity> GetPermisos(string suscripcion, string usuario, string password, string token)
        {
            // This call uses the token argument instead of GlobalValues.Token, and the credentials
            // go in the posted body.
            return await PostAsyncV3<PermisosUsuarioEntity, Dictionary<string, string>>(UrlServicio.GetUrlServicio(TipoUrlServicio.Permisos), token, new Dictionary<string, string>{ { "suscripcion", suscripcion}
                , { "usuario", usuario },
                { "password", password } });
        }
    }
}
