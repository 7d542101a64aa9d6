/*
 * Holds the relative path of the email-sending endpoint as a shared constant.
 */
using Newtonsoft.Json;

namespace Rendara.XamarinServiciosWebExtension
{
    #region - UrlServices
    public static class UrlServices
    {
        #region - Constantes
        public const string URI_SERVICIO_MAIL = "/api/v3/comunicacion/sendemail";

        #endregion
    }
    #endregion
}
