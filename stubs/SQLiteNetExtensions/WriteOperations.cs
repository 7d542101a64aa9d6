// Stand-in for SQLiteNetExtensions.Async (not served here): inserting and deleting an element
// together with its [OneToMany] children.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class WriteOperations
    {
        /// <summary>
        /// Inserts the element, then its children on every CascadeInsert relation, each with its
        /// foreign key set to the element's new key (with their own children when recursive).
        /// Gives the rows written for the element itself.
        /// </summary>
        public static Task<int> InsertWithChildrenAsync(this SQLiteAsyncConnection conn, object element, bool recursive = false)
        {
            return Write(conn, c => InsertTree(c, element, false, recursive));
        }

        /// <summary>
        /// Like InsertWithChildrenAsync, but a row with the same primary key is replaced; children
        /// the element no longer holds are detached from it (foreign key set to null).
        /// </summary>
        public static Task<int> InsertOrReplaceWithChildrenAsync(this SQLiteAsyncConnection conn, object element, bool recursive = false)
        {
            return Write(conn, c => InsertTree(c, element, true, recursive));
        }

        public static Task<int> InsertOrReplaceAllWithChildrenAsync(this SQLiteAsyncConnection conn, IEnumerable elements, bool recursive = false)
        {
            return Write(conn, c => elements.Cast<object>().Sum(e => InsertTree(c, e, true, recursive)));
        }

        /// <summary>
        /// Deletes the elements; when recursive, first their stored children on every CascadeDelete
        /// relation (and theirs).
        /// </summary>
        public static Task<int> DeleteAllAsync(this SQLiteAsyncConnection conn, IEnumerable<object> elements, bool recursive = false)
        {
            return Write(conn, c => elements.Sum(e => DeleteTree(c, e, recursive)));
        }

        static async Task<int> Write(SQLiteAsyncConnection conn, System.Func<SQLiteConnection, int> action)
        {
            int rows = 0;
            await conn.RunInTransactionAsync(c => rows = action(c)).ConfigureAwait(false);
            return rows;
        }

        static int InsertTree(SQLiteConnection conn, object element, bool replace, bool recursive, bool withChildren = true)
        {
            var map = conn.GetMapping(element.GetType());
            // An AutoIncrement key still at 0 means the row is not stored yet: it is inserted and
            // takes a new key instead of replacing row 0.
            bool nuevo = map.PK == null || (map.PK.IsAutoInc && System.Convert.ToInt64(map.PK.GetValue(element)) == 0);
            int rows = replace && !nuevo ? conn.InsertOrReplace(element) : conn.Insert(element);
            if (!withChildren || map.PK == null)
                return rows;

            var key = map.PK.GetValue(element);
            foreach (var relation in OneToManyRelation.Of(element.GetType()).Where(r => r.Has(CascadeOperation.CascadeInsert)))
            {
                var children = relation.Children(element).ToList();
                foreach (var child in children)
                {
                    relation.ForeignKey.SetValue(child, key);
                    InsertTree(conn, child, replace, recursive, recursive);
                }
                if (replace && !nuevo)
                    Detach(conn, relation, key, children);
            }
            return rows;
        }

        static void Detach(SQLiteConnection conn, OneToManyRelation relation, object key, List<object> children)
        {
            var map = conn.GetMapping(relation.ChildType);
            if (map.PK == null)
                return;
            var column = map.FindColumnWithPropertyName(relation.ForeignKey.Name).Name;
            var keys = children.Select(c => map.PK.GetValue(c)).ToList();
            var sql = $"update \"{map.TableName}\" set \"{column}\" = null where \"{column}\" = ?";
            if (keys.Count > 0)
                sql += $" and \"{map.PK.Name}\" not in ({string.Join(",", keys.Select(k => "?"))})";
            conn.Execute(sql, new[] { key }.Concat(keys).ToArray());
        }

        static int DeleteTree(SQLiteConnection conn, object element, bool recursive)
        {
            var map = conn.GetMapping(element.GetType());
            if (recursive && map.PK != null)
            {
                var key = map.PK.GetValue(element);
                foreach (var relation in OneToManyRelation.Of(element.GetType()).Where(r => r.Has(CascadeOperation.CascadeDelete)))
                    foreach (var child in relation.StoredChildren(conn, key))
                        DeleteTree(conn, child, true);
            }
            return conn.Delete(element);
        }
    }
}
