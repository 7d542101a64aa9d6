namespace Rendara.XamarinEncryptingBase
{
    /// <summary>
    /// Servicio de cifrado de cadenas.
    /// </summary>
    public interface IEncrypting
    {
        eType Type { get; }
        string Encrypt(string value);
        string Decrypt(string value);
        string Encrypt(string value, string key);
        string Decrypt(string value, string key);
    }
}
