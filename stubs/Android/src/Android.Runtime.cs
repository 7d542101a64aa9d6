// Stand-in for Mono.Android's Android.Runtime, Android.OS, Android.Util and Android.Graphics (not
// served here): what the app head's generated Resource class, the splash and the notification
// service use.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        // On Android this copies the app's ids into the Resource classes of the libraries it uses;
        // no library here ships resources, so every id already holds its value.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            // The device runs Android 13 (the API level Xamarin.Forms 5's Android head targets).
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Error(string tag, string msg)
        {
            string linea = $"E/{tag}: {msg}";
            Console.Error.WriteLine(linea);
            return linea.Length;
        }
    }
}

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(string recurso)
        {
            Recurso = recurso;
        }

        /// <summary>Recurso del que se leyó (paquete:tipo/nombre).</summary>
        public string Recurso { get; }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap(res.GetResourceName(id));
    }
}
