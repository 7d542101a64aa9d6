using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Rendara.XamarinNavigationService
{
    /// <summary>
    /// Valores de la navegación que la aplicación fija antes de navegar.
    /// </summary>
    public class ConfigValues
    {
        #region Public Fields

        /// <summary>
        /// Colores de la barra de navegación de las páginas.
        /// </summary>
        public static Color NavigationViewBarBackgroundColor = Color.Default;
        public static Color NavigationViewBarTextColor = Color.Default;

        /// <summary>
        /// ViewModel de la primera página (NavigateToStart).
        /// </summary>
        public static Type StartPageViewModelType;

        /// <summary>
        /// Views que se muestran solas, fuera del MasterDetail (por ejemplo el login).
        /// </summary>
        public static List<Type> SimplePageViewTypes = new List<Type>();

        #endregion Public Fields
    }
}
