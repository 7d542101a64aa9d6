/*
 * Key name under which an incident register value is passed as a parameter.
 */
namespace RegistroSesion.Helpers
{
    public static class ParamNames
    {
        public static string INCIDENT_REGISTER = "INCIDENT_REGISTER";
    }
}
