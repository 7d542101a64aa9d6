using Rendara.XamarinSqliteBase.Model;
using SQLite;

namespace RegistroSesion.Models
{
    /// <summary>
    /// Device record for push notifications; Plataforma is stored as a plain int and UltimoUso as a
    /// DateTime.
    /// </summary>
    public class PushDevice : SqliteBaseItem
    {
        public string Token { get; set; }
        public int Plataforma { get; set; }
        public System.DateTime UltimoUso { get; set; }
        /// <summary>
        /// Not a column, and with no relationship attribute, so the SQLite extensions neither load
        /// nor save it on their own.
        /// </summary>
        [Ignore]
        public PushDevicePersona PushDevicePersona { get; set; }
    }
}
