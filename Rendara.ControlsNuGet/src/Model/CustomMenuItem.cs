using System;
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Model
{
    /// <summary>
    /// Entrada de un menú: texto, ViewModel al que navega (null si no navega) e icono.
    /// </summary>
    public class CustomMenuItem
    {
        public CustomMenuItem(string name, Type pageType, ImageSource icon, bool isSelected, bool isHeader)
        {
            Name = name;
            PageType = pageType;
            Icon = icon;
        }

        public string Name { get; set; }

        public Type PageType { get; set; }

        public ImageSource Icon { get; set; }

        public CustomMenuItem Clone()
        {
            return (CustomMenuItem)MemberwiseClone();
        }
    }
}
