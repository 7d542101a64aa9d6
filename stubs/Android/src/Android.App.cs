// Stand-in for Mono.Android's Android.App (not served here): activities and services with the
// lifecycle Android gives them (created by the system, OnCreate / OnStartCommand called, NoHistory
// activities closed once they start another) and the notification manager, whose notifications
// the device shows.
using Android.Content;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    /// <summary>
    /// El proceso de la aplicación: su contexto, la pila de actividades, los servicios en marcha y
    /// el gestor de notificaciones.
    /// </summary>
    public class Application : Context
    {
        public static Context Context { get; } = new Application();

        internal static readonly NotificationManager Notificaciones = new NotificationManager();

        static readonly Dictionary<Type, Service> _servicios = new Dictionary<Type, Service>();
        static int _inicios;

        /// <summary>Actividades abiertas; la última es la que se ve.</summary>
        public static List<Activity> Actividades { get; } = new List<Activity>();

        internal static void Iniciar(Context origen, Type tipo)
        {
            var actividad = (Activity)Activator.CreateInstance(tipo);
            // Una actividad NoHistory se cierra en cuanto se sale de ella.
            if (origen is Activity anterior && anterior.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                Actividades.Remove(anterior);
            Actividades.Add(actividad);
            actividad.Crear();
        }

        internal static void Iniciar(Intent intent)
        {
            // Android mantiene una sola instancia de cada servicio y le entrega cada inicio.
            if (!_servicios.TryGetValue(intent.Componente, out Service servicio))
                _servicios[intent.Componente] = servicio = (Service)Activator.CreateInstance(intent.Componente);
            servicio.OnStartCommand(intent, 0, ++_inicios);
        }

        internal static void Detener(Service servicio)
        {
            if (_servicios.Remove(servicio.GetType()))
                servicio.OnDestroy();
        }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void Crear() => OnCreate(null);
    }

    public enum StartCommandResult
    {
        Sticky = 1,
        NotSticky = 2,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    public abstract class Service : Context
    {
        int? _idPrimerPlano;

        public abstract IBinder OnBind(Intent intent);

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public virtual void OnDestroy()
        {
        }

        public void StopSelf() => Application.Detener(this);

        public void StartForeground(int id, Notification notification)
        {
            _idPrimerPlano = id;
            Application.Notificaciones.Notify(id, notification);
        }

        public void StopForeground(bool removeNotification)
        {
            if (removeNotification && _idPrimerPlano.HasValue)
                Application.Notificaciones.Cancel(_idPrimerPlano.Value);
            _idPrimerPlano = null;
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2,
    }

    public enum NotificationImportance
    {
        Default = 3,
    }

    public sealed class Notification : Java.Lang.Object
    {
        public string Canal { get; internal set; }
        public string Titulo { get; internal set; }
        public string Texto { get; internal set; }
        public Android.Graphics.Bitmap IconoGrande { get; internal set; }
        public int Icono { get; internal set; }
        public NotificationDefaults Avisos { get; internal set; }
    }

    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance)
        {
            Id = id;
            Name = name.ToString();
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public sealed class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> _canales = new Dictionary<string, NotificationChannel>();
        readonly Dictionary<int, Notification> _activas = new Dictionary<int, Notification>();

        /// <summary>Cada notificación publicada; la barra de estado del dispositivo la muestra.</summary>
        public event Action<int, Notification> Publicada;

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_canales) _canales[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            // Desde Android 8 una notificación de un canal que no existe no se muestra.
            lock (_canales)
            {
                if (!_canales.ContainsKey(notification.Canal ?? ""))
                {
                    Android.Util.Log.Error("NotificationService", $"No Channel found for notification {id}");
                    return;
                }
                _activas[id] = notification;
            }
            Publicada?.Invoke(id, notification);
        }

        internal void Cancel(int id)
        {
            lock (_canales) _activas.Remove(id);
        }

        public void CancelAll()
        {
            lock (_canales) _activas.Clear();
        }
    }
}
