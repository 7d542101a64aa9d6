using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.XamarinResources.Translate
{
    /// <summary>
    /// Extensión XAML que da el texto traducido de la clave Text: lo lee del recurso GetResourceId()
    /// del ensamblado GetAssembly() en la cultura GetCultureInfo(). Si la clave no está, da la clave.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public abstract class BaseTranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public abstract string GetResourceId();

        public abstract CultureInfo GetCultureInfo();

        public abstract Assembly GetAssembly();

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            return new ResourceManager(GetResourceId(), GetAssembly()).GetString(Text, GetCultureInfo()) ?? Text;
        }
    }
}
