/*
 * Maps each TipoUrlServicio value to a relative API path. GetUrlServicio sorts the values into API
 * areas and hands each area to a private builder. The builder fills its area's base template with
 * an action segment through string.Format. Only ComprobarConexion is written out as a literal. A
 * value with no case throws ArgumentException, both in the public switch and in each builder's
 * default branch.
 */
using System;
using System.Globalization;

namespace RegistroSesion.Services.ApiRest
{
    /// <summary>
    /// Has only static members, so it is used without creating an instance.
    /// </summary>
    public class UrlServicio
    {
        /// <summary>
        /// Returns host-relative paths that all start with /api/v2/ or /api/v3/.
        /// </summary>
        public static string GetUrlServicio(TipoUrlServicio servicio)
        {
            // Stays null for any value no case handles, and that is what makes the later check
            // throw.
            string Url = null;
            switch (servicio)
            {
                case TipoUrlServicio.Login:
                case TipoUrlServicio.LogOut:
                case TipoUrlServicio.TokenUsuario:
                case TipoUrlServicio.Permisos:
                case TipoUrlServicio.GetEntornoSuscripcion:
                    // This group does not share one API version, because GetUrlSeguridad mixes v2
                    // and v3 templates.
                    Url = GetUrlSeguridad(servicio);
                    break;
                case TipoUrlServicio.ComprobarConexion:
                    Url = "/api/v3/conexion/";
                    break;
                case TipoUrlServicio.SaveDipositivoLocal:

                    Url = GetUrlDipositivosLocales(servicio);
                    break;
                case TipoUrlServicio.GetUsuariosSesiones:
                case TipoUrlServicio.GetUsuariosSesionesById:
                case TipoUrlServicio.GetIncidencias:
                case TipoUrlServicio.GetTareas:
                case TipoUrlServicio.SaveUsuarioSesion:
                case TipoUrlServicio.RemoveUsuarioSesion:
                case TipoUrlServicio.SaveImagesBBDD:
                    // These seven values share the /api/v3/registrosesiones/ template with
                    // GetUltimaSesionAbierta and GetSesionesGrafico, which use their own builders.
                    Url = GetUrlControlPresencia(servicio);
                    break;
                case TipoUrlServicio.GetUltimaSesionAbierta:
                    Url = GetUrlRecordatorioSesion(servicio);
                    break;
                case TipoUrlServicio.GetPermisosDialogo:
                case TipoUrlServicio.GetOrigenSesionUsuario:
                    Url = GetUrlPermisosQuatera(servicio);
                    break;
                case TipoUrlServicio.SendNotificacionToken:
                    Url = GetUrlNotificacionToken(servicio);
                    break;
                case TipoUrlServicio.GetSesionesGrafico:
                    Url = GetUrlGrafico(servicio);
                    break;
                // Unlisted values fall through here with Url still null.
                default:
                    break;
            }

            // An empty string is treated as missing too, and also throws.
            if (!string.IsNullOrEmpty(Url))
            {
                // No path built here contains braces, so formatting with no arguments returns it
                // unchanged; e.g. Login stays /api/v2/seguridadinternet/login?.
                return string.Format(CultureInfo.InvariantCulture, Url);
            }
            else
            {
                // The single argument is the exception message, the literal text "servicio", not a
                // parameter name.
                throw new ArgumentException("servicio");
            }
        }
        /// <summary>
        /// Accepts only GetUltimaSesionAbierta, giving
        /// /api/v3/registrosesiones/getultimasesionabierta.
        /// </summary>
        private static string GetUrlRecordatorioSesion(TipoUrlServicio servicio)
        {
            string Url = "/api/v3/registrosesiones/{0}";
            if (servicio == TipoUrlServicio.GetUltimaSesionAbierta)
            {
                return string.Format(Url, "getultimasesionabierta");
            }
            else
            {
                throw new ArgumentException("servicio");
            }
        }
        /// <summary>
        /// One template with a different action segment per value; e.g. SaveUsuarioSesion gives
        /// /api/v3/registrosesiones/saveycerrarsesiones.
        /// </summary>
        private static string GetUrlControlPresencia(TipoUrlServicio servicio)
        {
            string Url = "/api/v3/registrosesiones/{0}";
            switch (servicio)
            {
                case TipoUrlServicio.GetUsuariosSesiones:
                    return string.Format(Url, "getusuariossesionesbyidpersona");
                case TipoUrlServicio.GetIncidencias:
                    return string.Format(Url, "getincidenciassesion");
                case TipoUrlServicio.GetTareas:
                    return string.Format(Url, "gettareasbyidpersona");
                case TipoUrlServicio.GetUsuariosSesionesById:
                case TipoUrlServicio.RemoveUsuarioSesion:
                    // Formatting with string.Empty yields /api/v3/registrosesiones/ with a
                    // trailing slash, the same path for both values.
                    return string.Format(Url, string.Empty);
                case TipoUrlServicio.SaveUsuarioSesion:
                    return string.Format(Url, "saveycerrarsesiones");
                case TipoUrlServicio.SaveImagesBBDD:
                    return string.Format(Url, "saveimagesbbdd");
                default:
                    throw new ArgumentException("servicio");
            }


        }
        /// <summary>
        /// Login and LogOut end in a question mark, so their paths already open a query string,
        /// e.g. /api/v2/seguridadinternet/logout?.
        /// </summary>
        private static string GetUrlSeguridad(TipoUrlServicio servicio)
        {


            string Url = "/api/v2/seguridadinternet/{0}";
            string Urlv3 = "/api/v3/SeguridadInternet/{0}";
            switch (servicio)
            {
              
                case TipoUrlServicio.Login:
                    return string.Format(Url, "login?");
                case TipoUrlServicio.LogOut:
                    return string.Format(Url, "logout?");
                case TipoUrlServicio.TokenUsuario:
                    return string.Format(Url, "tokenUsuarioTpv");
                case TipoUrlServicio.Permisos:
                    // Permisos is the only case here using the v3 template, whose segment is
                    // capitalised as SeguridadInternet: /api/v3/SeguridadInternet/permisosUsuario.
                    return string.Format(Urlv3, "permisosUsuario");
                case TipoUrlServicio.GetEntornoSuscripcion:
                    return string.Format(Url, "GetEntornoSuscripcion");
                default:
                    throw new ArgumentException("servicio");
            }


        }
        /// <summary>
        /// Accepts only SaveDipositivoLocal, giving /api/v2/dispositivos/saveDispositivoLocal.
        /// </summary>
        private static string GetUrlDipositivosLocales(TipoUrlServicio servicio)
        {
            string Url = "/api/v2/dispositivos/{0}";
            if (servicio == TipoUrlServicio.SaveDipositivoLocal)
            {
                return string.Format(Url, "saveDispositivoLocal");
            }
            else
            {
                throw new ArgumentException("servicio");
            }
        }
        /// <summary>
        /// The two action segments differ in case: getpermisosdialogo is lowercase while
        /// GetOrigenSesionUsuario keeps capitals.
        /// </summary>
        private static string GetUrlPermisosQuatera(TipoUrlServicio servicio)
        {
            string Url = "/api/v3/permisosdialogo/{0}";
            switch (servicio)
            {
                case TipoUrlServicio.GetPermisosDialogo:
                    return string.Format(Url, "getpermisosdialogo");
                case TipoUrlServicio.GetOrigenSesionUsuario:
                    return string.Format(Url, "GetOrigenSesionUsuario");
                default:
                    throw new ArgumentException("servicio");
            }
        }
        /// <summary>
        /// Accepts only SendNotificacionToken, giving
        /// /api/v3/notificacionesregistrosesion/saveTokenNotificacion.
        /// </summary>
        private static string GetUrlNotificacionToken(TipoUrlServicio servicio)
        {
            string Url = "/api/v3/notificacionesregistrosesion/{0}";
            if (servicio == TipoUrlServicio.SendNotificacionToken)
            {
                return string.Format(Url, "saveTokenNotificacion");
            }
            else
            {
                throw new ArgumentException("servicio");
            }
        }
        /// <summary>
        /// Accepts only GetSesionesGrafico, giving /api/v3/registrosesiones/GetSesionesGrafico.
        /// </summary>
        private static string GetUrlGrafico(TipoUrlServicio servicio)
        {
            string Url = "/api/v3/registrosesiones/{0}";
            if (servicio == TipoUrlServicio.GetSesionesGrafico)
            {
                return string.Format(Url, "GetSesionesGrafico");
            }
            else
            {
                throw new ArgumentException("servicio");
            }
        }
    }
}
