namespace Rendara.StandardEntitiesBase
{
    /// <summary>
    /// Entidad que se elige en un buscador: EditValue es su valor y DisplayValue el texto mostrado.
    /// </summary>
    public interface ISearcherEntidad
    {
        int EditValue { get; }
        string DisplayValue { get; }
    }
}
