namespace Rendara.XamarinEncryptingBase
{
    /// <summary>
    /// Servicio de cifrado de cadenas.
    /// </summary>
    public interface IEncrypting
    {
    }
}
