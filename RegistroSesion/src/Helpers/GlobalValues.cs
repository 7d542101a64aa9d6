/*
 * Holds process-wide static state and constants: the signed-in user's token, subscription and
 * permission group, device numbers and info, the log manager, cached tasks and the target
 * environment. Nothing here assigns the mutable members beyond their initializers, and nothing
 * locks them. Whatever fills them must run before the code that reads them, such as
 * PermissionHelper's checks.
 */
using Rendara.XamarinLogBase;
using Rendara.StandardLoginServiceBase;
using Plugin.DeviceInfo.Abstractions;
using RegistroSesion.Models;
using System.Collections.Generic;
using RegistroSesion.Enumerados;

namespace RegistroSesion.Helpers
{
    public class GlobalValues
    {
        public static string URL_POLITICA_PRIVACIDAD = "https://privacy.example/politica-privacidad/";
        public static int NUMERODISPOSITIVOLOCAL;

        public static int NUMERODISPOSITIVOFRONTAL;

        public static TokenUsuario Tokenusuario { get; set; }

        public static string Token { get; set; }

        public static string Usuario { get; set; }

        public static string Suscripcion { get; set; }

        public static bool EsAdministrador { get; set; }

        public static string NOMBREDISPOSITIVO;

        public static Grupo GrupoPermisos { get; set; }

        public const string CODIGOAPLICACION = "AlfaTPO-REGISTROSESIONES";

        public const string NOMBREAPLICACION = "APP quatera RS";

        public const string NOMBREAPPAZURE = "AppRegistroSesiones";

        public const int NUM_APLICACION_PERMISOS = 1;

        public static IDeviceInfo DEVICE_INFO;

        /// <summary>
        /// Stays null until assigned. CameraControl writes to it inside its catch block, so an
        /// unset log would throw from there instead of returning null.
        /// </summary>
        public static ILogManager LOG;

        public static List<Tareas> Tareas { get; set; }

        public const int PERIODO_NOTIFICACIONES = 120;

        public const string URLVIDEOTUTORIAL = "https://vimeo.com/000000000/placeholder ";

        public const string QUATERA_ENUM_NAME = "AppRegistroSesiones";

        public static bool PermisoRegistroAplicacion { get; set; }

        /// <summary>
        /// Defaults to production until some other code changes it.
        /// </summary>
        public static EntornosEnum EntornoSuscripcion = EntornosEnum.Produccion;

    }
}
