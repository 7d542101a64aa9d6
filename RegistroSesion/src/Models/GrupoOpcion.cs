/*
 * Per-object access settings owned by one Grupo; IdGrupo is the foreign key SQLiteNetExtensions
 * uses to fill Grupo.GrupoOpciones.
 */
using Rendara.XamarinSqliteBase.Model;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace RegistroSesion.Models
{
    public class GrupoOpcion : BaseItemQuatera
    {
        [ForeignKey(typeof(Grupo))]
        public int IdGrupo { get; set; }
        public string NombreObjeto { get; set; }
        public short NivelAcceso { get; set; }
        public bool Permitir { get; set; }
        public bool Insertar { get; set; }
        public bool Actualizar { get; set; }
        public bool Eliminar { get; set; }
        /// <summary>
        /// The nullable fields keep null distinct from 0 or false.
        /// </summary>
        public short? Visibilidad { get; set; }
        public bool? Exportar { get; set; }
        public bool? Imprimir { get; set; }
        public string Entidad { get; set; }
        public string Especiales { get; set; }
    }
}
