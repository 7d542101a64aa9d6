namespace Rendara.UtilsBase
{
    public interface IUtilsService
    {
        /// <summary>
        /// El valor del recurso de la aplicación con esa clave, o null si no lo hay.
        /// </summary>
        object GetResourceValue(string keyName);
    }
}
