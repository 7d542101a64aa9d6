/*
 * Uploads local files to, and downloads them from, a subscription's container in the single
 * account that AzureStorage is asked for on every call. Uploads read the whole file, store it
 * under a module and device path, then confirm the blob exists. Downloads check that the blob
 * exists before fetching its bytes.
 */
using Rendara.AzureStorageBase;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Rendara.AzureStorage
{
    public class StoreFileService : IStoreFileService
    {
        /// <summary>
        /// Fixes the content type to image/png and the extension to png.
        /// </summary>
        public async Task<bool> UploadImageToAzure(string modulo, string suscripcion, int numDispositivoFrontal, string nameFile, string filePathToLoad)
        {
            return await UploadFileToAzure(modulo, suscripcion, numDispositivoFrontal,nameFile,filePathToLoad,"image/png","png");
        }
        /// <summary>
        /// Builds the blob name as modulo/device/nameFile.extension; for example, M, 2, photo and
        /// png give M/2/photo.png. Returns true only after the upload succeeds and the blob is
        /// found. A missing local file makes ReadAllBytes throw, which gives false, and the
        /// subscription's container must already exist.
        /// </summary>
        public async Task<bool> UploadFileToAzure(string modulo, string suscripcion, int numDispositivoFrontal, string nameFile, string filePathToLoad, string format = "image/png", string extension = "png")
        {
            try
            {
                byte[] bytes = File.ReadAllBytes(filePathToLoad);
                if (bytes != null)
                {
                    string archivo = string.Empty;
                    archivo = $"{modulo}/{numDispositivoFrontal}/{nameFile}.{extension}";

                    MemoryStream memoryStream = new MemoryStream(bytes);
                    if (await AzureStorage.CargarBlob(AzureStorage.StorageAccount.AlfaCloudDrive, suscripcion.ToLower(), archivo, memoryStream, format))
                    {
                        if (await AzureStorage.ObtenerBlob(AzureStorage.StorageAccount.AlfaCloudDrive, suscripcion.ToLower(), archivo) == null)
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// azureFilePath is the full blob name inside the lowercased subscription container and is
        /// used as given. Returns null when the blob is absent or any step fails. An existing empty
        /// blob comes back as an empty array.
        /// </summary>
        public async Task<byte[]> DownloadFileFromAzure(string suscripcion, string azureFilePath)
        {
            byte[] file = null;

            try
            {
                string archivo = string.Empty;
                if (await AzureStorage.ObtenerBlob(AzureStorage.StorageAccount.AlfaCloudDrive, suscripcion.ToLower(), azureFilePath) != null)
                {
                    file = await AzureStorage.DescargarBlob(AzureStorage.StorageAccount.AlfaCloudDrive, suscripcion.ToLower(), azureFilePath);
                }
            }
            catch (Exception)
            {
            }
            return file;
        }

    }
}
