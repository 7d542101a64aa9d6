/*
 * Checks the storage helpers against the storage set up by Entorno, with each test in a container
 * of its own. The tests upload through StoreFileService, DiagnosticoService and AzureStorage, then
 * read back with ObtenerBlobs and the download calls to compare names and bytes.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Rendara.AzureStorage;
using Xunit;
using Cuenta = Rendara.AzureStorage.AzureStorage.StorageAccount;

namespace Data.Tests
{
    /// <summary>
    /// Against azurite (RENDARA_STORAGE=UseDevelopmentStorage=true); each test makes its container.
    /// </summary>
    public class AlmacenamientoTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, but Entorno.Init runs the setup only on the
        /// first call.
        /// </summary>
        public AlmacenamientoTests() => Entorno.Init();

        static async Task<string> NuevoContenedor(Cuenta cuenta)
        {
            // The N format of a Guid has no hyphens, and the random suffix keeps containers apart
            // between tests and between runs.
            var suscripcion = "Prueba" + Guid.NewGuid().ToString("N");
            Assert.True(await AzureStorage.CrearContenedor(cuenta, suscripcion));
            return suscripcion;
        }

        [Fact]
        public async Task StoreFileService_sube_una_imagen_y_la_descarga_igual()
        {
            var suscripcion = await NuevoContenedor(Cuenta.AlfaCloudDrive);
            var ruta = Path.GetTempFileName();
            var bytes = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            File.WriteAllBytes(ruta, bytes);
            var servicio = new StoreFileService();

            // Module Modulo, id 7 and name foto give the blob Modulo/7/foto.png read below. A
            // missing blob downloads as null.
            Assert.True(await servicio.UploadImageToAzure("Modulo", suscripcion, 7, "foto", ruta));

            Assert.Equal(bytes, await servicio.DownloadFileFromAzure(suscripcion, "Modulo/7/foto.png"));
            Assert.Null(await servicio.DownloadFileFromAzure(suscripcion, "Modulo/7/otra.png"));
            File.Delete(ruta);
        }

        [Fact]
        public async Task DiagnosticoService_sube_un_zip_con_la_base_de_datos()
        {
            var suscripcion = await NuevoContenedor(Cuenta.AlfaCloudDrive);
            var carpeta = Directory.CreateTempSubdirectory().FullName;
            var ruta = Path.Combine(carpeta, "sesion.db3");
            var contenido = new byte[] { 1, 2, 3, 4 };
            File.WriteAllBytes(ruta, contenido);

            Assert.True(await new DiagnosticoService().EnviarDatosDiagnostico("App", "sesion.db3", ruta, suscripcion, 7));

            // Device 7 gives the folder App/Database/Dispositivo_7/. It holds a single zip whose
            // entry is named after the file and keeps its bytes unchanged.
            var blob = Assert.Single(await AzureStorage.ObtenerBlobs(Cuenta.AlfaCloudDrive, suscripcion, "App/Database/Dispositivo_7/"));
            var zip = await AzureStorage.DescargarBlob(Cuenta.AlfaCloudDrive, suscripcion, blob.Name);
            using (var archivo = new ZipArchive(new MemoryStream(zip)))
            using (var entrada = new MemoryStream())
            {
                archivo.GetEntry("sesion.db3").Open().CopyTo(entrada);
                Assert.Equal(contenido, entrada.ToArray());
            }
            // Sólo queda la base de datos: las copias y el zip se borran.
            Assert.Equal(new[] { ruta }, Directory.GetFiles(carpeta));

            // Un nombre sin extensión: se envía y la base de datos sigue intacta.
            var sinExtension = Path.Combine(carpeta, "sesion");
            File.WriteAllBytes(sinExtension, contenido);
            // A name without an extension must still be sent, and the source file must keep its
            // bytes.
            Assert.True(await new DiagnosticoService().EnviarDatosDiagnostico("App", "sesion", sinExtension, suscripcion, 8));
            Assert.Equal(contenido, File.ReadAllBytes(sinExtension));
            Directory.Delete(carpeta, true);
        }

        [Fact]
        public async Task ObtenerBlobs_lee_mas_de_una_pagina()
        {
            // El servicio da como mucho 5000 blobs por petición.
            var suscripcion = await NuevoContenedor(Cuenta.AlfaCloudDrive);
            // Uploads 5001 blobs in 51 concurrent groups of up to 100. That is one more than a
            // page, so the count matches only if ObtenerBlobs goes on to the second page.
            foreach (var grupo in Enumerable.Range(0, 5001).Chunk(100))
                await Task.WhenAll(grupo.Select(i => AzureStorage.CargarBlob(Cuenta.AlfaCloudDrive, suscripcion, $"b{i}", new byte[] { 1 })));

            Assert.Equal(5001, (await AzureStorage.ObtenerBlobs(Cuenta.AlfaCloudDrive, suscripcion)).Count);
        }
    }
}
