using System;
using Xamarin.Forms;

namespace RegistroSesion.Services.Menu
{
    /// <summary>
    /// Entrada del menú lateral: texto, icono y el ViewModel que abre (null para los enlaces).
    /// </summary>
    public class CustomMenuItem
    {
        public string Name { get; set; }
        public Type PageType { get; set; }
        public ImageSource Icon { get; set; }
        public bool BackNavigation { get; set; }
        public bool PushPage { get; set; }

        public CustomMenuItem(string name, Type pageType, ImageSource icon, bool backNavigation, bool pushPage)
        {
            Name = name;
            PageType = pageType;
            Icon = icon;
            BackNavigation = backNavigation;
            PushPage = pushPage;
        }
    }
}
