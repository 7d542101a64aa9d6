using Rendara.StandardEntitiesBase;
using Rendara.XamarinSqliteBase.Model;
using SQLiteNetExtensions.Attributes;

namespace Rendara.XamarinPermissionServiceBase
{
    /// <summary>
    /// One permission row for one named object within a group. A group can hold many of these.
    /// </summary>
    public class GrupoOpcion : BaseItemQuatera, IGrupoOpcion
    {

        /// <summary>
        /// Must equal the Id of the owning Grupo. The cascade read finds this row only through this
        /// column.
        /// </summary>
        private int _idGrupo;
        /// <summary>
        /// El Id del grupo
        /// </summary>
        [ForeignKey(typeof(Grupo))]
        public int IdGrupo
        {
            get
            {
                return _idGrupo;
            }

            set
            {
                _idGrupo = value;
                OnPropertyChanged("IdGrupo");
            }
        }

        /// <summary>
        /// Match key for permission checks. It must equal the string callers pass as nombreObjeto,
        /// such as a NombreDialogoPermiso value. A different spelling or case is a different
        /// object.
        /// </summary>
        private string _nombreObjeto;
        /// <summary>
        /// El nombre del objeto en la aplicación
        /// **Formularios WinForms
        /// **Los menús
        /// **TablasDatos, son las mismas que las del servidor contable y producción
        /// **En casos no previstos, hay que hardcodear los objetos
        /// </summary>
        public string NombreObjeto
        {
            get
            {
                return _nombreObjeto;
            }

            set
            {
                _nombreObjeto = value;
                OnPropertyChanged("NombreObjeto");
            }
        }

        /// <summary>
        /// The values are not defined in these files. Keep them consistent with whatever stored
        /// data writes them.
        /// </summary>
        private short _nivelAcceso;
        /// <summary>
        /// Nivel de acceso del objeto, usado como un enum
        /// </summary>
        public short NivelAcceso
        {
            get
            {
                return _nivelAcceso;
            }

            set
            {
                _nivelAcceso = value;
                OnPropertyChanged("NivelAcceso");
            }
        }

        private bool _permitir;
        /// <summary>
        /// Si Puede acceder al objeto
        /// </summary>
        public bool Permitir
        {
            get
            {
                return _permitir;
            }

            set
            {
                _permitir = value;
                OnPropertyChanged("Permitir");
            }
        }

        private bool _insertar;
        /// <summary>
        /// Si puede insertar en el objeto
        /// </summary>
        public bool Insertar
        {
            get
            {
                return _insertar;
            }

            set
            {
                _insertar = value;
                OnPropertyChanged("Insertar");
            }
        }

        private bool _actualizar;
        /// <summary>
        /// si puede actualizar en el objeto
        /// </summary>
        public bool Actualizar
        {
            get
            {
                return _actualizar;
            }

            set
            {
                _actualizar = value;
                OnPropertyChanged("Actualizar");
            }
        }

        private bool _eliminar;
        /// <summary>
        /// Si puede eliminar en el objeto
        /// </summary>
        public bool Eliminar
        {
            get
            {
                return _eliminar;
            }

            set
            {
                _eliminar = value;
                OnPropertyChanged("Eliminar");
            }
        }

        /// <summary>
        /// Besides 0 and 1, null can be stored, and readers must handle it.
        /// </summary>
        private short? _visibilidad;
        /// <summary>
        /// La visibilidad del objeto
        /// 0- oculto
        /// 1- visible
        /// </summary>
        public short? Visibilidad
        {
            get
            {
                return _visibilidad;
            }

            set
            {
                _visibilidad = value;
                OnPropertyChanged("Visibilidad");
            }
        }

        /// <summary>
        /// Exportar and Imprimir are nullable, unlike Permitir, Insertar, Actualizar and Eliminar.
        /// Checks must decide how to treat null.
        /// </summary>
        private bool? _exportar;
        /// <summary>
        /// si puede exportar desde el objeto
        /// </summary>
        public bool? Exportar
        {
            get
            {
                return _exportar;
            }

            set
            {
                _exportar = value;
                OnPropertyChanged("Exportar");
            }
        }

        private bool? _imprimir;
        /// <summary>
        /// Si puede imprimir desde el objeto
        /// </summary>
        public bool? Imprimir
        {
            get
            {
                return _imprimir;
            }

            set
            {
                _imprimir = value;
                OnPropertyChanged("Imprimir");
            }
        }

    }
}
