/*
 * Creates the app's SQLite tables on the connection inherited from SqliteDatabaseCreatorService.
 * It holds that base class's Mutex for the whole run, so concurrent calls do not overlap, and it
 * switches the connection to write-ahead logging before releasing the lock.
 */
using Rendara.XamarinSqlite;
using Rendara.XamarinSqliteBase;
using MoreLinq.Experimental;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using System;
using System.Threading.Tasks;


namespace RegistroSesion.Services.SqliteCreatorService
{
    public class SqliteDatabaseCreatorServiceApp : SqliteDatabaseCreatorService, ISqliteDatabaseCreatorService
    {
        public override async Task CreateDatabaseAsync() // CREAR TABLAS
        {
            // The lock is released only after table creation and the write-ahead logging call have
            // both finished.
            using (await Mutex.LockAsync().ConfigureAwait(false))
            {
                // Tables are created one after another. If one fails, the exception is logged and
                // the remaining tables are skipped, but write-ahead logging is still enabled
                // below.
                try
                {
                    await SqlCon.CreateTableAsync<Credenciales>().ConfigureAwait(false);
                    await SqlCon.CreateTableAsync<Models.Log>().ConfigureAwait(false);
                    await SqlCon.CreateTableAsync<UsuariosSesiones>().ConfigureAwait(false);
                    await SqlCon.CreateTableAsync<UsuariosSesionesTarea>().ConfigureAwait(false);
                    await SqlCon.CreateTableAsync<Tareas>().ConfigureAwait(false);
                    await SqlCon.CreateTableAsync<UsuariosSesionesIncidencia>().ConfigureAwait(false);
                    await SqlCon.CreateTableAsync<IncidenciasSesiones>().ConfigureAwait(false);
                    await SqlCon.CreateTableAsync<Personas>().ConfigureAwait(false);
                    await SqlCon.CreateTableAsync<OpcionesUsuario>().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    GlobalValues.LOG.WriteLogErr(typeof(SqliteDatabaseCreatorServiceApp).ToString(), nameof(CreateDatabaseAsync), ex);
                }
                await SqlCon.EnableWriteAheadLoggingAsync();
            }
        }
    }
}
