/*
 * Tests PermissionService's precedence rules and how it loads a stored group. NuevoGrupo builds a
 * group with one option for the product dialog: it allows access and printing, denies inserting
 * and leaves exporting null. Each case gives a group to the service and asks about an object name
 * and a permission type. The last test saves a group with its option to the shared database file,
 * then reads it back by IdQuatera through the resolved IPermissionSqliteService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Rendara.XamarinPermissionService;
using Rendara.XamarinPermissionServiceBase;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using SQLite;
using Xunit;

namespace Data.Tests
{
    public class PermisosTests
    {
        public PermisosTests() => Entorno.Init();

        static Grupo NuevoGrupo(bool? administrador, bool controlTotal) => new Grupo
        {
            GrupoAdministrador = administrador,
            ControlTotal = controlTotal,
            GrupoOpciones = new List<GrupoOpcion>
            {
                new GrupoOpcion { NombreObjeto = NombreDialogoPermiso.DlgProducto, Permitir = true, Insertar = false, Exportar = null, Imprimir = true }
            }
        };

        /// <summary>
        /// Each row gives the administrator flag, ControlTotal, object name, permission type and
        /// expected answer. A null administrator flag acts as not administrator. The lowercase name
        /// finds no option, so the answer falls back to ControlTotal.
        /// </summary>
        [Theory]
        // Administrador: todo, aunque la opción lo niegue.
        [InlineData(true, false, "ProductosServicio", TipoPermiso.Insertar, true)]
        // Opción que coincide: manda su valor, también sobre ControlTotal; Exportar null niega.
        [InlineData(false, true, "ProductosServicio", TipoPermiso.Insertar, false)]
        [InlineData(null, false, "ProductosServicio", TipoPermiso.Acceso, true)]
        [InlineData(false, true, "ProductosServicio", TipoPermiso.Exportar, false)]
        // Sin opción para el objeto (la comparación distingue mayúsculas): ControlTotal.
        [InlineData(false, true, "productosservicio", TipoPermiso.Eliminar, true)]
        [InlineData(false, false, "Cuenta", TipoPermiso.Acceso, false)]
        public void Permisos_siguen_la_precedencia(bool? administrador, bool controlTotal, string objeto, TipoPermiso tipo, bool esperado)
        {
            var servicio = new PermissionService(NuevoGrupo(administrador, controlTotal));

            Assert.Equal(esperado, servicio.Permisos(objeto, tipo));
        }

        [Fact]
        public void Sin_grupo_no_hay_permisos()
        {
            // With no group every check is denied; SetGrupo swaps in the group that later checks
            // use.
            var servicio = new PermissionService(null);

            Assert.False(servicio.PermisosAcceso("Cuenta"));
            servicio.SetGrupo(NuevoGrupo(true, false));
            Assert.True(servicio.PermisosAcceso("Cuenta"));
        }

        [Fact]
        public async Task GetGrupoFromIdQuatera_carga_el_grupo_guardado_con_sus_opciones()
        {
            var conexion = new SQLiteAsyncConnection(Entorno.RutaBD, true);
            // The tables must exist before saving; the second argument is sqlite-net's
            // store-dates-as-ticks flag.
            await conexion.CreateTablesAsync<Grupo, GrupoOpcion>();
            var grupo = NuevoGrupo(false, false);
            grupo.IdQuatera = 4711;
            await Locator.Instance.Resolve<ISqliteService>().SaveItemWithChildrenAsync(grupo, true);

            // Se resuelve como la aplicación lo registra (su constructor recibe un Grupo).
            var servicio = Locator.Instance.Resolve<IPermissionSqliteService>();
            var leido = await servicio.GetGrupoFromIdQuatera(4711);

            Assert.Equal(grupo.Id, leido.Id);
            var opcion = Assert.Single(leido.GrupoOpciones);
            Assert.Equal(NombreDialogoPermiso.DlgProducto, opcion.NombreObjeto);
            // An IdQuatera with no stored group gives null instead of throwing.
            Assert.Null(await servicio.GetGrupoFromIdQuatera(4712));
            servicio.SetGrupo(leido);
            Assert.True(servicio.PermisosAcceso(NombreDialogoPermiso.DlgProducto));
        }
    }
}
