/*
 * EditValue returns Id; subclasses must supply the DisplayValue text.
 */
namespace Rendara.StandardEntities
{
    public abstract class SearcherEntidad : EntidadDominioBaseConId, Rendara.StandardEntitiesBase.ISearcherEntidad
    {
        public int EditValue => Id;
        public abstract string DisplayValue { get; }
    }
}
