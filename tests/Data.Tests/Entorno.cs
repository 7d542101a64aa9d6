using System;
using System.IO;
using DeviceStub;
using RegistroSesion.Services.Locator;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using SQLite;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Data.Tests
{
    /// <summary>
    /// Once per run, as the app starts: Forms on this host, a temporary database file handed out
    /// through DependencyService as the phone's ISqliteClientService does, azurite as storage, the
    /// app's Locator registrations and its tables.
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
            new LocatorManager().ConfigLocator();
            Locator.Instance.Resolve<ISqliteDatabaseCreatorService>().CreateDatabaseAsync().Wait();
            return true;
        }

        class ClienteSqlite : ISqliteClientService
        {
            public SQLiteAsyncConnection GetConnection() => new SQLiteAsyncConnection(RutaBD, true);
            public string GetPath() => RutaBD;
        }
    }
}
