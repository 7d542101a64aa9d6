namespace Rendara.StandardEntitiesBase
{
    /// <summary>
    /// Cabecera de un documento que se valora con sus líneas.
    /// </summary>
    public interface IEntidadDocumento
    {
        bool ImpuestosIncluidos { get; }
        decimal TotalBaseImponible { get; set; }
        decimal TotalBruto { get; set; }
        decimal TotalImporte { get; set; }
        decimal TotalImpuesto { get; set; }
        decimal TotalDescuento { get; set; }
        decimal TotalRecargo { get; set; }
    }
}
