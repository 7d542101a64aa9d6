/*
 * Checks several base-library pieces in isolation: the MD5 helper, the merged RendaraStyle
 * dictionary, ViewBase's busy overlay, and LogManager's levels and error formatting. It also
 * covers BaseItemQuatera over a temporary sqlite-net file, shallow cloning, and TokenUsuario's
 * time-zone fallback. The nested classes at the end expose or capture what the tests need; for
 * example, LogPrueba keeps each written entry in memory instead of writing it out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeviceStub;
using Rendara.ResourceDictionary;
using Rendara.StandardEntities;
using Rendara.StandardLoginServiceBase;
using Rendara.XamarinEncrypting;
using Rendara.XamarinLog;
using Rendara.XamarinLogBase;
using Rendara.XamarinSqliteBase.Model;
using Rendara.XamarinViews;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Foundation.Tests
{
    public class FoundationTests
    {
        [Theory]
        [InlineData("abc", "900150983cd24fb0d6963f7d28e17f72")]
        [InlineData(null, "d41d8cd98f00b204e9800998ecf8427e")]
        public void Md5_da_el_hash_en_hexadecimal(string valor, string hash)
        {
            // The output is lowercase hexadecimal, and a null input yields a fixed hash rather
            // than an exception.
            Assert.Equal(hash, new MD5Encrypting().Encrypt(valor));
        }

        [Fact]
        public void RendaraStyle_fusiona_colores_y_estilos()
        {
            FormsHost.Init();
            // AppThemeBinding (modo oscuro) se engancha a la aplicación en curso, como en el teléfono.
            FormsHost.Run(() => Application.Current = Application.Current ?? new Application());
            var estilo = new RendaraStyle();

            // The style merges 19 dictionaries, and keys from them are reachable through the
            // merged lookup.
            Assert.Equal(19, estilo.MergedDictionaries.Count);
            Assert.True(estilo.TryGetValue("Azul", out var azul));
            Assert.Equal(Color.FromHex("#5DBCD2"), azul);
            Assert.True(estilo.TryGetValue("MenuHeaderStrongLabel", out var label));
            Assert.Equal(typeof(Label), ((Style)label).TargetType);
            Assert.NotNull(((Style)label).BasedOn);
        }

        [Fact]
        public void ViewBase_pone_indicador_de_ocupado_sobre_el_contenido()
        {
            FormsHost.Init();
            var contenido = new Label();
            // An anonymous object with Busy = true is enough to drive the indicator's binding.
            var vista = new VistaPrueba { Content = contenido, BindingContext = new { Busy = true } };

            vista.Crear();

            // CreateBaseControls replaces Content with a Grid that holds the original content
            // first and an activity indicator above it.
            var grid = Assert.IsType<Grid>(vista.Content);
            Assert.Same(contenido, grid.Children[0]);
            Assert.True(Assert.IsType<ActivityIndicator>(grid.Children[1]).IsRunning);
        }

        [Fact]
        public void LogManager_escribe_errores_y_niveles_por_defecto()
        {
            var log = new LogPrueba();

            log.WriteLog("tag", "mensaje");
            log.WriteLogErr("tag", "Metodo", new Exception("fuera", new Exception("dentro")));

            // The two-argument WriteLog defaults to INFO. WriteLogErr uses ERROR and builds a
            // message from the method name, the outer message and the inner exception.
            Assert.Equal(LevelLog.INFO, log.Entradas[0].level);
            Assert.Equal(LevelLog.ERROR, log.Entradas[1].level);
            Assert.StartsWith("Metodo --> Metodo\nMessage = fuera\nInnerException = System.Exception: dentro", log.Entradas[1].message);
        }

        [Fact]
        public async Task SqliteBase_guarda_items_y_consulta_resultados()
        {
            var ruta = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
            var con = new SQLiteAsyncConnection(ruta);
            try
            {
                await con.CreateTableAsync<ItemPrueba>();
                var item = new ItemPrueba { Nombre = "uno" };
                var cambios = new List<string>();
                ((INotifyPropertyChanged)item).PropertyChanged += (s, e) => cambios.Add(e.PropertyName);

                // Inserting into a fresh file gives Id 1 and raises PropertyChanged for Id, and
                // EditValue follows Id.
                await con.InsertAsync(item);
                // With one row, count(*) + 0.5 gives 1.5, which checks the decimal Result mapping.
                var total = await con.QueryAsync<SqliteDecimalQueryItem>("select count(*) + 0.5 as Result from ItemPrueba");

                Assert.Equal(1, item.Id);
                Assert.Contains(nameof(item.Id), cambios);
                Assert.Equal(item.Id, item.EditValue);
                Assert.Equal(1.5m, total.Single().Result);
                Assert.Equal("uno", (await con.Table<ItemPrueba>().FirstAsync()).Nombre);
            }
            finally
            {
                // Closing the connection first releases the file so that it can be deleted.
                await con.CloseAsync();
                File.Delete(ruta);
            }
        }

        [Fact]
        public void EntidadDominioBase_clona_copia_superficial()
        {
            var original = new DefinibleEntity { IdRegistro = 3, ValorArchivo = new byte[] { 1 } };

            var copia = (DefinibleEntity)original.Clone();

            Assert.NotSame(original, copia);
            Assert.Equal(3, copia.IdRegistro);
            // The byte array is shared, not copied, which is what shallow means here.
            Assert.Same(original.ValorArchivo, copia.ValorArchivo);
        }

        /// <summary>
        /// A null or unknown zone id falls back to a zone whose base offset is one hour.
        /// </summary>
        [Theory]
        [InlineData("UTC", 0)]
        [InlineData(null, 1)]
        [InlineData("Zona/Inexistente", 1)]
        public void TokenUsuario_da_la_franja_horaria_o_la_de_defecto(string franja, int horas)
        {
            var token = new TokenUsuario { FranjaHoraria = franja };

            Assert.Equal(TimeSpan.FromHours(horas), token.MyTimeZoneInfo.BaseUtcOffset);
        }

        class VistaPrueba : ViewBase
        {
            public void Crear() => CreateBaseControls(Content);
        }

        class LogPrueba : LogManager
        {
            /// <summary>
            /// The override fills this list, so tests can read level and message without any real
            /// log output.
            /// </summary>
            public List<(string level, string message)> Entradas = new List<(string, string)>();

            public override void WriteLog(DateTime fecha, string level, string tag, string message) =>
                Entradas.Add((level, message));
        }

        public class ItemPrueba : BaseItemQuatera
        {
            public string Nombre { get; set; }
        }
    }
}
