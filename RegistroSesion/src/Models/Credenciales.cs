/*
 * Holds Suscripcion, Usuario, Password, Token, two flags, two device numbers and IdEntorno as a
 * bindable model built on BaseItemQuatera. Every setter stores the value and then calls the
 * inherited OnPropertyChanged with the property's name. There is no equality check, so assigning
 * the current value again still raises a notification.
 */
using Rendara.XamarinSqliteBase.Model;
using SQLite;

namespace RegistroSesion.Models
{
    public class Credenciales: BaseItemQuatera
    {
        private string _suscripcion;
        public string Suscripcion
        {
            get { return _suscripcion; }
            set { _suscripcion = value; OnPropertyChanged(nameof(Suscripcion)); }
        }
        private string _usuario;
        public string Usuario
        {
            get { return _usuario; }
            set { _usuario = value; OnPropertyChanged(nameof(Usuario)); }
        }
        private string _password;
        public string Password
        {
            get { return _password; }
            set { _password = value; OnPropertyChanged(nameof(Password)); }
        }
        private string _token;
        public string Token
        {
            get { return _token; }
            set { _token = value; OnPropertyChanged(nameof(Token)); }
        }
        /// <summary>
        /// Both bool flags start as false on a new instance.
        /// </summary>
        private bool _esAdministrador;
        public bool EsAdministrador
        {
            get { return _esAdministrador; }
            set { _esAdministrador = value; OnPropertyChanged(nameof(EsAdministrador)); }
        }
        private bool _recordarPassword;
        public bool RecordarPassword
        {

            get { return _recordarPassword; }
            set { _recordarPassword = value; OnPropertyChanged(nameof(RecordarPassword)); }
        }
        /// <summary>
        /// Nullable, so a new instance holds null here, which stays distinct from a stored 0.
        /// </summary>
        private int? _numeroDispositivoLocal;
        public int? NumeroDispositivoLocal
        {
            get { return _numeroDispositivoLocal; }
            set { _numeroDispositivoLocal = value; OnPropertyChanged(nameof(NumeroDispositivoLocal)); }
        }
        private int? _numeroDispositivoFrontal;
        public int? NumeroDispositivoFrontal
        {
            get { return _numeroDispositivoFrontal; }
            set { _numeroDispositivoFrontal = value; OnPropertyChanged(nameof(NumeroDispositivoFrontal)); }
        }
        /// <summary>
        /// Not nullable, so a new instance reports 0 until a value is assigned.
        /// </summary>
        private int _idEntorno;
        public int IdEntorno
        {
            get { return _idEntorno; }
            set { _idEntorno = value; OnPropertyChanged(nameof(IdEntorno)); }
        }
    }
}
