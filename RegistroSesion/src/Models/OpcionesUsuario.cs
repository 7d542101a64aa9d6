/*
 * Bindable model with a single LoginAutomatico flag, false on a new instance and notifying on
 * every assignment.
 */
using Rendara.XamarinSqliteBase.Model;
using SQLite;

namespace RegistroSesion.Models
{
    public class OpcionesUsuario:BaseItemQuatera
    {
        private bool _loginAutomatico;
        public bool LoginAutomatico
        {
            get { return _loginAutomatico; }
            set { _loginAutomatico = value; OnPropertyChanged(nameof(LoginAutomatico)); }
        }

    }
}
