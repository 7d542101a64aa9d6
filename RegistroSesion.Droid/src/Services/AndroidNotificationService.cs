/*
 * Runs an Android service that, while started, checks every timer period for an unclosed session
 * and posts a reminder notification. OnStartCommand prepares the channel and notification manager,
 * then schedules one repeating timer. Each tick asks the web service for the last open session and
 * notifies only when one exists. On Android 8 and later the service also promotes itself to
 * foreground. The _timerActivo flag both prevents duplicate timers and lets OnDestroy end the
 * timer.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using AndroidX.Core.App;
using RegistroSesion.Helpers;
using RegistroSesion.Resources;
using RegistroSesion.Services.WebService;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RegistroSesion.Droid.Services
{
    [Service]
    public class AndroidNotificationService : Service
    {
        const string _channelId = "default";
        const string _channelName = "Sesiones Abiertas";
        const string _channelDescription = "Notificaciones de sesiones sin cerrar.";
        public const string TitleKey = "title";
        public const string MessageKey = "message";

        NotificationManager _manager;
        const int _messageId = -1;
        bool _timerActivo;

        public override IBinder OnBind(Intent intent)
        {
            // Returning null means clients cannot bind to this service; it can only be started.
            return null;
        }

        // Notificaciones

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            CreateNotificationChannel();

            // One timer per service, however often it is started: it repeats every 120 minutes
            // until the service is destroyed; the first check runs two hours after start, not
            // immediately.
            if (!_timerActivo)
            {
                _timerActivo = true;
                Device.StartTimer(TimeSpan.FromMinutes(GlobalValues.PERIODO_NOTIFICACIONES), () =>
                {
                    // Returning false stops Device.StartTimer from repeating, so the first tick
                    // after OnDestroy clears the flag ends the timer.
                    if (!_timerActivo)
                        return false;
                    // The request runs off the timer callback and is not awaited, so a slow server
                    // never delays the next tick.
                    Task.Run(async () => await ReminderNotificationAsync());
                    return true;
                });
            }

            // NotSticky: if the system kills the process, the service is not recreated until
            // something starts it again.
            return StartCommandResult.NotSticky;
        }

        async Task ReminderNotificationAsync()
        {
            try
            {
                var data = await new WebServiceComun().GetUltimaSesionAbierta();

                // With no open session the server answers an empty one (Id 0), so no reminder is shown.
                if (data != null && data.Id != 0)
                {
                    RunNotifications(AppResourceManager.GetResource("RecordatorioSesion"), AppResourceManager.GetResource("ExisteSesionIniciada"));
                }
            }
            catch (Exception ex)
            {
                // Network or parsing failures are only logged; the timer keeps running and retries
                // on the next tick.
                Log.Error(nameof(OnStartCommand), ex.StackTrace);
            }
        }

        void RunNotifications(string title, string message)
        {
            var notification = new NotificationCompat.Builder(this, _channelId)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.iconNotification))
                .SetSmallIcon(Resource.Drawable.iconNotification)
                .SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate))
                .Build();

            // This uses the same id as the foreground notification, so a reminder replaces it and
            // later reminders overwrite earlier ones instead of stacking.
            _manager.Notify(_messageId, notification);
        }

        //Servicio basico de notificaciones

        public int InicializateNotification()
        {
            var notification = new NotificationCompat.Builder(this, _channelId)
                .SetDefaults((int)NotificationDefaults.Vibrate)
                .Build();

            StartForeground(_messageId, notification);

            return _messageId;
        }

        void CreateNotificationChannel()
        {
            // _manager is assigned only here, and RunNotifications and OnDestroy use it, so
            // OnStartCommand must run before either.
            _manager = (NotificationManager)GetSystemService(NotificationService);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var name = new Java.Lang.String(_channelName);

                var channel = new NotificationChannel(_channelId, name, NotificationImportance.Default)
                {
                    Description = _channelDescription
                };

                _manager.CreateNotificationChannel(channel);

                // Foreground promotion happens only on API 26 and later; on older versions the
                // service runs as an ordinary background service.
                InicializateNotification();
            }
        }

        public override void OnDestroy()
        {
            _timerActivo = false;
            StopSelf();
            StopForeground(true);
            // CancelAll removes every notification this app has posted, not only the reminder.
            _manager.CancelAll();
            base.OnDestroy();
        }
    }
}
