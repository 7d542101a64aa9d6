/*
 * Android entry activity: it initializes Xamarin.Forms, registers the SQLite client and
 * notification service with DependencyService before App loads so shared code can resolve them,
 * then starts AndroidNotificationService.
 */
using Android.App;
using Android.Content;
using Android.OS;
using RegistroSesion.Droid.Services;
using Xamarin.Forms;

namespace RegistroSesion.Droid
{
    [Activity(Label = "RegistroSesion")]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            DependencyService.Register<SQLiteClient>();
            DependencyService.Register<NotificationService>();
            LoadApplication(new App());
            StartService(new Intent(this, typeof(AndroidNotificationService)));
        }
    }
}
