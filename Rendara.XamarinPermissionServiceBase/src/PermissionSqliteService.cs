using System.Threading.Tasks;

namespace Rendara.XamarinPermissionServiceBase
{
    public interface IPermissionService
    {
        bool EsAdministrador();

        bool ControlTotal();

        bool PermisosInsertar(string nombreObjeto);

        bool PermisosActualizar(string nombreObjeto);

        bool PermisosEliminar(string nombreObjeto);

        bool PermisosAcceso(string nombreObjeto);

        bool PermisosExportar(string nombreObjeto);

        bool PermisosImprimir(string nombreObjeto);

        /// <summary>
        /// Generic form of the six specific checks. The kind of check is chosen by TipoPermiso.
        /// </summary>
        bool Permisos(string nombreObjeto, TipoPermiso tipoPermiso);

        void SetGrupo(Grupo grupo);
    }

    public interface IPermissionSqliteService : IPermissionService
    {
        /// <summary>
        /// Loads a group by its Quatera id from local storage.
        /// </summary>
        Task<Grupo> GetGrupoFromIdQuatera(int idGrupoQuatera);
    }

    /// <summary>
    /// Representa las opciones que se pueden usar en las opciones de grupo, como un enum
    /// En esta versión se deben escribir los nombres de los tipos permisos a gestionar
    /// </summary>
    public enum TipoPermiso
    {
        /// <summary>
        /// The underlying values run 0 to 5 in declaration order. Reordering or inserting members
        /// changes them.
        /// </summary>
        Acceso, // Permiso de acceso
        Insertar,//Permiso para insertar
        Actualizar,// Permiso para actualizar
        Eliminar,// Permiso para eliminar
        Exportar,// Permiso para exportar
        Imprimir // Permiso para imprimir
    }

}
