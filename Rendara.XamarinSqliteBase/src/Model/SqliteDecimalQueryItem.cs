/*
 * Row holder for raw queries that return a decimal value in a Result column.
 */
namespace Rendara.XamarinSqliteBase.Model
{
    public class SqliteDecimalQueryItem : SqliteQueryItem
    {
        public decimal Result { get; set; }
    }
}
