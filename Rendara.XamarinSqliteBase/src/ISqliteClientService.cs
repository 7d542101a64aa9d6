/*
 * Exposes an asynchronous SQLite connection and a path string for the data services.
 */
using SQLite;

namespace Rendara.XamarinSqliteBase
{
    public interface ISqliteClientService
    {
        SQLiteAsyncConnection GetConnection();
        string GetPath();
    }
}
