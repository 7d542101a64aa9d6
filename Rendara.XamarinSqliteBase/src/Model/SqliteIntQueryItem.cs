/*
 * Row holder for raw queries that return an int value in a Result column.
 */
namespace Rendara.XamarinSqliteBase.Model
{
    public class SqliteIntQueryItem : SqliteQueryItem
    {
        public int Result { get; set; }
    }
}
