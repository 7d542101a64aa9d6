namespace Rendara.XamarinEncryptingBase
{
    /// <summary>
    /// Tipo de cifrado de un IEncrypting.
    /// </summary>
    public enum eType
    {
        MD5
    }
}
