/*
 * Display form of a session: start and end as text, a nullable duration, and task and app names.
 * It shows its start text and edits by id.
 */
using Rendara.XamarinSqliteBase.Model;

namespace RegistroSesion.Models.ViewEntities
{
    public class UsuariosSesionesViewEntity : BaseItemQuatera
    {

        public string Inicio { get; set; }

        public string Fin { get; set; }

        public long? Duracion { get; set; }

        public string Tarea { get; set; }

        public string Aplicacion { get; set; }

        public override string DisplayValue => Inicio;

        public override int EditValue => Id;
    }
}
