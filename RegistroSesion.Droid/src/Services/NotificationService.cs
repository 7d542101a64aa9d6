/*
 * Provides shared code with the device's Firebase instance-ID token, converting the Android task
 * into an awaitable string.
 */
using Android.Gms.Extensions;
using Firebase.Iid;
using RegistroSesion.Services.DependecyService;
using System.Threading.Tasks;

namespace RegistroSesion.Droid.Services
{
    public class NotificationService : INotificationService
    {
        public async Task<string> GetTokenAsync()
        {
            var result = await FirebaseInstanceId.Instance.GetInstanceId().AsAsync<IInstanceIdResult>();
            return result.Token;
        }
    }
}
