using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Acr.UserDialogs;
using DeviceStub;
using Newtonsoft.Json.Linq;
using RegistroSesion;
using RegistroSesion.Resources;
using RegistroSesion.Services.WebService;
using RegistroSesion.ViewModels.Main;
using RegistroSesion.Views.Main;
using Rendara.XamarinSqliteBase;
using SQLite;
using Tests.Shared;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>
    /// La base de datos de la app en un fichero temporal: lo que el proyecto Android da en el teléfono.
    /// </summary>
    public class SqliteClientTemporal : ISqliteClientService
    {
        public static string Ruta;

        public SQLiteAsyncConnection GetConnection() => new SQLiteAsyncConnection(Ruta, true);

        public string GetPath() => Ruta;
    }

    /// <summary>
    /// WebService vuelve a leer la dirección de la API (REGISTROSESION_API) al crear su cliente.
    /// </summary>
    class WebServiceDeLaPrueba : WebService
    {
        public void NuevoServidor() => CrearNuevoRestClient();
    }

    /// <summary>
    /// La app real en este host: su servidor API, su base de datos temporal, arrancada como la
    /// arranca Android (new App() y SendStart), y el papel del renderer (Appearing/Disappearing de
    /// la página que se muestra).
    /// </summary>
    public sealed class AppHost : IDisposable
    {
        static bool _arrancadaAntes;
        Page _mostrada;

        public ApiServerHost Servidor { get; }
        public RegistroSesion.App App { get; private set; }

        public AppHost()
        {
            FormsHost.Init();
            Servidor = new ApiServerHost();
            Environment.SetEnvironmentVariable("REGISTROSESION_API", Servidor.BaseUrl);
            Environment.SetEnvironmentVariable("REGISTROSESION_IP_SERVICE", Servidor.IpServiceUrl);
            Environment.SetEnvironmentVariable("RENDARA_STORAGE", "UseDevelopmentStorage=true");
            SqliteClientTemporal.Ruta = Path.Combine(Path.GetTempPath(), $"registrosesion-{Guid.NewGuid():N}.db3");
            DependencyService.Register<ISqliteClientService, SqliteClientTemporal>();
            UserDialogs.Reset();
        }

        public static string Texto(string clave) => AppResourceManager.GetResource(clave);

        #region Ciclo de vida

        public void Arrancar()
        {
            _mostrada = null;
            FormsHost.Run(() =>
            {
                // Otra prueba de este proceso dejó la API en otro servidor.
                if (_arrancadaAntes)
                    new WebServiceDeLaPrueba().NuevoServidor();
                _arrancadaAntes = true;
                App = new RegistroSesion.App();
                App.SendStart();
            });
            FormsHost.WaitIdle(50);
        }

        public void Dispose()
        {
            UserDialogs.Reset();
            Servidor.Dispose();
            foreach (var fichero in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(SqliteClientTemporal.Ruta) + "*"))
                File.Delete(fichero);
        }

        #endregion

        #region Pantalla

        /// <summary>
        /// La página que se ve: la de encima en la navegación (la del Detail en el menú lateral).
        /// </summary>
        public Page Pagina => FormsHost.Run(() => Actual(App?.MainPage));

        static Page Actual(Page pagina)
        {
            if (pagina is MasterDetailPage md)
                return Actual(md.Detail);
            if (pagina is NavigationPage nav)
                return nav.CurrentPage;
            return pagina;
        }

        public T Vm<T>() => (T)FormsHost.Run(() => Pagina.BindingContext);

        public MainView Principal => FormsHost.Run(() => App.MainPage as MainView);

        public MainMenuViewModel Menu => FormsHost.Run(() => (MainMenuViewModel)Principal.Master.BindingContext);

        /// <summary>
        /// Elige en el menú lateral la entrada con el texto de esa clave.
        /// </summary>
        public void Elegir(string entrada) =>
            FormsHost.Run(() => Buscar<ListView>(Principal.Master).First().SelectedItem = Menu.Menu.First(m => m.Name == Texto(entrada)));

        /// <summary>
        /// Espera a que se cumpla la condición (en el hilo principal) dejando trabajar a la app.
        /// </summary>
        public void Esperar(Func<bool> condicion, int ms = 20000)
        {
            var fin = DateTime.UtcNow.AddMilliseconds(ms);
            while (true)
            {
                FormsHost.WaitIdle(30);
                FormsHost.Run(Renderizar);
                if (FormsHost.Run(condicion))
                    return;
                if (DateTime.UtcNow > fin)
                {
                    using var db = BaseDeDatos();
                    var log = db.Query<RegistroSesion.Models.Log>("select * from Log order by Id desc limit 5").Select(l => l.Tag + ": " + l.Message);
                    throw new TimeoutException($"Página {Pagina?.GetType().Name}; diálogos: {string.Join(" | ", UserDialogs.Open.Select(d => d.Message))}; avisos: {string.Join(" | ", UserDialogs.Toasts)}; log: {string.Join(" | ", log)}");
                }
            }
        }

        /// <summary>
        /// Lo que hace el renderer al cambiar la página que se ve.
        /// </summary>
        void Renderizar()
        {
            var pagina = Actual(App?.MainPage);
            if (pagina == _mostrada)
                return;
            _mostrada?.SendDisappearing();
            _mostrada = pagina;
            _mostrada?.SendAppearing();
        }

        public static IEnumerable<T> Buscar<T>(Element raiz) where T : Element
        {
            foreach (var hijo in ((IElementController)raiz).LogicalChildren)
            {
                if (hijo is T t)
                    yield return t;
                foreach (var nieto in Buscar<T>(hijo))
                    yield return nieto;
            }
        }

        public void Escribir(int entrada, string texto) => FormsHost.Run(() => Buscar<Entry>(Pagina).ElementAt(entrada).Text = texto);

        /// <summary>
        /// Pulsa el botón con ese texto de la página (o de la raíz dada).
        /// </summary>
        public void Pulsar(string texto, Element raiz = null) =>
            FormsHost.Run(() => ((IButtonController)Buscar<Button>(raiz ?? Pagina).First(b => b.Text == texto)).SendClicked());

        public Dialog Dialogo(string mensaje)
        {
            Esperar(() => UserDialogs.Open.Any(d => d.Message == mensaje));
            return UserDialogs.Open.First(d => d.Message == mensaje);
        }

        public void Aviso(string clave) => Esperar(() => UserDialogs.Toasts.LastOrDefault() == Texto(clave));

        #endregion

        #region Datos

        public void Entrar(string suscripcion, string usuario, string password, bool recordar = false)
        {
            EsperarLogin();
            Escribir(0, suscripcion);
            Escribir(1, usuario);
            Escribir(2, password);
            FormsHost.Run(() => Buscar<Switch>(Pagina).First().IsToggled = recordar);
            Pulsar(Texto("Acceder"));
            // Dentro, el menú abre la sesión abierta o una nueva en el Detail.
            Esperar(() => App.MainPage is MainView && Pagina.GetType() != typeof(ContentPage) && UserDialogs.Loading == null);
        }

        /// <summary>
        /// El formulario de acceso se ve cuando el login automático no sigue adelante; se escribe en él
        /// cuando ya ha cargado las credenciales guardadas (si no, las escritas se pierden).
        /// </summary>
        public void EsperarLogin() =>
            Esperar(() => Pagina is RegistroSesion.Views.Login.LoginView && !Vm<RegistroSesion.ViewModels.Login.LoginViewModel>().IsAutomatic && UserDialogs.Loading == null);

        public SQLiteConnection BaseDeDatos() => new SQLiteConnection(SqliteClientTemporal.Ruta);

        /// <summary>
        /// Llama a la API como lo haría otro dispositivo del usuario; devuelve la respuesta JSON.
        /// </summary>
        public JToken Api(HttpMethod metodo, string ruta, string token = null, JToken cuerpo = null)
        {
            using var http = new HttpClient();
            var peticion = new HttpRequestMessage(metodo, Servidor.BaseUrl + ruta);
            if (token != null)
                peticion.Headers.Add("authtoken", token);
            if (cuerpo != null)
                peticion.Content = new StringContent(cuerpo.ToString(), Encoding.UTF8, "application/json");
            var texto = http.Send(peticion).Content.ReadAsStringAsync().Result;
            return JToken.Parse(texto);
        }

        public string Token(string suscripcion, string usuario, string password) =>
            (string)Api(HttpMethod.Post, "/api/v2/seguridadinternet/login", null,
                new JObject { { "suscripcion", suscripcion }, { "usuario", usuario }, { "password", password } })["response"];

        #endregion
    }
}
