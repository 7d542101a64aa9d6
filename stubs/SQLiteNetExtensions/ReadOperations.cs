// Stand-in for SQLiteNetExtensions.Async (not served here): reading elements together with their
// [OneToMany] children and their [ManyToOne] row.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class ReadOperations
    {
        /// <summary>
        /// The element with the primary key (throws when there is none) and its children on every
        /// relation; when recursive, the children's own CascadeRead relations too.
        /// </summary>
        public static Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConnection conn, object pk, bool recursive = false) where T : new()
        {
            return Read(conn, c =>
            {
                var element = c.Get<T>(pk);
                LoadChildren(c, element, false, recursive);
                return element;
            });
        }

        /// <summary>
        /// The elements matching the filter (all when null), each with its children as in
        /// GetWithChildrenAsync.
        /// </summary>
        public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            return Read(conn, c =>
            {
                var elements = filter == null ? c.Table<T>().ToList() : c.Table<T>().Where(filter).ToList();
                foreach (var element in elements)
                    LoadChildren(c, element, false, recursive);
                return elements;
            });
        }

        static async Task<TResult> Read<TResult>(SQLiteAsyncConnection conn, Func<SQLiteConnection, TResult> read)
        {
            TResult result = default(TResult);
            await conn.RunInTransactionAsync(c => result = read(c)).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// This stub follows only OneToMany and ManyToOne relations; the library also reads
        /// OneToOne and ManyToMany relations, which are left unset here.
        /// </summary>
        static void LoadChildren(SQLiteConnection conn, object element, bool onlyCascadeRead, bool recursive)
        {
            var map = conn.GetMapping(element.GetType());
            if (map.PK == null)
                return;
            var key = map.PK.GetValue(element);
            foreach (var relation in OneToManyRelation.Of(element.GetType()))
            {
                if (onlyCascadeRead && !relation.Has(CascadeOperation.CascadeRead))
                    continue;
                var rows = relation.StoredChildren(conn, key);
                if (recursive)
                    foreach (var row in rows)
                        LoadChildren(conn, row, true, true);
                relation.SetChildren(element, rows);
            }
            foreach (var property in element.GetType().GetRuntimeProperties())
            {
                var attribute = property.GetCustomAttribute<ManyToOneAttribute>(true);
                if (attribute == null || (onlyCascadeRead && (attribute.CascadeOperations & CascadeOperation.CascadeRead) == 0))
                    continue;
                var foreignKey = element.GetType().GetRuntimeProperties().FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType == property.PropertyType);
                if (foreignKey != null)
                    property.SetValue(element, conn.Find(foreignKey.GetValue(element), conn.GetMapping(property.PropertyType)));
            }
        }
    }
}
