using Rendara.XamarinSqliteBase.Model;
using SQLite;

namespace RegistroSesion.Models
{
    /// <summary>
    /// Derives from SqliteBaseItem rather than BaseItemQuatera, as Personas does.
    /// </summary>
    public class IncidenciasSesiones:SqliteBaseItem
    {
        private string _descripcion;
        public string Descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; OnPropertyChanged(nameof(Descripcion)); }
        }
    }
}
