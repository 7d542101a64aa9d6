/*
 * Defines the data a login service hands back about a signed-in user, plus the contracts for
 * credentials and for the login service itself. TokenUsuario groups the subscription, the device
 * and ERP links, and the data and report server settings, which are held in the Servidordatos,
 * Dispositivo, Erp and Servidorinformes types. ILoginService validates ICredenciales against a
 * server URI, logs out, and returns a TokenUsuario for a given token string. TokenUsuario turns
 * its stored time zone id into a TimeZoneInfo on demand.
 */
using Rendara.StandardEntitiesBase;
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Rendara.StandardLoginServiceBase
{
    public class TokenUsuario
    {

        /// <summary>
        /// Time zone id used whenever FranjaHoraria is null or cannot be resolved on this machine.
        /// </summary>
        private const string DEFAULT_TIMEZONEINFO = "Romance Standard Time";

        public int Suscripcion { get; set; }

        public string SuscripcionNombre { get; set; }

        public bool SuscripcionDemo { get; set; }

        public bool SuscripcionConSincronizacion { get; set; }

        public int Grupo { get; set; }

        public Servidordatos ServidorDatos { get; set; }

        public object ComunicacionesMail { get; set; }

        public object Mailing { get; set; }

        public object Sms { get; set; }

        public bool HayDispositivos { get; set; }

        public Dispositivo Dispositivo { get; set; }

        public string Sesion { get; set; }

        public Erp Erp { get; set; }

        public int Tipo { get; set; }

        public int Id { get; set; }

        public string User { get; set; }

        public string FullName { get; set; }

        public string EMail { get; set; }

        public System.DateTime Issued { get; set; }

        public object Signature { get; set; }

        public Servidorinformes ServidorInformes { get; set; }

        public bool Desconectado { get; set; }

        public bool SincronizaErp { get; set; }

        /// <summary>
        /// Stored time zone id; MyTimeZoneInfo reads it on every access.
        /// </summary>
        public string FranjaHoraria { get; set; }

        /// <summary>
        /// XmlIgnore keeps this computed value out of XML serialization, so only FranjaHoraria
        /// travels. Each get repeats the lookup. For example, FranjaHoraria = "Nowhere Time" throws
        /// TimeZoneNotFoundException, and the catch retries with DEFAULT_TIMEZONEINFO. A corrupt
        /// registry entry raises InvalidTimeZoneException and takes the same fallback.
        /// </summary>
        [XmlIgnore]
        public TimeZoneInfo MyTimeZoneInfo
        {
            get
            {
                try
                {
                    return TimeZoneInfo.FindSystemTimeZoneById(FranjaHoraria ?? DEFAULT_TIMEZONEINFO);
                }
                catch (TimeZoneNotFoundException)
                {

                    return TimeZoneInfo.FindSystemTimeZoneById(DEFAULT_TIMEZONEINFO);
                }
                catch (InvalidTimeZoneException)
                {

                    return TimeZoneInfo.FindSystemTimeZoneById(DEFAULT_TIMEZONEINFO);
                }

            }
        }

    }

    public class Servidordatos
    {

        public string ServerName { get; set; }

        public string DBName { get; set; }

        public string Usuario { get; set; }

        public string Password { get; set; }
    }

    public class Dispositivo
    {

        public int NumeroDispositivo { get; set; }

        public string Nombre { get; set; }

        public int InicioRangoLocal { get; set; }

        public int FinRangoLocal { get; set; }
    }

    public class Erp
    {

        public int PersonaAsociada { get; set; }

        public int Departamento { get; set; }
    }

    public class Servidorinformes
    {

        public string CadenaConexion { get; set; }

        public string CadenaConexionAlt { get; set; }

        public string Usuario { get; set; }

        public string Password { get; set; }
    }
}
namespace Rendara.StandardLoginServiceBase
{
    public interface ICredenciales : IEntidadDominioBase, ICloneable
    {

        /// <summary>
        /// Held as a string here, while TokenUsuario.Suscripcion is an int.
        /// </summary>
        string Suscripcion { get; set; }
        string Usuario { get; set; }
        string Password { get; set; }


    }
}


namespace Rendara.StandardLoginServiceBase
{
    /// <summary>
    /// Every call except GetCurrentToken takes the server URI, so one implementation can target
    /// different servers.
    /// </summary>
    public interface ILoginService
    {
        Task<bool> ValidateCredencialesAsync(string serverUri, ICredenciales credenciales);
        Task<bool> LogoutAsync(string serverUri);
        Task<TokenUsuario> GetTokenUsuario(string serverUri, string token);
        string GetCurrentToken();
    }

}
