/*
 * Adds to the permission checks a lookup that reads a group from the SQLite service by its
 * IdQuatera value. The lookup does not change the held group, so callers pass the result to
 * SetGrupo themselves.
 */
using Rendara.XamarinLogBase;
using Rendara.XamarinPermissionServiceBase;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Rendara.XamarinPermissionService
{
    public class PermissionSqliteService : PermissionService, IPermissionSqliteService
    {
        private ISqliteService _sqliteService;

        public PermissionSqliteService(Grupo grupo = null) : base(grupo)
        {
            _sqliteService = Locator.Instance.Resolve<ISqliteService>();
        }

        public async Task<Grupo> GetGrupoFromIdQuatera(int idGrupoQuatera)
        {
            Grupo grupo = null;

            try
            {
                var grupos = await _sqliteService.GetItemsWithChildrenAsync<Grupo>(w => w.IdQuatera == idGrupoQuatera, true);
                // If several groups share the id, the first is returned. If none match, the result
                // is null.
                grupo = grupos.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so callers get null, the same as when no
                // group matches.
                LogService.WriteLogErr(typeof(PermissionSqliteService).ToString(), nameof(GetGrupoFromIdQuatera), ex);
            }

            return grupo;
        }
    }
}
