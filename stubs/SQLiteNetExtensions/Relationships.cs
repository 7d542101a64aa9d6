// Stand-in for SQLiteNetExtensions (not served here): how a [OneToMany] property of a type finds
// its child rows, shared by the read, write and delete operations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    /// <summary>
    /// One [OneToMany] property: the child type and the child's [ForeignKey] column pointing at
    /// the parent's type. A property that is not a List or array, or whose child type holds no
    /// such foreign key, has no rows to follow and is left alone.
    /// </summary>
    internal class OneToManyRelation
    {
        public PropertyInfo Property;
        public CascadeOperation Cascade;
        public Type ChildType;
        public PropertyInfo ForeignKey;

        public static List<OneToManyRelation> Of(Type type)
        {
            var relaciones = new List<OneToManyRelation>();
            foreach (var property in type.GetRuntimeProperties())
            {
                var attribute = property.GetCustomAttribute<OneToManyAttribute>(true);
                if (attribute == null)
                    continue;

                var childType = ElementType(property.PropertyType);
                var foreignKey = childType?.GetRuntimeProperties().FirstOrDefault(p =>
                    p.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType.IsAssignableFrom(type) == true);
                if (foreignKey == null)
                    continue;

                relaciones.Add(new OneToManyRelation
                {
                    Property = property,
                    Cascade = attribute.CascadeOperations,
                    ChildType = childType,
                    ForeignKey = foreignKey
                });
            }
            return relaciones;
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type))
                return type.GetGenericArguments()[0];
            return null;
        }

        public bool Has(CascadeOperation operation) => (Cascade & operation) == operation;

        /// <summary>
        /// The children held in memory by the parent (none when the property is null).
        /// </summary>
        public IEnumerable<object> Children(object parent)
        {
            return (Property.GetValue(parent) as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
        }

        /// <summary>
        /// The stored children of the parent whose primary key is parentKey.
        /// </summary>
        public List<object> StoredChildren(SQLiteConnection conn, object parentKey)
        {
            var map = conn.GetMapping(ChildType);
            var column = map.FindColumnWithPropertyName(ForeignKey.Name).Name;
            return conn.Query(map, $"select * from \"{map.TableName}\" where \"{column}\" = ?", parentKey);
        }

        /// <summary>
        /// Puts the rows read into the parent's property, as a List or an array of the child type.
        /// </summary>
        public void SetChildren(object parent, List<object> rows)
        {
            if (Property.PropertyType.IsArray)
            {
                var array = Array.CreateInstance(ChildType, rows.Count);
                for (int i = 0; i < rows.Count; i++)
                    array.SetValue(rows[i], i);
                Property.SetValue(parent, array);
            }
            else
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(ChildType));
                foreach (var row in rows)
                    list.Add(row);
                Property.SetValue(parent, list);
            }
        }
    }
}
