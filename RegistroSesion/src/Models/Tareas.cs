/*
 * Task record stored through the SQLite base item. It holds several dates, an optional term, ids
 * for person, state, type and procedure, and notes. Every setter stores the value and then raises
 * a change notice under the property's name, so bound views refresh.
 */
using System;
using Rendara.XamarinSqliteBase.Model;

namespace RegistroSesion.Models
{
    public class Tareas : SqliteBaseItem
    {
        private string _descripcion;
        public string Descripcion
        {
            get => _descripcion;
            set
            {
                _descripcion = value;
                // Notices use string literals here, so renaming a property without changing its
                // string silently stops the notice reaching bindings.
                OnPropertyChanged("Descripcion");
            }
        }

        private DateTime _fechaCreacion;
        public DateTime FechaCreacion
        {
            get => _fechaCreacion;
            set
            {
                _fechaCreacion = value;
                OnPropertyChanged("FechaCreacion");
            }
        }

        private DateTime _fechaInicio;
        /// <summary>
        /// Bindings and queries must use FechaIncio exactly as spelled; the notice repeats that
        /// same name.
        /// </summary>
        public DateTime FechaIncio
        {
            get => _fechaInicio;
            set
            {
                _fechaInicio = value;
                OnPropertyChanged("FechaIncio");
            }
        }

        /// <summary>
        /// Nullable, so a task can have no close date at all.
        /// </summary>
        private DateTime? _fechaCierre;
        public DateTime? FechaCierre
        {
            get => _fechaCierre;
            set
            {
                _fechaCierre = value;
                OnPropertyChanged("FechaCierre");
            }
        }

        /// <summary>
        /// Nullable, so "no term" (null) stays distinct from a term of zero.
        /// </summary>
        private int? _plazo;
        public int? Plazo
        {
            get => _plazo;
            set
            {
                _plazo = value;
                OnPropertyChanged("Plazo");
            }
        }

        private int _idPersona;
        public int IdPersona
        {
            get => _idPersona;
            set
            {
                _idPersona = value;
                OnPropertyChanged("IdPersona");
            }
        }

        private int _idEstadoTarea;
        public int IdEstadoTarea
        {
            get => _idEstadoTarea;
            set
            {
                _idEstadoTarea = value;
                OnPropertyChanged("IdEstadoTarea");
            }
        }

        private int _idTipoTarea;
        public int IdTipoTarea
        {
            get => _idTipoTarea;
            set
            {
                _idTipoTarea = value;
                OnPropertyChanged("IdTipoTarea");
            }
        }

        /// <summary>
        /// The backing field is spelled differently, but only the property name is notified and
        /// mapped to a column.
        /// </summary>
        private int _idTipoProdedimiento;
        public int IdTipoProcedimiento
        {
            get => _idTipoProdedimiento;
            set
            {
                _idTipoProdedimiento = value;
                OnPropertyChanged("IdTipoProcedimiento");
            }
        }

        private string _notas;
        public string Notas
        {
            get => _notas;
            set
            {
                _notas = value;
                OnPropertyChanged("Notas");
            }
        }

        /// <summary>
        /// Optional deadline end date, kept apart from Plazo. Nothing here keeps the two
        /// in step.
        /// </summary>
        private DateTime? _fechaFinPlazo;
        public DateTime? FechaFinPlazo
        {
            get => _fechaFinPlazo;
            set
            {
                _fechaFinPlazo = value;
                OnPropertyChanged("FechaFinPlazo");
            }
        }


    }
}
