/*
 * Gives shared code a SQLite database location and a fresh async connection per GetConnection
 * call. The database file is sesionDatabase.db in the app's personal folder.
 */
using Xamarin.Essentials;
using Rendara.XamarinSqliteBase;
using SQLite;
using System;
using System.IO;

namespace RegistroSesion.Droid.Services
{
    public class SQLiteClient : ISqliteClientService
    {
        /// <summary>
        /// In sqlite-net, the true argument stores DateTime values as ticks.
        /// </summary>
        public SQLiteAsyncConnection GetConnection() => new SQLiteAsyncConnection(GetPath(), true);

        public string GetPath()
        {
            var databaseName = "sesionDatabase.db";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), databaseName);
        }
    }
}
