/*
 * Resolves IWebService from the locator on every call and forwards the last-open-session request,
 * returning its result unchanged.
 */
using Rendara.XamarinViewModelsBase;
using RegistroSesion.Models;
using System.Threading.Tasks;

namespace RegistroSesion.Services.WebService
{
    public class WebServiceComun
    {
        #region Ultima sesión abierta
        public async Task<UsuariosSesiones> GetUltimaSesionAbierta()
        {
            return await Rendara.XamarinViewModelsBase.Locator.Instance.Resolve<IWebService>().GetUltimaSesionAbierta();
        }
        #endregion
    }
}
