using Xamarin.Forms;

namespace RegistroSesion.Controls
{
    /// <summary>
    /// Barra de búsqueda de las listas; el renderer de cada plataforma le quita el botón de
    /// cancelar, aquí es la SearchBar de Forms.
    /// </summary>
    public class NotCancelSearchBar : SearchBar
    {
    }
}
