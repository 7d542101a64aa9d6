/*
 * Carries Suscripcion, Usuario, Password and EsAdministrador on EntidadDominioBaseConId from
 * Rendara.StandardEntities, not on the SQLite item bases that the other models use. Each setter
 * assigns the field and then calls base.OnPropertyChanged with the property name, with no check
 * for an unchanged value.
 */
using Rendara.StandardEntities;

namespace RegistroSesion.Models
{
    public class PermisosUsuarioEntity:EntidadDominioBaseConId
    {
        private string suscripcion;
        public string Suscripcion
        {
            get { return suscripcion; }
            set {
                suscripcion = value;
                base.OnPropertyChanged(nameof(Suscripcion));
            }
        }
        private string usuario;
        public string Usuario
        {
            get { return usuario; }
            set
            {
                usuario= value;
                base.OnPropertyChanged(nameof(Usuario));
            }
        }
        private string password;
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                base.OnPropertyChanged(nameof(Password));
            }
        }
        /// <summary>
        /// EsAdministrador starts as false on a new instance.
        /// </summary>
        private bool esAdministrador;
        public bool EsAdministrador
        {
            get { return esAdministrador; }
            set
            {
                esAdministrador = value;
                base.OnPropertyChanged(nameof(EsAdministrador));
            }
        }
    }
}
