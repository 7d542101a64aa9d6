/*
 * Join row linking a user session to a task. It also carries an image path, and the task itself is
 * loaded on recursive reads.
 */
using Rendara.XamarinSqliteBase.Model;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;


namespace RegistroSesion.Models
{
    public class UsuariosSesionesTarea : BaseItemQuatera
    {
        private Int32 _idUsuarioSesion;

        private Int32 _idTarea;

        private String _rutaImagen;

        private Tareas _tarea;

        [ForeignKey(typeof(UsuariosSesiones))]
        public Int32 IdUsuarioSesion
        {
            set
            {
                _idUsuarioSesion = value;

                OnPropertyChanged(nameof(IdUsuarioSesion));
            }
            get
            {
                return _idUsuarioSesion;
            }
        }

        [ForeignKey(typeof(Tareas))]
        public Int32 IdTarea
        {
            // Unlike the other setters, this one raises no change notice, so bindings to IdTarea
            // do not refresh when it changes.
            set
            {
                _idTarea = value;
            }
            get
            {
                return _idTarea;
            }
        }

        public String RutaImagen
        {
            set
            {
                _rutaImagen = value;

                OnPropertyChanged(nameof(RutaImagen));
            }
            get
            {
                return _rutaImagen;
            }

        }

        /// <summary>
        /// CascadeRead only: the task is read with this row but is never inserted, updated or
        /// deleted through it.
        /// </summary>
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public Tareas Tarea
        {
            get => _tarea;
            set
            {
                _tarea = value;

                OnPropertyChanged(nameof(Tarea));
            }
        }
    }
}
