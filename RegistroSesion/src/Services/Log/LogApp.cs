/*
 * Stores each log entry as a Models.Log row in SQLite. WriteLog overrides the LogManager member
 * and hands the record to the ISqliteService that the constructor resolved from the locator.
 */
using Rendara.XamarinLog;
using Rendara.XamarinLogBase;
using Rendara.XamarinSqlite;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using Newtonsoft.Json;
using RegistroSesion.Models;
using RegistroSesion.Services.WebService;
using System;


namespace RegistroSesion.Services.Log
{
    public class LogApp : LogManager, ILogManager
    {
        ISqliteService _sqliteService;

        /// <summary>
        /// The locator must already hold an ISqliteService when LogApp is constructed, because it
        /// is resolved once here and reused for every write.
        /// </summary>
        public LogApp():base()
        {
            _sqliteService = Rendara.XamarinViewModelsBase.Locator.Instance.Resolve<ISqliteService>();
        }

        public override void WriteLog(DateTime fecha, string level, string tag, string message)
        {
            // An exception thrown while building the row or starting the save is swallowed, so
            // that failure does not reach the caller.
            try
            {
                Models.Log log = new Models.Log()
                {
                    Date = fecha,
                    Level = level,
                    Tag = tag,
                    Message = message
                };
                _sqliteService.SaveItemAsync<Models.Log>(log);
            }
            catch (Exception)
            {

            }
        }
    }
}
