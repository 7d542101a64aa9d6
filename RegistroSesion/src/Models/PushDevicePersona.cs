/*
 * SQLite row linking a push device to a person through their two ids.
 */
using Rendara.XamarinSqliteBase.Model;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace RegistroSesion.Models
{
    public class PushDevicePersona : SqliteBaseItem
    {
        public int IdPushDevice { get; set; }
        public int IdPersona { get; set; }
    }
}
