namespace Rendara.StandardEntitiesBase
{
    /// <summary>
    /// Marca de toda entidad de dominio.
    /// </summary>
    public interface IEntidadDominioBase
    {
    }
}
