/*
 * Constants for REST calls: the auth token header name, one base server per environment (SERVER
 * equals the beta one), and the app version string.
 */
namespace RegistroSesion.Helpers
{
    public static class RestUtils
    {
        public const string AUTHTOKEN_HEADER = "authtoken";

        public const string SERVER = "https://mobilebeta.example/";
        public const string SERVER_PRODUCCION = "https://mobileprod.example/";
        public const string SERVER_BETA = "https://mobilebeta.example/";
        public const string SERVER_ENSAYO = "https://mobiletest.example/";
        public const string SERVER_DESARROLLO = "https://mobiledev.example/";


        public const string VERSION_APP = "2.20.1";

        /// <summary>
        /// Read from the environment variable on each access, falling back to the default when the
        /// variable is unset.
        /// </summary>
        public static string URL_IP_SERVICE => System.Environment.GetEnvironmentVariable("REGISTROSESION_IP_SERVICE") ?? "https://api.ipify.org";
    }
}
