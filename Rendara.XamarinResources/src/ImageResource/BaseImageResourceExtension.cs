using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.XamarinResources.ImageResource
{
    /// <summary>
    /// Extensión XAML que da la imagen incrustada cuyo nombre de recurso es el File de Source, leída
    /// del ensamblado de GetAssembly() (por defecto el de la aplicación).
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class BaseImageResourceExtension : IMarkupExtension
    {
        public FileImageSource Source { get; set; }

        public virtual Assembly GetAssembly()
        {
            return GetApplicationAssembly();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetImage(Source, GetAssembly());
        }

        /// <summary>
        /// La imagen incrustada en el ensamblado de la aplicación.
        /// </summary>
        public static ImageSource GetImage(FileImageSource source)
        {
            return GetImage(source, GetApplicationAssembly());
        }

        static ImageSource GetImage(FileImageSource source, Assembly assembly)
        {
            if (source == null || string.IsNullOrEmpty(source.File))
                return null;

            return ImageSource.FromResource(source.File, assembly);
        }

        static Assembly GetApplicationAssembly()
        {
            return Application.Current?.GetType().GetTypeInfo().Assembly;
        }
    }
}
