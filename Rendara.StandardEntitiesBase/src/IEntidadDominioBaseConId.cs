namespace Rendara.StandardEntitiesBase
{
    /// <summary>
    /// Entidad de dominio identificada por su Id.
    /// </summary>
    public interface IEntidadDominioBaseConId : IEntidadDominioBase
    {
        int Id { get; }
    }
}
