using System;
using System.Globalization;
using Xamarin.Forms;

namespace Rendara.XamarinConverters
{
    /// <summary>
    /// True si la colección está vacía o es null; false si tiene algún elemento.
    /// </summary>
    public class InverseCollectionToBoolConverter : IValueConverter
    {
        readonly CollectionToBoolConverter _converter = new CollectionToBoolConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)_converter.Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
