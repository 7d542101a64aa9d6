using RegistroSesion.Helpers;
using RegistroSesion.Models;

namespace RegistroSesion.Adapter
{
    /// <summary>
    /// Pasa las fechas de una sesión entre la hora del servidor (Quatera, universal) y la del
    /// dispositivo (local), con las reglas de DateTimeExtension.
    /// </summary>
    public class AdapterUsuarioSesion
    {
        /// <summary>
        /// De la sesión recibida del servidor a la hora local del dispositivo.
        /// </summary>
        public void FillEntidadToLocal(UsuariosSesiones origen, UsuariosSesiones destino)
        {
            if (origen == null || destino == null)
                return;

            destino.Inicio = origen.Inicio.ToLocalTimeV2();
            destino.Fin = origen.Fin?.ToLocalTimeV2();
        }

        /// <summary>
        /// De la hora local del dispositivo a la del servidor, antes de enviar la sesión.
        /// </summary>
        public void FillEntidadToQuatera(UsuariosSesiones origen, UsuariosSesiones destino)
        {
            if (origen == null || destino == null)
                return;

            destino.Inicio = origen.Inicio.ToUniversalTimeV2();
            destino.Fin = origen.Fin?.ToUniversalTimeV2();
        }
    }
}
