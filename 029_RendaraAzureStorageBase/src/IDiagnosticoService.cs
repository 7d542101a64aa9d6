using System.Threading.Tasks;

namespace Rendara.AzureStorageBase
{
    public interface IDiagnosticoService
    {
        Task<bool> EnviarDatosDiagnostico(string modulo, string databaseName, string databasePath, string suscripcion, string dispositivo);

        Task<bool> EnviarDatosDiagnostico(string modulo, string databaseName, string databasePath, string suscripcion, int numDispositivoFrontal);
    }
}
