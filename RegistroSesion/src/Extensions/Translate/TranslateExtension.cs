/*
 * Ties the base translate markup extension to this app. Strings come from the AppResource resource
 * set in this assembly, in the culture that the multilingual plugin reports as current.
 */
using System.Globalization;
using System.Reflection;
using Rendara.XamarinResources.Translate;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RegistroSesion.Extensions.Translate
{
    [ContentProperty("Text")]
    public class TranslateExtension : BaseTranslateExtension, IMarkupExtension
    {
        public override string GetResourceId()
        {
            return "RegistroSesion.Resources.AppResource";
        }

        public override CultureInfo GetCultureInfo()
        {
            // The plugin's current culture is read on every call, so a culture change made through
            // the plugin applies to later lookups.
            return CrossMultilingual.Current.CurrentCultureInfo;
        }

        public override Assembly GetAssembly()
        {
            return typeof(TranslateExtension).GetTypeInfo().Assembly;
        }
    }
}
