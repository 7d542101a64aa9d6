/*
 * A bindable person record built on SqliteBaseItem rather than BaseItemQuatera. Every setter
 * stores the value and raises change notification with the property name.
 */
using Rendara.XamarinSqliteBase.Model;

namespace RegistroSesion.Models
{
    public class Personas:SqliteBaseItem
    {
        private int _numero;
        public int Numero
        {
            get { return _numero; }
            set { _numero = value; OnPropertyChanged(nameof(Numero)); }
        }
        private string _nombre;
        public string Nombre
        {
            get { return _nombre; }
            set { _nombre = value; OnPropertyChanged(nameof(Nombre)); }
        }
        /// <summary>
        /// No format is checked on Idioma or Nif; any string, null included, is accepted.
        /// </summary>
        private string _idioma;
        public string Idioma
        {
            get { return _idioma; }
            set { _idioma = value; OnPropertyChanged(nameof(Idioma)); }
        }
        /// <summary>
        /// IdUsuario is a string, while Numero is an int that reads 0 until set.
        /// </summary>
        private string _idUsuario;
        public string IdUsuario
        {
            get { return _idUsuario; }
            set { _idUsuario = value; OnPropertyChanged(nameof(IdUsuario)); }
        }
        private string _nif;
        public string Nif
        {
            get { return _nif; }
            set { _nif = value; OnPropertyChanged(nameof(Nif)); }
        }

        /// <summary>
        /// Nullable, so null means no value was assigned and stays distinct from 0.
        /// </summary>
        private int? _origenSesionUsuario;
        public int? OrigenSesionUsuario
        {
            get { return _origenSesionUsuario; }
            set { _origenSesionUsuario = value; OnPropertyChanged(nameof(OrigenSesionUsuario)); }
        }
    }
}
