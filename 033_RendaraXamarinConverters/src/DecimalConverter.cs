using System;
using System.Globalization;
using Xamarin.Forms;

namespace Rendara.XamarinConverters
{
    /// <summary>
    /// Un decimal como texto en la cultura de la vista, y el texto escrito de vuelta a decimal (0 si
    /// no es un número).
    /// </summary>
    public class DecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is decimal numero ? numero.ToString(culture) : value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return decimal.TryParse(value as string, NumberStyles.Number, culture, out decimal numero) ? numero : 0m;
        }
    }
}
