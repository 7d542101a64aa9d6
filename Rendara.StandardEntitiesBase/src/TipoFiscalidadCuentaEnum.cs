namespace Rendara.StandardEntitiesBase
{
    /// <summary>
    /// Tipo de fiscalidad de la cuenta de un documento.
    /// </summary>
    public enum TipoFiscalidadCuentaEnum
    {
        IVAGeneralClientePais,
        IVAIntracomunitariaClienteUE,
        ExtracomunitariaClientePais,
        ExtracomunitariaClienteUE,
        InvIntrabienesClientePais,
        InvIntrabienesClienteUE,
        InversionSujetoPasivoClientePais,
        ExportacionFueraUE
    }
}
