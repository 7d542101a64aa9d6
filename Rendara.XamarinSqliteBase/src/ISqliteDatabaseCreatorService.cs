/*
 * Contract for a single awaitable, parameterless step that creates the database.
 */
using System.Threading.Tasks;

namespace Rendara.XamarinSqliteBase
{
    public interface ISqliteDatabaseCreatorService
    {
        Task CreateDatabaseAsync();
    }
}
