namespace RegistroSesion.Enumerados
{
    /// <summary>
    /// Entorno de la suscripción: el servidor lo devuelve como entero (GetEntornoSuscripcion) y
    /// WebService elige con él la dirección de la API.
    /// </summary>
    public enum EntornosEnum
    {
        Produccion,
        Beta,
        Ensayo,
        Desarrollo
    }
}
