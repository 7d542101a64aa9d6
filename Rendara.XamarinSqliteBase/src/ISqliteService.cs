/*
 * Declares the asynchronous data-access contract used across the app. Entity operations are
 * constrained to SqliteBaseItem, which carries an auto-increment integer Id. Raw SQL queries only
 * require SqliteQueryItem, so their rows can land in key-less holders such as SqliteIntQueryItem
 * or SqliteDecimalQueryItem. Every member returns a Task, so callers must await each operation.
 */
using Rendara.XamarinSqliteBase.Model;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Rendara.XamarinSqliteBase
{
    public interface ISqliteService
    {
        // Save
        Task<int> SaveItemAsync<T>(T item) where T : SqliteBaseItem, new();
        Task SaveItemsAsync<T>(IEnumerable<T> items) where T : SqliteBaseItem, new();
        /// <summary>
        /// Child handling is opt-in: recursive defaults to false, so callers pass true to go deeper
        /// than the first level of children.
        /// </summary>
        Task<int> SaveItemWithChildrenAsync<T>(T item, bool recursive = false) where T : SqliteBaseItem, new();
        Task SaveItemsWithChildrenAsync<T>(IEnumerable<T> items, bool recursive = false) where T : SqliteBaseItem, new();

        // Another way of Save
        Task ExecuteQueryAsync(string query, object[] args);
        Task ExecuteQueryAsync(string query);

        // Gets
        Task<List<T>> QueryAsync<T>(string query, object[] args) where T : SqliteQueryItem, new();
        Task<List<T>> QueryAsync<T>(string query) where T : SqliteQueryItem, new();
        Task<List<T>> GetItemsAsync<T>(Expression<Func<T, bool>> filter = null) where T : SqliteBaseItem, new();
        Task<List<T>> GetItemsWithChildrenAsync<T>(Expression<Func<T, bool>> filter = null, bool recursive = false) where T : SqliteBaseItem, new();
        /// <summary>
        /// The id is matched against SqliteBaseItem.Id, the table's primary key.
        /// </summary>
        Task<T> GetItemWithChildrenAsync<T>(int id, bool recursive = false) where T : SqliteBaseItem, new();

        // Delete
        Task DeleteItemAsync<T>(int id) where T : SqliteBaseItem, new();
        Task DeleteItemAsync<T>(T item) where T : SqliteBaseItem, new();
        /// <summary>
        /// Keys are passed as plain objects rather than ints, so each must match the primary key's
        /// type.
        /// </summary>
        Task DeleteItemsAsync<T>(IEnumerable<object> ids) where T : SqliteBaseItem, new();
        Task DeleteItemsAsync<T>(IEnumerable<T> items, bool recursive = false) where T : SqliteBaseItem, new();
        Task DeleteItemsAsync<T>(Expression<Func<T, bool>> filter = null, bool recursive = false) where T : SqliteBaseItem, new();
        Task DeleteAllAsync<T>(bool recursive = false) where T : SqliteBaseItem, new();

        // Others
        Task<int> CountAllAsync<T>() where T : SqliteBaseItem, new();
        Task<int> InsertOrReplaceItemWithChildrenAsync<T>(T item, bool recursive = false) where T : SqliteBaseItem, new();
        Task InsertOrReplaceItemsWithChildrenAsync<T>(IEnumerable<T> items, bool recursive = false) where T : SqliteBaseItem, new();
    }
}
