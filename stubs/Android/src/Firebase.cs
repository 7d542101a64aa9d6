// Stand-in for Xamarin.Firebase.Iid and Xamarin.GooglePlayServices.Tasks (Android only): this app
// instance's Firebase Instance ID and push token, made once and kept in the app's files, as the
// real library keeps them, and the Play services task that hands them over.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        internal Task(System.Threading.Tasks.Task<Java.Lang.Object> tarea)
        {
            Tarea = tarea;
        }

        internal System.Threading.Tasks.Task<Java.Lang.Object> Tarea { get; }
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static async System.Threading.Tasks.Task<TResult> AsAsync<TResult>(this Android.Gms.Tasks.Task task) where TResult : class
            => (TResult)(object)await task.Tarea;
    }
}

namespace Firebase.Iid
{
    public interface IInstanceIdResult
    {
        string Id { get; }
        string Token { get; }
    }

    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public Android.Gms.Tasks.Task GetInstanceId() => new Android.Gms.Tasks.Task(System.Threading.Tasks.Task.Run<Java.Lang.Object>(() => Leer()));

        InstanceIdResult Leer()
        {
            // Se guarda en los ficheros de la app: el mismo id y token en cada arranque.
            string fichero = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "firebase-iid.txt");
            lock (this)
            {
                if (!File.Exists(fichero))
                {
                    string id = Aleatorio(8);
                    File.WriteAllLines(fichero, new[] { id, id + ":" + Aleatorio(105) });
                }
                string[] lineas = File.ReadAllLines(fichero);
                return new InstanceIdResult(lineas[0], lineas[1]);
            }
        }

        static string Aleatorio(int longitud)
        {
            var bytes = new byte[longitud];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        sealed class InstanceIdResult : Java.Lang.Object, IInstanceIdResult
        {
            public InstanceIdResult(string id, string token)
            {
                Id = id;
                Token = token;
            }

            public string Id { get; }
            public string Token { get; }
        }
    }
}
