/*
 * A group row with GrupoOpcion children linked by OneToMany; CascadeOperation.All lets
 * SQLiteNetExtensions read, insert and delete them with the group.
 */
using System.Collections.Generic;
using Rendara.XamarinSqliteBase.Model;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace RegistroSesion.Models
{
    public class Grupo : BaseItemQuatera
    {
        public string Nombre { get; set; }
        public int IdSuscripcion { get; set; }
        public bool Obligatorio { get; set; }
        public bool ControlTotal { get; set; }
        /// <summary>
        /// Nullable flags keep null apart from false.
        /// </summary>
        public bool? GrupoAdministrador { get; set; }
        public bool? ImpedirExportarInformes { get; set; }
        public bool? ImpedirImprimirInformes { get; set; }

        [OneToMany(CascadeOperations = SQLiteNetExtensions.Attributes.CascadeOperation.All)]
        public List<GrupoOpcion> GrupoOpciones { get; set; }

    }
}
