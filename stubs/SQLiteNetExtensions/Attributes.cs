// Stand-in for SQLiteNetExtensions (not served here): the relationship attributes the models use.
// A relationship property is skipped by SQLite-net as a column (the attribute is an Ignore), and
// the WithChildren operations (WriteOperations / ReadOperations) follow it to the child rows.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// Which operations carry from a parent to its children.
    /// </summary>
    [Flags]
    public enum CascadeOperation
    {
        CascadeRead = 1 << 1,
        CascadeInsert = 1 << 2,
        CascadeDelete = 1 << 3,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    /// <summary>
    /// The children (a List or an array of the child type) are the rows whose [ForeignKey] to the
    /// parent's type holds the parent's primary key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    /// <summary>
    /// The one row (of the property's type) whose primary key this element's [ForeignKey] to that
    /// type holds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToOneAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    /// <summary>
    /// Marks the column that holds the primary key of a row of ForeignType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; private set; }
    }
}
