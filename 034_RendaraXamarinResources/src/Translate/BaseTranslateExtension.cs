using System;
using System.Collections.Generic;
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
    public class BaseTranslateExtension : IMarkupExtension
    {
        static readonly Dictionary<string, ResourceManager> _resourceManagers = new Dictionary<string, ResourceManager>();

        public string Text { get; set; }

        public virtual string GetResourceId()
        {
            return null;
        }

        public virtual CultureInfo GetCultureInfo()
        {
            return CultureInfo.CurrentUICulture;
        }

        public virtual Assembly GetAssembly()
        {
            return GetType().GetTypeInfo().Assembly;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            return GetResourceManager().GetString(Text, GetCultureInfo()) ?? Text;
        }

        ResourceManager GetResourceManager()
        {
            Assembly assembly = GetAssembly();
            string key = GetResourceId() + "," + assembly.FullName;

            lock (_resourceManagers)
            {
                if (!_resourceManagers.TryGetValue(key, out ResourceManager manager))
                {
                    manager = new ResourceManager(GetResourceId(), assembly);
                    _resourceManagers[key] = manager;
                }

                return manager;
            }
        }
    }
}
