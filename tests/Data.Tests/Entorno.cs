using System;
using System.IO;
using DeviceStub;
using Rendara.XamarinLog;
using Rendara.XamarinLogBase;
using Rendara.XamarinPermissionService;
using Rendara.XamarinPermissionServiceBase;
using Rendara.XamarinSqlite;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using SQLite;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Data.Tests
{
    /// <summary>
    /// Once per run: Forms on this host, a temporary database file handed out through
    /// DependencyService as the phone's ISqliteClientService does, azurite as storage, and the
    /// services registered in Locator.Instance.
    /// </summary>
    static class Entorno
    {
        static readonly Lazy<bool> _iniciado = new Lazy<bool>(Iniciar);
        public static readonly string RutaBD = Path.Combine(Path.GetTempPath(), $"datatests-{Guid.NewGuid():N}.db3");

        public static void Init() => _ = _iniciado.Value;

        static bool Iniciar()
        {
            FormsHost.Init();
            DependencyService.Register<ISqliteClientService, ClienteSqlite>();
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("RENDARA_STORAGE")))
                Environment.SetEnvironmentVariable("RENDARA_STORAGE", "UseDevelopmentStorage=true");
            Locator.Instance.Register<ILogManager, LogPrueba>();
            Locator.Instance.Register<ISqliteService, SqliteService>();
            Locator.Instance.Register<IPermissionSqliteService, PermissionSqliteService>();
            Locator.Instance.Buid();
            return true;
        }

        class ClienteSqlite : ISqliteClientService
        {
            public SQLiteAsyncConnection GetConnection() => new SQLiteAsyncConnection(RutaBD, true);
            public string GetPath() => RutaBD;
        }

        class LogPrueba : LogManager
        {
            public override void WriteLog(DateTime fecha, string level, string tag, string message) { }
        }
    }
}
