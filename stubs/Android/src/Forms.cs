// Stand-in for Xamarin.Forms' Android head (Xamarin.Forms.Platform.Android, Android only): Forms.Init
// and the activity that loads and starts the Forms application. Forms itself runs on the device's
// host (stubs/Device/Forms), which the device sets up before it launches the app.
using Android.Content;
using Android.OS;
using System;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before LoadApplication");
            Application.Current = application;
            application.SendStart();
        }
    }
}
