using System.Threading.Tasks;

namespace Rendara.AzureStorageBase
{
    public interface IStoreFileService
    {
        Task<bool> UploadImageToAzure(string modulo, string suscripcion, int numDispositivoFrontal, string nameFile, string filePathToLoad);

        Task<bool> UploadFileToAzure(string modulo, string suscripcion, int numDispositivoFrontal, string nameFile, string filePathToLoad, string format = "application/png", string extension = "png");

        Task<byte[]> DownloadFileFromAzure(string suscripcion, string azureFilePath);
    }
}
