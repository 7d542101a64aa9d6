// Stand-in for Mono.Android's Android.Content (not served here): the app's context, intents and
// resources. Starting an activity or a service creates it and runs its lifecycle, as Android does.
using System;
using System.Linq;
using System.Reflection;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.App;

        public Java.Lang.Object GetSystemService(string name) => name == NotificationService ? Android.App.Application.Notificaciones : null;

        public void StartActivity(Type type) => Android.App.Application.Iniciar(this, type);

        public void StartService(Intent service) => Android.App.Application.Iniciar(service);
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type)
        {
            Componente = type;
        }

        /// <summary>Clase de la actividad o servicio que el intent inicia.</summary>
        public Type Componente { get; }
    }
}

namespace Android.Content.Res
{
    public sealed class Resources : Java.Lang.Object
    {
        /// <summary>Recursos de la aplicación: los de su clase Resource generada.</summary>
        internal static readonly Resources App = new Resources();

        public string GetResourceName(int resid)
        {
            // The app assembly names its Resource class, as on Android (ResourceDesignerAttribute).
            var diseno = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => new { a, atr = a.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>() })
                .FirstOrDefault(x => x.atr != null && x.atr.IsApplication);
            var tipo = diseno?.a.GetType(diseno.atr.FullName);
            foreach (var clase in tipo?.GetNestedTypes() ?? new Type[0])
                foreach (var campo in clase.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (campo.IsLiteral && Equals(campo.GetRawConstantValue(), resid))
                        return $"{tipo.Namespace}:{clase.Name.ToLowerInvariant()}/{campo.Name}";
            throw new NotFoundException($"Resource ID #0x{resid:x}");
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
