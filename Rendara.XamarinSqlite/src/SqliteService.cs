/*
 * Every operation takes SqliteDatabaseCreatorService.Mutex, a static AsyncLock that all instances
 * share. Nito's AsyncLock is not reentrant, so methods built on other methods call them one after
 * another, never while holding the lock. Collection saves lock once per item, so other operations
 * can run between items, and nothing here opens a transaction.
 */
using Rendara.XamarinSqliteBase;
using Rendara.XamarinSqliteBase.Model;
using SQLite;
using SQLiteNetExtensionsAsync.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rendara.XamarinSqlite
{
    /// <summary>
    /// Acceso a la base de datos local sobre la conexión del ISqliteClientService de la plataforma.
    /// Cada operación espera al cerrojo del creador de la base de datos, así no empieza mientras se
    /// crean las tablas. Un Id distinto de 0 es un registro ya guardado.
    /// </summary>
    public class SqliteService : ISqliteService
    {
        /// <summary>
        /// The connection is taken once, at construction.
        /// </summary>
        private readonly SQLiteAsyncConnection _sqlCon;

        /// <summary>
        /// An ISqliteClientService must be registered with DependencyService before this runs.
        /// </summary>
        public SqliteService()
        {
            _sqlCon = DependencyService.Get<ISqliteClientService>().GetConnection();
        }

        #region Save

        /// <summary>
        /// The result is sqlite-net's count of affected rows. Id 0 inserts; Id 5 updates, and if no
        /// row 5 exists, nothing is written and 0 is returned.
        /// </summary>
        public async Task<int> SaveItemAsync<T>(T item) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                return item.Id != 0 ? await _sqlCon.UpdateAsync(item) : await _sqlCon.InsertAsync(item);
        }

        /// <summary>
        /// If one item fails, the items before it stay saved. An empty sequence does nothing.
        /// </summary>
        public async Task SaveItemsAsync<T>(IEnumerable<T> items) where T : SqliteBaseItem, new()
        {
            foreach (var item in items)
                await SaveItemAsync(item);
        }

        /// <summary>
        /// Unlike SaveItemAsync, a nonzero Id with no matching row is inserted here, because
        /// InsertOrReplace is used.
        /// </summary>
        public async Task<int> SaveItemWithChildrenAsync<T>(T item, bool recursive = false) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                return item.Id != 0 ? await _sqlCon.InsertOrReplaceWithChildrenAsync(item, recursive) : await _sqlCon.InsertWithChildrenAsync(item, recursive);
        }

        public async Task SaveItemsWithChildrenAsync<T>(IEnumerable<T> items, bool recursive = false) where T : SqliteBaseItem, new()
        {
            foreach (var item in items)
                await SaveItemWithChildrenAsync(item, recursive);
        }

        /// <summary>
        /// The args fill the query's positional parameters in order.
        /// </summary>
        public async Task ExecuteQueryAsync(string query, object[] args)
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                await _sqlCon.ExecuteAsync(query, args);
        }

        public Task ExecuteQueryAsync(string query)
        {
            return ExecuteQueryAsync(query, new object[0]);
        }

        #endregion

        #region Gets

        /// <summary>
        /// sqlite-net maps the result columns to T's properties by name.
        /// </summary>
        public async Task<List<T>> QueryAsync<T>(string query, object[] args) where T : SqliteQueryItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                return await _sqlCon.QueryAsync<T>(query, args);
        }

        public Task<List<T>> QueryAsync<T>(string query) where T : SqliteQueryItem, new()
        {
            return QueryAsync<T>(query, new object[0]);
        }

        /// <summary>
        /// A null filter returns the whole table; otherwise sqlite-net translates the filter into a
        /// WHERE clause.
        /// </summary>
        public async Task<List<T>> GetItemsAsync<T>(Expression<Func<T, bool>> filter = null) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                return filter == null ? await _sqlCon.Table<T>().ToListAsync() : await _sqlCon.Table<T>().Where(filter).ToListAsync();
        }

        /// <summary>
        /// The filter is passed through as it is, null included.
        /// </summary>
        public async Task<List<T>> GetItemsWithChildrenAsync<T>(Expression<Func<T, bool>> filter = null, bool recursive = false) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                return await _sqlCon.GetAllWithChildrenAsync(filter, recursive);
        }

        public async Task<T> GetItemWithChildrenAsync<T>(int id, bool recursive = false) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                return await _sqlCon.GetWithChildrenAsync<T>(id, recursive);
        }

        #endregion

        #region Delete

        public async Task DeleteItemAsync<T>(int id) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                await _sqlCon.DeleteAsync<T>(id);
        }

        public async Task DeleteItemAsync<T>(T item) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                await _sqlCon.DeleteAsync(item);
        }

        /// <summary>
        /// The keys are objects so any key type fits. The lock is held across the whole loop,
        /// unlike SaveItemsAsync.
        /// </summary>
        public async Task DeleteItemsAsync<T>(IEnumerable<object> ids) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                foreach (var id in ids)
                    await _sqlCon.DeleteAsync<T>(id);
        }

        /// <summary>
        /// Cast&lt;object&gt; adapts the items to DeleteAllAsync's signature. recursive also
        /// deletes their children.
        /// </summary>
        public async Task DeleteItemsAsync<T>(IEnumerable<T> items, bool recursive = false) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                await _sqlCon.DeleteAllAsync(items.Cast<object>(), recursive);
        }

        /// <summary>
        /// The read and the delete each take the lock separately, so rows added in between are not
        /// deleted.
        /// </summary>
        public async Task DeleteItemsAsync<T>(Expression<Func<T, bool>> filter = null, bool recursive = false) where T : SqliteBaseItem, new()
        {
            await DeleteItemsAsync(await GetItemsAsync(filter), recursive);
        }

        /// <summary>
        /// Every row is loaded into memory before it is deleted.
        /// </summary>
        public async Task DeleteAllAsync<T>(bool recursive = false) where T : SqliteBaseItem, new()
        {
            await DeleteItemsAsync(await GetItemsAsync<T>(), recursive);
        }

        #endregion

        #region Others

        public async Task<int> CountAllAsync<T>() where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                return await _sqlCon.Table<T>().CountAsync();
        }

        /// <summary>
        /// This always uses insert-or-replace, whatever the Id.
        /// </summary>
        public async Task<int> InsertOrReplaceItemWithChildrenAsync<T>(T item, bool recursive = false) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                return await _sqlCon.InsertOrReplaceWithChildrenAsync(item, recursive);
        }

        /// <summary>
        /// All items go in one call under one lock, unlike SaveItemsWithChildrenAsync.
        /// </summary>
        public async Task InsertOrReplaceItemsWithChildrenAsync<T>(IEnumerable<T> items, bool recursive = false) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
                await _sqlCon.InsertOrReplaceAllWithChildrenAsync(items, recursive);
        }

        #endregion
    }
}
