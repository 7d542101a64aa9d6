/*
 * Runs the resolved ISqliteService against the app's database. It checks that the app's tables
 * exist, that single rows are saved and updated, and that counts agree between the helper and raw
 * SQL. It also saves, loads, filters, replaces and deletes a UsuariosSesiones with its task and
 * incident children. The tests share one database file, so each test either clears its table first
 * or tags its rows with a fresh GUID and filters on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RegistroSesion.Models;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinSqliteBase.Model;
using Rendara.XamarinViewModelsBase;
using Xunit;

namespace Data.Tests
{
    /// <summary>
    /// SqliteService as the app resolves it, over the temporary database file, on the app's tables
    /// (made at start by SqliteDatabaseCreatorServiceApp, as App does).
    /// </summary>
    public class SqliteTests
    {
        readonly ISqliteService _sqlite;

        public SqliteTests()
        {
            Entorno.Init();
            _sqlite = Locator.Instance.Resolve<ISqliteService>();
        }

        /// <summary>
        /// Receives one column of a raw query; the SQL aliases sqlite_master's name column to Name
        /// so that it maps here.
        /// </summary>
        class Tabla : SqliteQueryItem
        {
            public string Name { get; set; }
        }

        static UsuariosSesiones NuevaSesion(string guid) => new UsuariosSesiones
        {
            GuidUsuarioSesion = guid,
            Inicio = new DateTime(2024, 5, 6, 8, 0, 0),
            UsuarioSesionesTarea = new List<UsuariosSesionesTarea> { new UsuariosSesionesTarea { IdTarea = 1 }, new UsuariosSesionesTarea { IdTarea = 2, RutaImagen = "foto.png" } },
            UsuarioSesionIncidencias = new List<UsuariosSesionesIncidencia> { new UsuariosSesionesIncidencia { IdIncidenciaSesion = 9 } }
        };

        [Fact]
        public async Task El_creador_de_la_aplicacion_crea_sus_tablas()
        {
            var tablas = await _sqlite.QueryAsync<Tabla>("select name as Name from sqlite_master where type = ?", new object[] { "table" });

            // The check uses a subset rather than equality, so extra tables in the file do not
            // fail the test.
            Assert.Subset(tablas.Select(t => t.Name).ToHashSet(), new HashSet<string> { "Credenciales", "Log", "UsuariosSesiones", "UsuariosSesionesTarea",
                "Tareas", "UsuariosSesionesIncidencia", "IncidenciasSesiones", "Personas", "OpcionesUsuario" });
        }

        [Fact]
        public async Task Guarda_actualiza_filtra_y_cuenta()
        {
            await _sqlite.DeleteAllAsync<Credenciales>();
            var ana = new Credenciales { Usuario = "ana" };
            // Both rows are inserted and get their Ids. Saving ana again after changing Token
            // updates that row, and the expected 1 is the count of rows changed.
            await _sqlite.SaveItemsAsync(new[] { ana, new Credenciales { Usuario = "luis" } });
            ana.Token = "t1";
            Assert.Equal(1, await _sqlite.SaveItemAsync(ana));

            var leida = Assert.Single(await _sqlite.GetItemsAsync<Credenciales>(c => c.Usuario == "ana"));
            Assert.Equal((ana.Id, "t1"), (leida.Id, leida.Token));
            Assert.Equal(2, await _sqlite.CountAllAsync<Credenciales>());
            // The raw count is aliased to Result so that it maps onto SqliteIntQueryItem.
            Assert.Equal(2, Assert.Single(await _sqlite.QueryAsync<SqliteIntQueryItem>("select count(*) as Result from Credenciales")).Result);
        }

        [Fact]
        public async Task Guarda_lee_y_borra_una_sesion_con_sus_hijos()
        {
            var sesion = NuevaSesion(Guid.NewGuid().ToString());
            // A recursive save sets the session's Id and copies it into each child's
            // IdUsuarioSesion, which the asserts below check.
            Assert.NotEqual(0, await _sqlite.SaveItemWithChildrenAsync(sesion, true));

            var leida = await _sqlite.GetItemWithChildrenAsync<UsuariosSesiones>(sesion.Id, true);
            Assert.Equal(new[] { 1, 2 }, leida.UsuarioSesionesTarea.Select(t => t.IdTarea).OrderBy(i => i));
            Assert.All(leida.UsuarioSesionesTarea, t => Assert.Equal(sesion.Id, t.IdUsuarioSesion));
            Assert.Equal(9, Assert.Single(leida.UsuarioSesionIncidencias).IdIncidenciaSesion);
            var filtradas = await _sqlite.GetItemsWithChildrenAsync<UsuariosSesiones>(s => s.GuidUsuarioSesion == sesion.GuidUsuarioSesion);
            Assert.Equal(2, Assert.Single(filtradas).UsuarioSesionesTarea.Count);

            // The recursive flag also deletes the children, which is why both child tables are
            // empty afterwards.
            await _sqlite.DeleteItemsAsync<UsuariosSesiones>(s => s.GuidUsuarioSesion == sesion.GuidUsuarioSesion, true);
            Assert.Empty(await _sqlite.GetItemsAsync<UsuariosSesiones>(s => s.Id == sesion.Id));
            Assert.Empty(await _sqlite.GetItemsAsync<UsuariosSesionesTarea>(t => t.IdUsuarioSesion == sesion.Id));
            Assert.Empty(await _sqlite.GetItemsAsync<UsuariosSesionesIncidencia>(i => i.IdUsuarioSesion == sesion.Id));
        }

        [Fact]
        public async Task InsertOrReplace_sustituye_la_fila_con_el_mismo_id()
        {
            var sesion = NuevaSesion(Guid.NewGuid().ToString());
            await _sqlite.SaveItemWithChildrenAsync(sesion, true);
            var cambiada = NuevaSesion(sesion.GuidUsuarioSesion);
            // Reusing the saved Id makes the call replace that row instead of adding one. The
            // child list is replaced as well, so only task 3 comes back.
            cambiada.Id = sesion.Id;
            cambiada.Observaciones = "cambiada";
            cambiada.UsuarioSesionesTarea = new List<UsuariosSesionesTarea> { new UsuariosSesionesTarea { IdTarea = 3 } };

            await _sqlite.InsertOrReplaceItemWithChildrenAsync(cambiada, true);

            // Filtering by the GUID returns a single session, which shows that no second row was
            // added.
            var leida = Assert.Single(await _sqlite.GetItemsWithChildrenAsync<UsuariosSesiones>(s => s.GuidUsuarioSesion == sesion.GuidUsuarioSesion));
            Assert.Equal((sesion.Id, "cambiada"), (leida.Id, leida.Observaciones));
            Assert.Equal(3, Assert.Single(leida.UsuarioSesionesTarea).IdTarea);
        }
    }
}
