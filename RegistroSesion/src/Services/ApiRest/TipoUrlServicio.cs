namespace RegistroSesion.Services.ApiRest
{
    /// <summary>
    /// Servicios de la API; UrlServicio da la ruta de cada uno.
    /// </summary>
    public enum TipoUrlServicio
    {
        Login,
        LogOut,
        TokenUsuario,
        Permisos,
        GetEntornoSuscripcion,
        ComprobarConexion,
        SaveDipositivoLocal,
        GetUsuariosSesiones,
        GetUsuariosSesionesById,
        GetIncidencias,
        GetTareas,
        SaveUsuarioSesion,
        RemoveUsuarioSesion,
        SaveImagesBBDD,
        GetUltimaSesionAbierta,
        GetPermisosDialogo,
        GetOrigenSesionUsuario,
        SendNotificacionToken,
        GetSesionesGrafico
    }
}
