/*
 * Join row linking a user session to a session incident. Each setter stores the id and raises a
 * change notice.
 */
using Rendara.XamarinSqliteBase.Model;
using SQLiteNetExtensions.Attributes;
using System;


namespace RegistroSesion.Models
{
    public class UsuariosSesionesIncidencia : BaseItemQuatera
    {
        private Int32 _idUsusarioSesion;

        private Int32 _idIncidenciaSesion;

        /// <summary>
        /// This is the key that the parent session's cascading UsuarioSesionIncidencias list
        /// matches on. The backing field's spelling does not affect the mapping.
        /// </summary>
        [ForeignKey(typeof(UsuariosSesiones))]
        public Int32 IdUsuarioSesion
        {
            set
            {
                _idUsusarioSesion = value;

                OnPropertyChanged(nameof(IdUsuarioSesion));
            }
            get
            {
                return _idUsusarioSesion;
            }
        }

        /// <summary>
        /// Foreign key to IncidenciasSesiones. No navigation property is declared, so the incident
        /// is not loaded with this row.
        /// </summary>
        [ForeignKey(typeof(IncidenciasSesiones))]
        public Int32 IdIncidenciaSesion
        {
            set
            {
                _idIncidenciaSesion = value;

                OnPropertyChanged(nameof(IdIncidenciaSesion));
            }
            get
            {
                return _idIncidenciaSesion;
            }
        }

    }
}
