// Stand-in for AndroidX.Core (Xamarin.AndroidX.Core, Android only): NotificationCompat.Builder, which
// fills a notification for a channel.
using Android.App;
using Android.Content;
using Android.Graphics;

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            readonly Notification _notificacion = new Notification();

            public Builder(Context context, string channelId)
            {
                _notificacion.Canal = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                _notificacion.Titulo = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notificacion.Texto = text;
                return this;
            }

            public Builder SetLargeIcon(Bitmap icon)
            {
                _notificacion.IconoGrande = icon;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _notificacion.Icono = icon;
                return this;
            }

            public Builder SetDefaults(int defaults)
            {
                _notificacion.Avisos = (NotificationDefaults)defaults;
                return this;
            }

            /// <summary>
            /// Every call returns this same object, so later setters change notifications already
            /// built; AndroidX builds a new one per call.
            /// </summary>
            public Notification Build() => _notificacion;
        }
    }
}
