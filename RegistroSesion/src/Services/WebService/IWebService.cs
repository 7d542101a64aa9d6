/*
 * Contract for the server calls the view models make once they resolve it through the locator. It
 * covers session reads, saves and deletes, the chart data, device and push-token registration, and
 * the security calls for credentials, subscription environment, permissions and logout. Every
 * member is asynchronous.
 */
using RegistroSesion.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RegistroSesion.Services.WebService
{
    /// <summary>
    /// Servicios web de la aplicación (WebService).
    /// </summary>
    public interface IWebService
    {
        Task<bool> ComprobarConexion();

        #region Sesiones
        Task<List<UsuariosSesiones>> GetUsuariosSesiones(string producto);
        Task<List<IncidenciasSesiones>> GetIncidencias();
        Task<List<Tareas>> GetTareas();
        /// <summary>
        /// ControlPresenciaViewModel treats a null result as a new, unsaved session.
        /// </summary>
        Task<UsuariosSesiones> GetUsuariosSesionesById(int id);
        Task<UsuariosSesiones> SaveUsuarioSesion(UsuariosSesiones entity);
        /// <summary>
        /// False means the server did not delete; the caller then shows an error.
        /// </summary>
        Task<bool> DeleteUsuarioSesion(int id);
        /// <summary>
        /// Records a photo already uploaded to storage, by its storage path and name, against the
        /// session id.
        /// </summary>
        Task<bool> SaveImagesBBDD(int idUsuarioSesion, string azurePath, string name);
        Task<UsuariosSesiones> GetUltimaSesionAbierta();
        Task<Grafico> GetSesionesGrafico(DateTime date);
        #endregion

        #region Dispositivo y notificaciones
        Task<DispositivoLocal> SaveDispositivoLocal(DispositivoLocal dispositivoLocal);
        Task<PushDevice> SendTokenNotificacion(PushDevice pushDevice);
        #endregion

        #region Seguridad
        Task<bool> ValidateCredenciales(Credenciales credenciales);
        Task<int> GetEntornoSuscripcion(string nombreSuscripcion);
        Task<PermisosUsuarioEntity> GetPermisos(string suscripcion, string usuario, string password, string token);
        Task<Grupo> GetPermisosDialogo(int idGrupo, string nombreDialogo);
        Task<int> GetOrigenSesionUsuario(int idPersona);
        Task<bool> LogOut();
        #endregion
    }
}
