/*
 * Plain auto-property model on BaseItemQuatera; unlike the bindable models, its setters raise no
 * change notification.
 */
using Rendara.XamarinSqliteBase.Model;
using System;

namespace RegistroSesion.Models
{
    public class DispositivoLocal: BaseItemQuatera
    {
        public int NumeroDispositivoFrontal { get; set; }
        public string Nombre { get; set; }
        public DateTime FechaUltimoAcceso { get; set; }
        public string Identificador { get; set; }
    }
}
