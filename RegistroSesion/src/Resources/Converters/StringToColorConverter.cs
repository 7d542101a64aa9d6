/*
 * Binding converter that picks a colour resource from a value's text: null, empty or "-" gives
 * NaranjaFuerte, and any other text gives Gris.
 */
using System;
using System.Globalization;
using Rendara.UtilsBase;
using Rendara.XamarinViewModelsBase;
using Xamarin.Forms;

namespace RegistroSesion.Resources.Converters
{
    public class StringToColorConverter : IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string incidencia = value != null ? value.ToString() : null;

            // Resolved from Locator on every call; the looked-up resource is cast straight to
            // Color.
            var service = Locator.Instance.Resolve<IUtilsService>();
            if (string.IsNullOrEmpty(incidencia) || incidencia == "-")
            {
                return (Color)service.GetResourceValue("NaranjaFuerte");
            }
            else return (Color)service.GetResourceValue("Gris");

        }

        /// <summary>
        /// Reverse conversion returns null for any input.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
