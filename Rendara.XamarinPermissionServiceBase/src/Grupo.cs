/*
 * Holds one user group or role as a persisted entity, with its flags and its list of per-object
 * permission rows. Each setter stores the value in its backing field, then raises
 * OnPropertyChanged, inherited from BaseItemQuatera, so bound views refresh. GrupoOpciones is a
 * SQLiteNetExtensions one-to-many relation joined through GrupoOpcion.IdGrupo. Its cascade flags
 * mean that reading, inserting or deleting a group with children also reads, inserts or deletes
 * its options.
 */
using System.Collections.Generic;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinSqliteBase.Model;
using SQLiteNetExtensions.Attributes;

namespace Rendara.XamarinPermissionServiceBase
{
    public class Grupo : BaseItemQuatera, IGrupo
    {
        private string _nombre;
        /// <summary>
        /// Nombre del Rol o grupo de usuarios como los define el propio Quatera
        /// </summary>
        public string Nombre
        {
            get
            {
                return _nombre;
            }

            set
            {
                _nombre = value;
                // The literal must match the property name exactly, or listeners miss the change;
                // the setter calls it on every set, with no check for an unchanged value.
                OnPropertyChanged("Nombre");
            }
        }

        private bool _obligatorio;
        /// <summary>
        /// El rol se asigna de forma obligatoria
        /// </summary>
        public bool Obligatorio
        {
            get
            {
                return _obligatorio;
            }

            set
            {
                _obligatorio = value;
                OnPropertyChanged("Obligatorio");
            }
        }

        private bool _controlTotal;

        /// <summary>
        /// Cuando el rol tiene acceso total
        /// </summary>
        public bool ControlTotal
        {
            get
            {
                return _controlTotal;
            }

            set
            {
                _controlTotal = value;
                OnPropertyChanged("ControlTotal");
            }
        }

        /// <summary>
        /// Nullable, unlike the flags above, so null stays distinct from false and the stored
        /// column can hold no value.
        /// </summary>
        private bool? _grupoAdministrador;

        /// <summary>
        /// Grupo administrador esta Deprecated
        /// </summary>
        public bool? GrupoAdministrador
        {
            get
            {
                return _grupoAdministrador;
            }

            set
            {
                _grupoAdministrador = value;
                OnPropertyChanged("GrupoAdministrador");
            }
        }
        private bool? _impedirExportarInformes;

        /// <summary>
        /// El grupo no permite exportar informes
        /// </summary>
        public bool? ImpedirExportarInformes
        {
            get
            {
                return _impedirExportarInformes;
            }

            set
            {
                _impedirExportarInformes = value;
                OnPropertyChanged("ImpedirExportarInformes");
            }
        }
        private bool? _impedirImprimirInformes;

        /// <summary>
        /// El grupo no permite imprier informes
        /// </summary>
        public bool? ImpedirImprimirInformes
        {
            get
            {
                return _impedirImprimirInformes;
            }

            set
            {
                _impedirImprimirInformes = value;
                OnPropertyChanged("ImpedirImprimirInformes");
            }
        }

        /// <summary>
        /// Left uninitialised, so it is null until assigned or until the group is read with its
        /// children; check for null before iterating.
        /// </summary>
        private List<GrupoOpcion> _grupoOpciones;
        /// <summary>
        /// Las opciones del grupo
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert | CascadeOperation.CascadeDelete)]
        public List<GrupoOpcion> GrupoOpciones
        {
            get
            {
                return _grupoOpciones;
            }

            set
            {
                // Only replacing the whole list raises a notification; adding or removing items in
                // it does not.
                _grupoOpciones = value;
                OnPropertyChanged("GrupoOpciones");
            }
        }
    }
}
