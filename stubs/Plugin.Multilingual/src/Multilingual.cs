// Stand-in for Plugin.Multilingual (not served here): CrossMultilingual.Current answers the
// culture the app's texts are shown in, the current UI culture of this process.
using System;
using System.Globalization;

namespace Plugin.Multilingual
{
    public static class CrossMultilingual
    {
        static readonly Lazy<IMultilingual> _implementation = new Lazy<IMultilingual>(() => new MultilingualImplementation());

        public static IMultilingual Current => _implementation.Value;
    }

    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; }
    }

    public class MultilingualImplementation : IMultilingual
    {
        public CultureInfo CurrentCultureInfo => CultureInfo.CurrentUICulture;
    }
}
