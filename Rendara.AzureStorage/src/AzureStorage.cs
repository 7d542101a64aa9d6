/*
 * Wraps Azure Blob Storage for the accounts listed in StorageAccount, using static methods only.
 * BlobClient maps an enum value to a client built from that account's connection string, or from
 * the RENDARA_STORAGE variable when it is set, and caches it in a static property for later calls.
 * The container and blob methods get that client, lowercase the container name, check existence
 * and then act, reporting failure as false, null or an empty list rather than throwing.
 * ObtenerBlobs feeds the quota and old-blob cleanup methods. GetNameFromUri turns listing URIs
 * into names for GetDirArchivos.
 */
using Rendara.AzureStorage;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Rendara.AzureStorage
{

    public class AzureStorage
    {
        /// <summary>
        /// Bytes per megabyte for ObtenerCuotaContenedor: 1,048,576, which is 1024 × 1024.
        /// </summary>
        public const double ConversionBytesAMegabytes = 1.048576E+6;
        public const int TIEMPO_ESPERA_RECUPERACION_FICHERO = 8000;

        /// <summary>
        /// Chooses which connection string and which cached client BlobClient uses; each value has
        /// its own pair.
        /// </summary>
        public enum StorageAccount
        {
            AlfaCloudDrive = 0,
            ConsolidacionLogs = 1,
            SincronizacionLogs = 2,
            AlfaCloud = 3,
            RendaraReports = 4,
            Zenbetra = 5
        }

        /// <summary>
        /// The connection strings reach BlobClient through CadenaConexion, which uses them only
        /// when RENDARA_STORAGE is unset or empty.
        /// </summary>
        private const string CuentaNombreAlfaCloudDrive = "exampleaccount1";
        private const string CuentaClaveAlfaCloudDrive = "<ACCOUNT_KEY_1>";
        private const string CadenaConexionAlfaCloudDrive = "DefaultEndpointsProtocol=https;AccountName=exampleaccount1;AccountKey=<ACCOUNT_KEY_1>";

        private const string CuentaNombreConsolidacionLogs = "exampleaccount2";
        private const string CuentaClaveConsolidacionLogs = "<ACCOUNT_KEY_2>";
        private const string CadenaConexionConsolidacionLogs = "DefaultEndpointsProtocol=https;AccountName=exampleaccount2;AccountKey=<ACCOUNT_KEY_2>";

        private const string CuentaNombreSincronizacionLogs = "exampleaccount3";
        private const string CuentaClaveSincronizacionLogs = "<ACCOUNT_KEY_3>";
        private const string CadenaConexionSincronizacionLogs = "DefaultEndpointsProtocol=https;AccountName=exampleaccount3;AccountKey=<ACCOUNT_KEY_3>";

        private const string CuentaNombreAlfaCloud = "exampleaccount4";
        private const string CuentaClaveAlfaCloud = "<ACCOUNT_KEY_4>";
        private const string CadenaConexionAlfaCloud = "DefaultEndpointsProtocol=https;AccountName=exampleaccount4;AccountKey=<ACCOUNT_KEY_4>";

        private const string CuentaNombreRendaraReports = "exampleaccount5";
        private const string CuentaClaveRendaraReports = "<ACCOUNT_KEY_5>";
        private const string CadenaConexionRendaraReports = "DefaultEndpointsProtocol=https;AccountName=exampleaccount5;AccountKey=<ACCOUNT_KEY_5>";

        private const string CadenaConexionZenbetra = "DefaultEndpointsProtocol=https;AccountName=exampleaccount6;AccountKey=<ACCOUNT_KEY_6>";

        /// <summary>
        /// One cached client per account, set on the first successful BlobClient call for that
        /// account and reused for the life of the process; null means it has not been built yet or
        /// its last build threw.
        /// </summary>
        private static CloudBlobClient BlobClientAlfaCloudDrive { get; set; }
        private static CloudBlobClient BlobClientConsolidacionLogs { get; set; }
        private static CloudBlobClient BlobClientSincronizacionLogs { get; set; }
        private static CloudBlobClient BlobClientAlfaCloud { get; set; }
        private static CloudBlobClient BlobClientRendaraReports { get; set; }
        private static CloudBlobClient BlobClientZenbetra { get; set; }

        /// <summary>
        /// The RENDARA_STORAGE setting, when set, replaces the connection string of every account.
        /// </summary>
        private static string CadenaConexion(string cadenaCuenta)
        {
            string cadena = Environment.GetEnvironmentVariable("RENDARA_STORAGE");
            // An empty value counts as unset, so the account's own string is used.
            return string.IsNullOrEmpty(cadena) ? cadenaCuenta : cadena;
        }

        /// <summary>
        /// Returns the cached client for the account, building it on first use. The environment
        /// variable is read only during that first build, so changing it later does not affect a
        /// client already cached. A connection string that fails to parse gives null and leaves the
        /// property null, so the next call tries again. An enum value outside the six cases matches
        /// no branch and also gives null.
        /// </summary>
        public static CloudBlobClient BlobClient(StorageAccount cuentaAcceso)
        {
            CloudBlobClient blobClient = null;
            try
            {
                switch (cuentaAcceso)
                {
                    case StorageAccount.AlfaCloudDrive:
                        if (BlobClientAlfaCloudDrive == null)
                        {
                            BlobClientAlfaCloudDrive = CloudStorageAccount.Parse(CadenaConexion(CadenaConexionAlfaCloudDrive)).CreateCloudBlobClient();
                        }
                        blobClient = BlobClientAlfaCloudDrive;
                        break;
                    case StorageAccount.ConsolidacionLogs:
                        if (BlobClientConsolidacionLogs == null)
                        {
                            BlobClientConsolidacionLogs = CloudStorageAccount.Parse(CadenaConexion(CadenaConexionConsolidacionLogs)).CreateCloudBlobClient();
                        }
                        blobClient = BlobClientConsolidacionLogs;
                        break;
                    case StorageAccount.SincronizacionLogs:
                        if (BlobClientSincronizacionLogs == null)
                        {
                            BlobClientSincronizacionLogs = CloudStorageAccount.Parse(CadenaConexion(CadenaConexionSincronizacionLogs)).CreateCloudBlobClient();
                        }
                        blobClient = BlobClientSincronizacionLogs;
                        break;
                    case StorageAccount.AlfaCloud:
                        if (BlobClientAlfaCloud == null)
                        {
                            BlobClientAlfaCloud = CloudStorageAccount.Parse(CadenaConexion(CadenaConexionAlfaCloud)).CreateCloudBlobClient();
                        }
                        blobClient = BlobClientAlfaCloud;
                        break;
                    case StorageAccount.RendaraReports:
                        if (BlobClientRendaraReports == null)
                        {
                            BlobClientRendaraReports = CloudStorageAccount.Parse(CadenaConexion(CadenaConexionRendaraReports)).CreateCloudBlobClient();
                        }
                        blobClient = BlobClientRendaraReports;
                        break;
                    case StorageAccount.Zenbetra:
                        if (BlobClientZenbetra == null)
                        {
                            BlobClientZenbetra = CloudStorageAccount.Parse(CadenaConexion(CadenaConexionZenbetra)).CreateCloudBlobClient();
                        }
                        blobClient = BlobClientZenbetra;
                        break;
                }
                return blobClient;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// True only when a client exists and the service reports the container. A missing client,
        /// a missing container or any exception gives false, so false cannot tell an absent
        /// container from an unreachable one.
        /// </summary>
        public static async Task<bool> ExisteContenedor(StorageAccount cuenta, string nombreContenedor)
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    // Container names are lowercased wherever a container reference is built,
                    // because Azure accepts only lowercase container names; blob names are passed
                    // through unchanged.
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());
                    if (await container.ExistsAsync())
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when this call created the container. A container that already exists
        /// gives false, and its permissions are left as they are.
        /// </summary>
        public static async Task<bool> CrearContenedor(StorageAccount cuenta, string nombreContenedor, bool accesoPublico = false)
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());
                    if (!await container.ExistsAsync())
                    {
                        await container.CreateAsync();

                        // Blob-level public access lets anyone read a blob by its URL but not list
                        // the container. If setting it throws, the method returns false while the
                        // newly created container remains.
                        if (accesoPublico)
                        {
                            BlobContainerPermissions permissions = new BlobContainerPermissions
                            {
                                PublicAccess = BlobContainerPublicAccessType.Blob
                            };
                            await container.SetPermissionsAsync(permissions);
                        }
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the container existed and the delete call returned without error; a
        /// missing container gives false.
        /// </summary>
        public static async Task<bool> EliminarContenedor(StorageAccount cuenta, string nombreContenedor)
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());
                    if (await container.ExistsAsync())
                    {
                        await container.DeleteAsync();
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Sums Properties.Length over the block blobs from ObtenerBlobs, converts to megabytes and
        /// rounds to two decimals. Example: blobs of 1,048,576 and 524,288 bytes total 1,572,864,
        /// and 1,572,864 / 1,048,576 = 1.5. A missing container gives 0. A listing that fails
        /// partway counts only the blobs read before the failure.
        /// </summary>
        public static async Task<double> ObtenerCuotaContenedor(StorageAccount cuenta, string nombreContenedor)
        {
            List<CloudBlockBlob> blobs = await ObtenerBlobs(cuenta, nombreContenedor);
            return Math.Round((blobs.Sum(b => b.Properties.Length)) / ConversionBytesAMegabytes, 2);
        }

        /// <summary>
        /// Collects every block blob under the optional prefix across all pages. The result is
        /// never null: a missing client or container gives an empty list, and an exception during
        /// listing returns whatever pages were already added.
        /// </summary>
        public static async Task<List<CloudBlockBlob>> ObtenerBlobs(StorageAccount cuenta, string nombreContenedor, string prefijo = null)
        {
            List<CloudBlockBlob> blobs = new List<CloudBlockBlob>();
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());

                    if (await container.ExistsAsync())
                    {
                        // Each listing request gives one segment; the continuation token asks for the
                        // next until there is none. The flat listing returns blobs under virtual
                        // folders too.
                        BlobContinuationToken continuacion = null;
                        do
                        {
                            // A maxResults of int.MaxValue does not turn off paging, because the
                            // service still caps each segment, so the loop must follow the token.
                            BlobResultSegment resultado = await container.ListBlobsSegmentedAsync(prefix: prefijo, useFlatBlobListing: true, blobListingDetails: BlobListingDetails.All, maxResults: int.MaxValue, currentToken: continuacion, options: null, operationContext: null);
                            // OfType keeps only block blobs, so page and append blobs are left out
                            // of the list and of the quota.
                            blobs.AddRange(resultado.Results.OfType<CloudBlockBlob>());
                            continuacion = resultado.ContinuationToken;
                        } while (continuacion != null);
                    }
                }
                catch
                {
                    return blobs;
                }
            }
            return blobs;
        }

        /// <summary>
        /// Returns a reference only after both the container and the blob are confirmed to exist,
        /// so a non-null result shows the blob is present. Otherwise, or on any exception, it
        /// returns null.
        /// </summary>
        public static async Task<CloudBlockBlob> ObtenerBlob(StorageAccount cuenta, string nombreContenedor, string nombreBlob)
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());
                    if (await container.ExistsAsync())
                    {
                        CloudBlockBlob blob = container.GetBlockBlobReference(nombreBlob);
                        if (await blob.ExistsAsync())
                        {
                            return blob;
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the given blob into another container of the same client's account under the same
        /// name. StartCopyAsync only starts a server-side copy, so true means the copy was
        /// accepted, not that it has finished. A blob of that name already in the destination is
        /// replaced.
        /// </summary>
        public static async Task<bool> CopiarBlobEnContenedor(StorageAccount cuenta, CloudBlockBlob blob, string nombreContenedorDestino)
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedorDestino.ToLower());
                    if (await container.ExistsAsync())
                    {
                        CloudBlockBlob blockBlob = container.GetBlockBlobReference(blob.Name);
                        await blockBlob.StartCopyAsync(blob);
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Uploads the stream from its current position with the given content type; the caller
        /// keeps the stream and disposes it. This overload is reached only when a content type is
        /// passed: a call with four arguments binds to the MemoryStream overload below, because it
        /// needs no optional parameter.
        /// </summary>
        public static async Task<bool> CargarBlob(StorageAccount cuenta, string nombreContenedor, string nombreBlob, MemoryStream bytesOrigen, string contenType = "application/octet-stream")
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());
                    if (await container.ExistsAsync())
                    {
                        CloudBlockBlob blob = container.GetBlockBlobReference(nombreBlob);
                        blob.Properties.ContentType = contenType;
                        // The upload runs as a thread-pool task that is waited on synchronously,
                        // so the method returns only after the upload ends. A failed upload
                        // surfaces as an AggregateException, which the catch below still turns
                        // into false.
                        Task.Run(async () =>
                        {
                            await blob.UploadFromStreamAsync(bytesOrigen);
                        }).Wait();
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps the array in a stream that lives only for the upload; no content type is set here.
        /// </summary>
        public static async Task<bool> CargarBlob(StorageAccount cuenta, string nombreContenedor, string nombreBlob, byte[] bytesOrigen)
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());
                    if (await container.ExistsAsync())
                    {
                        CloudBlockBlob blob = container.GetBlockBlobReference(nombreBlob);
                        using (MemoryStream stream = new MemoryStream(bytesOrigen))
                        {
                            await blob.UploadFromStreamAsync(stream);
                            return true;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Uploads the caller's stream from its current position and leaves it open; unlike the
        /// overload above, it sets no content type.
        /// </summary>
        public static async Task<bool> CargarBlob(StorageAccount cuenta, string nombreContenedor, string nombreBlob, MemoryStream bytesOrigen)
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());
                    if (await container.ExistsAsync())
                    {
                        CloudBlockBlob blob = container.GetBlockBlobReference(nombreBlob);
                        await blob.UploadFromStreamAsync(bytesOrigen);
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the whole local file into memory and passes it to the byte-array overload. A
        /// missing file or a read error gives false.
        /// </summary>
        public static async Task<bool> CargarBlob(StorageAccount cuenta, string nombreContenedor, string nombreBlob, string pathOrigen)
        {
            try
            {
                if (File.Exists(pathOrigen))
                {
                    return await CargarBlob(cuenta, nombreContenedor, nombreBlob, File.ReadAllBytes(pathOrigen));
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the blob's content, or null when the client, container or blob is missing or any
        /// call throws. An existing empty blob gives an empty array, not null, so only null marks
        /// failure.
        /// </summary>
        public static async Task<byte[]> DescargarBlob(StorageAccount cuenta, string nombreContenedor, string nombreBlob)
        {
            byte[] bytes = null;
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());
                    if (await container.ExistsAsync())
                    {
                        CloudBlockBlob blob = container.GetBlockBlobReference(nombreBlob);
                        if (await blob.ExistsAsync())
                        {
                            using (MemoryStream stream = new MemoryStream())
                            {
                                await blob.DownloadToStreamAsync(stream);
                                bytes = stream.ToArray();
                            }
                        }
                    }
                }
                catch
                {
                    return bytes;
                }
            }
            return bytes;
        }

        /// <summary>
        /// Lists only the level directly under the path (hierarchical listing, every segment).
        /// Names come back as container-relative paths. Gives null on any failure.
        /// </summary>
        public static async Task<List<string>> GetDirArchivos(StorageAccount cuenta, string nombreContenedor, string ruta)
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    List<string> nombres = new List<string>();
                    BlobContinuationToken continuacion = null;
                    do
                    {
                        // Directory entries in the results have URIs ending in '/', so their names
                        // end in '/'. No existence check comes first, so a missing container makes
                        // the listing throw and the method returns null.
                        BlobResultSegment resultado = await BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower()).GetDirectoryReference(ruta).ListBlobsSegmentedAsync(continuacion);
                        nombres.AddRange(from r in resultado.Results
                                         select GetNameFromUri(r.StorageUri.PrimaryUri.ToString()));
                        continuacion = resultado.ContinuationToken;
                    } while (continuacion != null);
                    return nombres;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Drops the first four '/'-separated parts (scheme, empty part, host, container) and joins
        /// the rest with '/'. Example: the parts scheme, empty, host, container, 'a' and 'b.txt'
        /// give 'a/b.txt'. A directory URI ending in '/' yields an empty last part, so it gives
        /// 'a/'. Null, empty input, or four or fewer parts give an empty string.
        /// </summary>
        private static String GetNameFromUri(String sUri)
        {
            StringBuilder sResult = new StringBuilder();
            if (String.IsNullOrEmpty(sUri) == false)
            {
                String[] ar = sUri.Split('/');
                if ((ar != null) && (ar.Length > 4))
                {
                    Int32 i = 0;
                    // After the loop, i is the last index, so the final part is appended without a
                    // trailing slash. With exactly five parts the loop does not run and i stays 4.
                    for (i = 4; i < ar.Length - 1; i++)
                        sResult.Append(ar[i] + "/");
                    sResult.Append(ar[i]);
                }
            }
            return sResult.ToString();
        }

        /// <summary>
        /// Downloads through the other overload and writes the bytes to pathDestino, overwriting
        /// any file there. A null result means nothing was downloaded and no file was written. A
        /// failed write still returns the bytes, so a non-null result does not prove the file
        /// exists.
        /// </summary>
        public static async Task<byte[]> DescargarBlob(StorageAccount cuenta, string nombreContenedor, string nombreBlob, string pathDestino)
        {
            byte[] bytes = await DescargarBlob(cuenta, nombreContenedor, nombreBlob);
            try
            {
                if (bytes != null)
                {
                    File.WriteAllBytes(pathDestino, bytes);
                }
                return bytes;
            }
            catch
            {
                return bytes;
            }
        }

        /// <summary>
        /// True only when the container and blob both existed and the delete call succeeded;
        /// anything else gives false.
        /// </summary>
        public static async Task<bool> EliminarBlob(StorageAccount cuenta, string nombreContenedor, string nombreBlob)
        {
            if (BlobClient(cuenta) != null)
            {
                try
                {
                    CloudBlobContainer container = BlobClient(cuenta).GetContainerReference(nombreContenedor.ToLower());
                    if (await container.ExistsAsync())
                    {
                        CloudBlockBlob blob = container.GetBlockBlobReference(nombreBlob);
                        if (await blob.ExistsAsync())
                        {
                            await blob.DeleteAsync();
                            return true;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes each listed block blob under the prefix that matches the date test, plus any
        /// blob with no LastModified value. The deletions run one at a time.
        /// </summary>
        public static async Task EliminarBlobsAnteriores(StorageAccount cuenta, string nombreContenedor, DateTime fecha, string prefijo = null)
        {
            List<CloudBlockBlob> blobs = await ObtenerBlobs(cuenta, nombreContenedor, prefijo);
            // The comparison uses only the dates of LastModified's DateTime (offset dropped) and
            // of fecha, so blobs from fecha's own day are kept whatever its time of day.
            foreach (CloudBlockBlob blob in blobs.Where(b => (!b.Properties.LastModified.HasValue || b.Properties.LastModified.Value.DateTime.Date < fecha.Date)))
            {
                // EliminarBlob checks existence again before deleting. Its false result is
                // ignored, so a failed deletion does not stop the loop and is not reported.
                await EliminarBlob(cuenta, nombreContenedor, blob.Name);
            }
        }
    }
}
