/*
 * Get-only members are the line's inputs; settable members hold the amounts computed from them.
 */
namespace Rendara.StandardEntitiesBase
{
    /// <summary>
    /// Línea de un documento que se valora.
    /// </summary>
    public interface IEntidadDocumentoDetalle
    {
        decimal Unidades { get; }
        decimal PrecioUnidad { get; }
        decimal DescuentoUnidad { get; }
        decimal DescuentoPorcentaje { get; }
        decimal PorcentajeImpuesto { get; }
        decimal PorcentajeRecargo { get; }
        decimal Bruto { get; set; }
        decimal Descuento { get; set; }
        decimal BaseImponible { get; set; }
        decimal Impuestos { get; set; }
        /// <summary>
        /// Only this total is nullable, so a line can leave its surcharge unset.
        /// </summary>
        decimal? Recargos { get; set; }
        decimal Importe { get; set; }
    }
}
