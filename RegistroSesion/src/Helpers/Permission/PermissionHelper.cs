/*
 * Decides whether the current user may access, insert, update or delete in one named dialog, using
 * the global permission group. Admin rights pass every check. Otherwise the first option whose
 * name matches the dialog, ignoring case, supplies the flag for the permission type asked. A
 * missing group, dialog name or option gives false, so permissions must already be loaded into
 * GlobalValues.
 */
using Rendara.XamarinPermissionServiceBase;
using RegistroSesion.Models;
using System.Linq;

namespace RegistroSesion.Helpers.Permission
{
    public class PermissionHelper
    {
        #region PROPERTIES
        public string DialogName { get; set; }
        #endregion

        #region CONSTRUCTORS

        public PermissionHelper(string dialogName)
        {
            this.DialogName = dialogName;
        }
        #endregion

        public bool HasPermission(TipoPermiso tipoPermiso)
        {
            if(this.HasAdminPermission())
            {
                return true;
            }

            // Reached only without admin rights. With no dialog name, no option can match.
            if(string.IsNullOrEmpty(this.DialogName))
            {
                return false;
            }

            if (GlobalValues.GrupoPermisos != null)
            {
                // Only the first case-insensitive match is used, so later options with a duplicate
                // name are never consulted.
                var permissionDialog = GlobalValues.GrupoPermisos.GrupoOpciones?.FirstOrDefault(o => o.NombreObjeto.ToLower() == this.DialogName.ToLower());
                
                if(permissionDialog != null)
                {
                    switch (tipoPermiso)
                    {
                        case TipoPermiso.Acceso:
                            return permissionDialog.Permitir;
                        case TipoPermiso.Insertar:
                            return permissionDialog.Insertar;
                        case TipoPermiso.Actualizar:
                            return permissionDialog.Actualizar;
                        case TipoPermiso.Eliminar:
                            return permissionDialog.Eliminar;
                    }
                }
            }

            // Also reached for any permission type the switch does not list.
            return false;
        }


        public bool HasAdminPermission()
        {
            if(GlobalValues.EsAdministrador)
            {
                return true;
            }

            // This check comes after EsAdministrador, so a global administrator passes even
            // without a dialog name, while group-level control still needs one.
            if (string.IsNullOrEmpty(this.DialogName))
            {
                return false;
            }

            if(GlobalValues.GrupoPermisos != null)
            {
                if(GlobalValues.GrupoPermisos.ControlTotal || GlobalValues.GrupoPermisos.GrupoAdministrador == true)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
