/*
 * Launcher activity that shows the splash theme and immediately opens MainActivity. NoHistory
 * keeps it off the back stack.
 */
using Android.App;

namespace RegistroSesion.Droid
{
    [Activity(Theme = "@style/splashscreen", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Android.App.Activity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(typeof(MainActivity));
        }
    }
}
