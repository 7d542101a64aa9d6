/*
 * Answers permission questions for one group held in a field. Administrators get every permission.
 * Otherwise the group's option whose object name matches decides the requested kind, and an object
 * with no matching option falls back to the group's full-control flag. SetGrupo can replace the
 * group at any time, and every check reads the current one. The per-kind methods all route through
 * Permisos. A null group yields false from every check.
 */
using Rendara.XamarinLogBase;
using Rendara.XamarinPermissionServiceBase;
using Rendara.XamarinViewModelsBase;
using System.Linq;

namespace Rendara.XamarinPermissionService
{
    public class PermissionService : IPermissionService
    {
        private Grupo _grupo;
        protected ILogManager LogService;

        public PermissionService(Grupo grupo)
        {
            _grupo = grupo;
            // The logger is resolved once at construction and is also used by the derived SQLite
            // service.
            LogService = Locator.Instance.Resolve<ILogManager>();
        }

        public void SetGrupo(Grupo grupo)
        {
            _grupo = grupo;
        }

        public bool EsAdministrador()
        {
            return _grupo?.GrupoAdministrador ?? false;
        }

        public bool ControlTotal()
        {
            return _grupo?.ControlTotal ?? false;
        }

        public bool Permisos(string nombreObjeto, TipoPermiso tipoPermiso)
        {
            var permiso = false;

            // Administrator status is checked before any option, so even an option that denies the
            // requested kind is ignored.
            if (EsAdministrador())
                permiso = true;
            else
            {
                // Only the first option whose name equals nombreObjeto exactly (case-sensitive)
                // counts, and later duplicates are ignored. A null option list behaves like no
                // match.
                var grupoOption = _grupo?.GrupoOpciones?.FirstOrDefault(w => w.NombreObjeto == nombreObjeto);

                if (grupoOption == null)
                {
                    // The fallback applies only when a group exists. For example, a group with
                    // ControlTotal true and no option named "X" gets true for every kind on "X".
                    if (_grupo != null)
                        permiso = ControlTotal();
                }
                else
                {
                    // A kind not listed here leaves the result false.
                    switch (tipoPermiso)
                    {
                        case TipoPermiso.Acceso:
                            permiso = grupoOption.Permitir;
                            break;
                        case TipoPermiso.Insertar:
                            permiso = grupoOption.Insertar;
                            break;
                        case TipoPermiso.Actualizar:
                            permiso = grupoOption.Actualizar;
                            break;
                        case TipoPermiso.Eliminar:
                            permiso = grupoOption.Eliminar;
                            break;
                        case TipoPermiso.Exportar:
                            // Exportar and Imprimir are nullable on the option, and an unset value
                            // means denied.
                            permiso = grupoOption.Exportar ?? false;
                            break;
                        case TipoPermiso.Imprimir:
                            permiso = grupoOption.Imprimir ?? false;
                            break;
                    }
                }
            }

            return permiso;
        }

        public bool PermisosInsertar(string nombreObjeto)
        {
            return Permisos(nombreObjeto, TipoPermiso.Insertar);
        }

        public bool PermisosActualizar(string nombreObjeto)
        {
            return Permisos(nombreObjeto, TipoPermiso.Actualizar);
        }

        public bool PermisosEliminar(string nombreObjeto)
        {
            return Permisos(nombreObjeto, TipoPermiso.Eliminar);
        }

        public bool PermisosAcceso(string nombreObjeto)
        {
            return Permisos(nombreObjeto, TipoPermiso.Acceso);
        }

        public bool PermisosExportar(string nombreObjeto)
        {
            return Permisos(nombreObjeto, TipoPermiso.Exportar);
        }

        public bool PermisosImprimir(string nombreObjeto)
        {
            return Permisos(nombreObjeto, TipoPermiso.Imprimir);
        }
    }
}
