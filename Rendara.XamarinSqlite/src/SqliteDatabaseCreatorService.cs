using Nito.AsyncEx;
using Rendara.XamarinSqliteBase;
using SQLite;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rendara.XamarinSqlite
{
    /// <summary>
    /// Base de los creadores de la base de datos de cada aplicación: la conexión que da el
    /// ISqliteClientService de la plataforma y el cerrojo bajo el que se crean las tablas, el
    /// mismo que toma SqliteService, así nada lee ni escribe mientras se crean.
    /// </summary>
    public class SqliteDatabaseCreatorService : ISqliteDatabaseCreatorService
    {
        #region Propiedades

        public static AsyncLock Mutex { get; } = new AsyncLock();

        protected SQLiteAsyncConnection SqlCon;

        #endregion

        public SqliteDatabaseCreatorService()
        {
            SqlCon = DependencyService.Get<ISqliteClientService>().GetConnection();
        }

        #region Métodos públicos

        /// <summary>
        /// Cada aplicación crea aquí sus tablas; la base no tiene ninguna.
        /// </summary>
        public virtual Task CreateDatabaseAsync()
        {
            return Task.CompletedTask;
        }

        #endregion
    }
}
