/*
 * Exercises UtilsService: Spanish NIF, NIE and CIF checks, pricing of document lines and whole
 * documents, QR generation for a sale, enum description lookups and file upload to Azure Storage.
 * Documento and Detalle are bare property holders that ValorarDetalle and ValorarDocumento write
 * their results into. The upload test creates its own uniquely named container and reads blobs
 * back to check their path and content type.
 */
using System;
using System.Threading.Tasks;
using Rendara.AzureStorage;
using Rendara.StandardEntitiesBase;
using Rendara.Utils;
using Xunit;
using Cuenta = Rendara.AzureStorage.AzureStorage.StorageAccount;

namespace Data.Tests
{
    public class UtilsTests
    {
        readonly UtilsService _utils;

        public UtilsTests()
        {
            Entorno.Init();
            _utils = new UtilsService();
        }

        class Documento : IEntidadDocumento
        {
            public bool ImpuestosIncluidos { get; set; }
            public decimal TotalBaseImponible { get; set; }
            public decimal TotalBruto { get; set; }
            public decimal TotalImporte { get; set; }
            public decimal TotalImpuesto { get; set; }
            public decimal TotalDescuento { get; set; }
            public decimal TotalRecargo { get; set; }
        }

        class Detalle : IEntidadDocumentoDetalle
        {
            public decimal Unidades { get; set; }
            public decimal PrecioUnidad { get; set; }
            public decimal DescuentoUnidad { get; set; }
            public decimal DescuentoPorcentaje { get; set; }
            public decimal PorcentajeImpuesto { get; set; }
            public decimal PorcentajeRecargo { get; set; }
            public decimal Bruto { get; set; }
            public decimal Descuento { get; set; }
            public decimal BaseImponible { get; set; }
            public decimal Impuestos { get; set; }
            public decimal? Recargos { get; set; }
            public decimal Importe { get; set; }
        }

        /// <summary>
        /// A valid number still passes when written with dots, a dash and a lowercase letter; a
        /// wrong letter or a missing digit makes it fail.
        /// </summary>
        [Theory]
        [InlineData("12345678Z", true)]
        [InlineData("12.345.678-z", true)]
        [InlineData("12345678A", false)]
        [InlineData("1234567Z", false)]
        [InlineData("", true)]
        public void ValidateNif(string nif, bool valido) => Assert.Equal(valido, _utils.ValidateNif(nif));

        /// <summary>
        /// Only the X and Y prefixes shown pass, and the final letter must match.
        /// </summary>
        [Theory]
        [InlineData("X1234567L", true)]
        [InlineData("Y1234567X", true)]
        [InlineData("X1234567X", false)]
        [InlineData("A1234567L", false)]
        public void ValidateNie(string nie, bool valido) => Assert.Equal(valido, _utils.ValidateNie(nie));

        /// <summary>
        /// The first letter decides the form of the control character. B accepts the digit form and
        /// rejects a letter, Q does the reverse, and G accepts the letter form while rejecting the
        /// digit 5.
        /// </summary>
        [Theory]
        [InlineData("B12345674", true)]
        [InlineData("B1234567D", false)]
        [InlineData("Q1234567D", true)]
        [InlineData("Q12345674", false)]
        [InlineData("G1234567D", true)]
        [InlineData("G12345675", false)]
        public void ValidateCif(string cif, bool valido) => Assert.Equal(valido, _utils.ValidateCif(cif));

        [Fact]
        public void Valora_lineas_y_documento()
        {
            // Sin impuestos incluidos: 2 x 10 con 10% de descuento, IVA 21% y recargo 5,2%.
            var documento = new Documento();
            // Worked example: bruto is 2 x 10 = 20 and the 10% discount is 2, so the base is 18.
            // IVA is 21% of 18 = 3.78, recargo is 5.2% of 18 = 0.936, and importe is 18 + 3.78 +
            // 0.936 = 22.716.
            var linea = new Detalle { Unidades = 2, PrecioUnidad = 10, DescuentoPorcentaje = 10, PorcentajeImpuesto = 21, PorcentajeRecargo = 5.2m };
            _utils.ValorarDetalle(documento, linea, TipoFiscalidadCuentaEnum.IVAGeneralClientePais);
            Assert.Equal((20m, 2m, 18m, 3.78m, 0.936m, 22.716m), (linea.Bruto, linea.Descuento, linea.BaseImponible, linea.Impuestos, linea.Recargos.Value, linea.Importe));

            // Con impuestos incluidos: 121 al 21% es 100 de base; fuera de España, sin impuesto.
            var incluido = new Documento { ImpuestosIncluidos = true };
            var lineaIncluida = new Detalle { Unidades = 1, PrecioUnidad = 121, PorcentajeImpuesto = 21 };
            // No tax type is passed here and tax is still applied. With taxes included, the price
            // splits as 121 / 1.21 = 100 base plus 21 tax.
            _utils.ValorarDetalle(incluido, lineaIncluida);
            Assert.Equal((100m, 21m, 0m, 121m), (lineaIncluida.BaseImponible, lineaIncluida.Impuestos, lineaIncluida.Recargos.Value, lineaIncluida.Importe));
            var exenta = new Detalle { Unidades = 1, PrecioUnidad = 50, PorcentajeImpuesto = 21 };
            // The intra-EU type zeroes the tax on a line of 50.
            _utils.ValorarDetalle(documento, exenta, TipoFiscalidadCuentaEnum.IVAIntracomunitariaClienteUE);
            Assert.Equal(0m, exenta.Impuestos);

            _utils.ValorarDocumento(documento, new IEntidadDocumentoDetalle[] { linea, exenta });
            // The totals add the two lines: bruto 20 + 50 = 70, base 18 + 50 = 68 and tax 3.78 + 0
            // = 3.78. The recargo of 0.936 comes out as 0.94 and importe as 68 + 3.78 + 0.94 =
            // 72.72, so the document totals are two-decimal values.
            Assert.Equal((70m, 68m, 3.78m, 0.94m, 72.72m), (documento.TotalBruto, documento.TotalBaseImponible, documento.TotalImpuesto, documento.TotalRecargo, documento.TotalImporte));
        }

        [Fact]
        public void GetQRVenta_da_un_png_con_el_codigo()
        {
            var png = _utils.GetQRVenta("Suscripcion", "TPV1", 15, new DateTime(2024, 1, 2), 3);

            var imagen = _utils.ConvertFromStringToSKBitmap(png);
            // The PNG decodes back to a bitmap whose width is a positive multiple of 20. With 0 as
            // the third argument, no image is produced.
            Assert.True(imagen.Width > 0 && imagen.Width % 20 == 0);
            Assert.Null(_utils.GetQRVenta("Suscripcion", "TPV1", 0, DateTime.Now, 3));
        }

        [Fact]
        public void Descripciones_de_enumerados()
        {
            Assert.Equal("image/png", _utils.GetDescription(MimeTypesEnum.png));
            Assert.Equal(MimeTypesEnum.zip, _utils.GetValueFromDescription<MimeTypesEnum>("application/zip"));
            // A description that no enum value carries throws ArgumentException.
            Assert.Throws<ArgumentException>(() => _utils.GetValueFromDescription<MimeTypesEnum>("image/webp"));
        }

        [Fact]
        public async Task SendFileToAzure_sube_formatos_conocidos()
        {
            var suscripcion = "Prueba" + Guid.NewGuid().ToString("N");
            Assert.True(await AzureStorage.CrearContenedor(Cuenta.Zenbetra, suscripcion));
            var bytes = new byte[] { 1, 2, 3 };

            Assert.True(await _utils.SendFileToAzure(suscripcion, bytes, "foto.png", "Modulo", "Sub"));
            // The folder arguments become path segments joined by '/' before the file name, and
            // the bytes come back unchanged.
            Assert.Equal(bytes, await AzureStorage.DescargarBlob(Cuenta.Zenbetra, suscripcion, "Modulo/Sub/foto.png"));
            // An unknown extension is refused and returns false. Tif is accepted and stored with
            // the image/tiff content type.
            Assert.False(await _utils.SendFileToAzure(suscripcion, bytes, "foto.xyz", "Modulo"));
            Assert.True(await _utils.SendFileToAzure(suscripcion, bytes, "foto.tif", "Modulo"));
            Assert.Equal("image/tiff", (await AzureStorage.ObtenerBlob(Cuenta.Zenbetra, suscripcion, "Modulo/foto.tif")).Properties.ContentType);
        }
    }
}
