using System.Threading.Tasks;

namespace Rendara.XamarinServiciosWebExtensionBase
{
    /// <summary>
    ///     Servicio web base que la aplicación registra en el Locator
    /// </summary>
    public interface IBaseWebService
    {
        /// <summary>
        ///     Envía un correo a través del servicio web (por ejemplo URI_SERVICIO_MAIL)
        /// </summary>
        Task<bool> EnvioEmail(string uri, string token, object message);
    }
}
