/*
 * Packs a local database file, with its -shm and -wal companions when present, into a zip and
 * uploads it as a diagnostic blob. BackupDatabase copies the files under Copy names, zips the
 * copies under the original names, reads the zip into memory and deletes its temporary files.
 * EnviarDatosDiagnostico then uploads those bytes through AzureStorage.CargarBlob into the
 * subscription's container and confirms the blob with ObtenerBlob. The integer overload only
 * builds the device folder name.
 */
using Rendara.AzureStorageBase;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;

namespace Rendara.AzureStorage
{
    public class DiagnosticoService : IDiagnosticoService
    {
        /// <summary>
        /// Returns true only when the backup bytes were produced, uploaded and then found in the
        /// container. The container named by the lowercased subscription must already exist, since
        /// CargarBlob does not create it. Any exception gives false.
        /// </summary>
        public async Task<bool> EnviarDatosDiagnostico(string modulo,
            string databaseName,
            string databasePath,
            string suscripcion,
            string dispositivo)
        {
            try
            {
                byte[] bytes = BackupDatabase(databaseName, databasePath);
                if (bytes != null)
                {
                    string archivo = string.Empty;

                    // The name uses the current culture's short date and time with '/' and ':'
                    // removed, so its form depends on the culture: a dd/MM/yyyy date becomes
                    // ddMMyyyy, while other separators stay. Two sends from one device within the
                    // same minute get the same name, and the later upload replaces the earlier
                    // blob.
                    archivo = $"{modulo}/Database/{dispositivo}/{DateTime.Now.ToShortDateString().Replace("/", "")}_{DateTime.Now.ToShortTimeString().Replace(":", "")}.zip";

                    MemoryStream memoryStream = new MemoryStream(bytes);
                    // Passing a content type selects the CargarBlob overload that sets it. The
                    // stream starts at position 0 because it was just built from the array.
                    if (await AzureStorage.CargarBlob(AzureStorage.StorageAccount.AlfaCloudDrive, suscripcion.ToLower(), archivo, memoryStream, "application/zip"))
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

        public async Task<bool> EnviarDatosDiagnostico(string modulo,
            string databaseName,
            string databasePath,
            string suscripcion,
            int numDispositivoFrontal)
        {
            // Example: device 3 gives the folder Dispositivo_3.
            return await EnviarDatosDiagnostico(modulo, databaseName, databasePath, suscripcion, $"Dispositivo_{numDispositivoFrontal}");
        }

        /// <summary>
        /// Builds every working path from text. The copy name inserts Copy before the extension,
        /// and the copy paths replace databaseName inside databasePath, so databasePath must
        /// contain databaseName. Example: data.db3 gives dataCopy.db3, dataCopy.db3-shm and
        /// dataCopy.db3-wal in the same folder, and the zip is data.zip. Returns the zip's bytes,
        /// or null if copying the main file or building the archive throws.
        /// </summary>
        private byte[] BackupDatabase(string databaseName, string databasePath)
        {
            // The extension with its dot (".db3"), or empty when the name has none.
            String ext = Path.GetExtension(databaseName);
            string shm = $"{databasePath}-shm";
            string wal = $"{databasePath}-wal";
            string shmName = $"{databaseName}-shm";
            string walName = $"{databaseName}-wal";
            string zipPath = Path.ChangeExtension(databasePath, ".zip");
            string databaseNameCopy = Path.GetFileNameWithoutExtension(databaseName) + "Copy" + ext;
            string shmNameCopy = databaseNameCopy + "-shm";
            string walNameCopy = databaseNameCopy + "-wal";
            string dpcopy = databasePath.Replace(databaseName, databaseNameCopy);
            string shmcopy = shm.Replace(shmName, shmNameCopy);
            string walcopy = wal.Replace(walName, walNameCopy);

            bool existeShm = false;
            bool existeWal = false;

            try
            {
                // Removes leftover copies and any zip from an earlier run; File.Delete does
                // nothing when the file is missing.
                File.Delete(dpcopy);
                File.Delete(shmcopy);
                File.Delete(walcopy);
                File.Delete(zipPath);
                File.Copy(databasePath, dpcopy, true);
                try
                {
                    // The flag is set before copying, so a failed copy leaves it true.
                    // CreateEntryFromFile then throws for the missing copy, and its own try skips
                    // that entry.
                    if (File.Exists(shm))
                    {
                        existeShm = true;
                        File.Copy(shm, shmcopy, true);
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    if (File.Exists(wal))
                    {
                        existeWal = true;
                        File.Copy(wal, walcopy, true);
                    }
                }
                catch (Exception)
                {
                }
                // The archive is built from the copies, but each entry gets the original file
                // name, so extracting it restores the original names.
                using (FileStream zipFile = new FileStream(zipPath, FileMode.Create))
                {
                    using (ZipArchive arch = new ZipArchive(zipFile, ZipArchiveMode.Create))
                    {
                        arch.CreateEntryFromFile(dpcopy, databaseName);
                        try
                        {
                            if (existeShm)
                            {
                                arch.CreateEntryFromFile(shmcopy, shmName);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            if (existeWal)
                            {
                                arch.CreateEntryFromFile(walcopy, walName);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                byte[] bytes = File.ReadAllBytes(zipPath);
                File.Delete(dpcopy);
                try
                {
                    if (existeShm)
                    {
                        File.Delete(shmcopy);
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    if (existeWal)
                    {
                        File.Delete(walcopy);
                    }
                }
                catch (Exception)
                {
                }
                return bytes;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after the bytes have been read into memory, so the zip and the main copy
                // are removed whether the backup succeeded or failed.
                File.Delete(zipPath);
                File.Delete(dpcopy);
            }
            return null;
        }
    }
}
