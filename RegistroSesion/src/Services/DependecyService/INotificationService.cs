using System.Threading.Tasks;

namespace RegistroSesion.Services.DependecyService
{
    /// <summary>
    /// Servicio de notificaciones push de cada plataforma (DependencyService): da el token del
    /// dispositivo.
    /// </summary>
    public interface INotificationService
    {
        Task<string> GetTokenAsync();
    }
}
