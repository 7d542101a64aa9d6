using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Rendara.XamarinConverters
{
    /// <summary>
    /// True si la colección tiene algún elemento; false si está vacía o es null.
    /// </summary>
    public class CollectionToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable coleccion && coleccion.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
