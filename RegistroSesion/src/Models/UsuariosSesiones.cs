/*
 * Session record for one user: who, when, from where, with which app and version, plus its task
 * and incident links. Each setter stores the value and then raises a change notice. The two child
 * lists are one-to-many with every cascade operation. The SQLite extensions' recursive reads,
 * inserts and deletes therefore carry the linked rows along, matched through each child's
 * IdUsuarioSesion foreign key.
 */
using Rendara.XamarinSqliteBase.Model;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace RegistroSesion.Models
{
    public class UsuariosSesiones : BaseItemQuatera
    {
        private Int32 _idSuscripcion;

        private Int32 _idPersona;

        private DateTime _inicio;

        private DateTime? _fin;

        private String _direccionIpConexion;

        private String _aplicacion;

        private Decimal? _latitud;

        private Decimal? _longitud;

        private String _observaciones;

        private String _guidUsuarioSesion;

        private List<UsuariosSesionesTarea> _usuarioSesionesTarea;

        private List<UsuariosSesionesIncidencia> _usuarioSesionIncidencias;

        private string _version;

        public Int32 IdSuscripcion
        {
            set
            {
                _idSuscripcion = value;

                OnPropertyChanged(nameof(IdSuscripcion));
            }
            get
            {
                return _idSuscripcion;
            }
        }


        /// <summary>
        /// Declared as a foreign key to Personas for the SQLite extensions. No Personas navigation
        /// property exists here, so the person itself is never loaded with the session.
        /// </summary>
        [ForeignKey(typeof(Personas))]
        public Int32 IdPersona
        {
            set
            {
                _idPersona = value;

                OnPropertyChanged(nameof(IdPersona));
            }
            get
            {
                return _idPersona;
            }
        }

        public DateTime Inicio
        {
            set
            {
                _inicio = value;

                OnPropertyChanged(nameof(Inicio));
            }
            get
            {
                return _inicio;
            }
        }

        /// <summary>
        /// Nullable, so a session without an end keeps null here.
        /// </summary>
        public DateTime? Fin
        {
            set
            {
                _fin = value;

                OnPropertyChanged(nameof(Fin));
            }
            get
            {
                return _fin;
            }
        }

        public String DireccionIpConexion
        {
            set
            {
                _direccionIpConexion = value;

                OnPropertyChanged(nameof(DireccionIpConexion));
            }
            get
            {
                return _direccionIpConexion;
            }
        }

        public String Aplicacion
        {
            set
            {
                _aplicacion = value;

                OnPropertyChanged(nameof(Aplicacion));
            }
            get
            {
                return _aplicacion;
            }
        }

        /// <summary>
        /// Latitude and longitude are both nullable, so a session can be stored without a position.
        /// </summary>
        public Decimal? Latitud
        {
            set
            {
                _latitud = value;

                OnPropertyChanged(nameof(Latitud));
            }
            get
            {
                return _latitud;
            }
        }

        public Decimal? Longitud
        {
            set
            {
                _longitud = value;

                OnPropertyChanged(nameof(Longitud));
            }
            get
            {
                return _longitud;
            }
        }

        public String Observaciones
        {
            set
            {
                _observaciones = value;

                // Uses a literal instead of nameof like the neighbouring setters, so a rename must
                // update this string by hand.
                OnPropertyChanged("Observaciones");
            }
            get
            {
                return _observaciones;
            }
        }

        public String GuidUsuarioSesion
        {
            set
            {
                _guidUsuarioSesion = value;

                OnPropertyChanged(nameof(GuidUsuarioSesion));
            }
            get
            {
                return _guidUsuarioSesion;
            }
        }

        /// <summary>
        /// Filled only by the extensions' recursive methods such as GetWithChildren; a plain query
        /// leaves it null. Cascade All also means recursive deletes remove the linked task rows.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<UsuariosSesionesTarea> UsuarioSesionesTarea
        {
            get => _usuarioSesionesTarea;
            set
            {
                _usuarioSesionesTarea = value;

                OnPropertyChanged(nameof(UsuarioSesionesTarea));
            }
        }

        /// <summary>
        /// Same rules as the task list: cascaded on recursive read, insert and delete, keyed by
        /// IdUsuarioSesion.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<UsuariosSesionesIncidencia> UsuarioSesionIncidencias
        {
            get => _usuarioSesionIncidencias;
            set
            {
                _usuarioSesionIncidencias = value;

                OnPropertyChanged(nameof(UsuarioSesionIncidencias));
            }
        }

        public string Version
        {
            get => _version;
            set
            {
                _version = value;

                OnPropertyChanged("Version");
            }
        }

        /// <summary>
        /// The row id is the edit value. The display value is the start time formatted in the
        /// current culture.
        /// </summary>
        public override int EditValue => Id;

        public override string DisplayValue => Inicio.ToString();
    }
}
