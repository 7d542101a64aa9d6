/*
 * Exercises the web-service base class and the login service against an in-process API server from
 * ApiServerHost, which the class shares except where a test starts and disposes its own. Servicio
 * is a small BaseWebService whose token comes from a field the test sets, so calls can be made
 * with or without a session. The tests cover the connection check, failed V2 calls raising the
 * server's message, V3 calls authorised by the token until logout, and the LoginService flow from
 * credentials to user data and logout. The static constructor registers a log manager with the
 * Locator before the first test instance is made.
 */
using Newtonsoft.Json.Linq;
using Rendara.StandardLoginService;
using Rendara.StandardLoginServiceBase;
using Rendara.XamarinLogBase;
using Rendara.XamarinServiciosWebBase;
using Rendara.XamarinServiciosWebExtension;
using Rendara.XamarinViewModelsBase;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tests.Shared;
using Xunit;

namespace Web.Tests
{
    public class WebTests : IClassFixture<ApiServerHost>
    {
        private const string LOGIN = "/api/v2/seguridadinternet/login?";
        private const string ENTORNO = "/api/v2/seguridadinternet/GetEntornoSuscripcion?";
        private const string TAREAS = "/api/v3/registrosesiones/gettareasbyidpersona";
        private readonly ApiServerHost _server;

        static WebTests()
        {
            // Registers a log manager that discards output, then builds the Locator.
            Locator.Instance.Register<ILogManager, LogPrueba>();
            Locator.Instance.Buid();
        }

        public WebTests(ApiServerHost server) => _server = server;

        [Fact]
        public async Task ComprobarConexion_TrueConServidor_FalseSinEl()
        {
            // A separate server so it can be disposed mid-test without affecting the shared one.
            var server = new ApiServerHost();
            var ws = new Servicio(server.BaseUrl + "/");
            Assert.True(await ws.ComprobarConexion());
            server.Dispose();
            // After disposal the same check returns false rather than throwing.
            Assert.False(await ws.ComprobarConexion());
        }

        [Fact]
        public async Task LlamadaV2Fallida_LanzaElMensajeDelServidor()
        {
            var ws = new Servicio(_server.BaseUrl);
            // Wrapped in GetServiceBaseV2 with the flag set, the failed envelope becomes an
            // Exception carrying the server's message.
            var ex = await Assert.ThrowsAsync<Exception>(() => ws.GetServiceBaseV2(() => ws.Instance.PostAsyncV2<string, Dictionary<string, string>>(LOGIN, null, Credenciales("usuario", "mal")), true));
            Assert.Equal("Usuario o contraseña incorrectos", ex.Message);

            // Con un resultado de tipo valor ("response": null) llega el mismo sobre del servidor.
            var entorno = new Dictionary<string, string> { { "nombreSuscripcion", "NOEXISTE" } };
            var sobre = await ws.Instance.GetAsyncV2<int>(ENTORNO, null, entorno);
            // Read raw, the envelope has success false, code 404, the message, and response at
            // default(int) 0.
            Assert.Equal((false, 404, "Suscripción no encontrada", 0), (sobre.success, sobre.code, sobre.message, sobre.response));
            ex = await Assert.ThrowsAsync<Exception>(() => ws.GetServiceBaseV2(() => ws.Instance.GetAsyncV2<int>(ENTORNO, null, entorno), true));
            Assert.Equal("Suscripción no encontrada", ex.Message);
        }

        [Fact]
        public async Task LlamadaV3_DevuelveElContenido_ConElTokenEnCabecera_HastaElLogout()
        {
            var ws = new Servicio(_server.BaseUrl);
            // The login response's token is stored in the field that GetToken returns for later
            // calls.
            ws.Token = (await ws.Instance.PostAsyncV2<string, Dictionary<string, string>>(LOGIN, null, Credenciales("usuario", "usuario"))).response;

            // V3 items arrive as JObject values, read here by their Descripcion key.
            var tareas = (List<object>)await ws.GetAllEntities(TAREAS, TypeService.V3);
            Assert.Equal(new[] { "Mantenimiento preventivo", "Inventario de almacén" }, tareas.ConvertAll(t => (string)((JObject)t)["Descripcion"]));
            Assert.True(await ws.EnvioEmail(UrlServices.URI_SERVICIO_MAIL, ws.Token, new JObject { { "origen", 1 } }));

            Assert.True((await ws.Instance.GetAsyncV2<bool>("/api/v2/seguridadinternet/logout?", ws.Token)).response);
            // After logout V3 rejects the same token and the server message is thrown.
            var ex = await Assert.ThrowsAsync<Exception>(() => ws.GetServiceBaseV3(() => ws.Instance.GetAsyncV3<List<object>>(TAREAS, ws.Token), true));
            Assert.Equal("Token no válido o caducado", ex.Message);
            // The mail call returns false rather than throwing once the token is invalid.
            Assert.False(await ws.EnvioEmail(UrlServices.URI_SERVICIO_MAIL, ws.Token, new JObject()));
        }

        [Fact]
        public async Task LoginService_LoginTokenUsuarioYLogout()
        {
            var login = new LoginService();
            // A wrong password returns false; the right one returns true and stores the token that
            // GetCurrentToken reads.
            Assert.False(await login.ValidateCredencialesAsync(_server.BaseUrl, new CredencialesPrueba { Suscripcion = "DEMO", Usuario = "admin", Password = "mal" }));
            Assert.True(await login.ValidateCredencialesAsync(_server.BaseUrl, new CredencialesPrueba { Suscripcion = "DEMO", Usuario = "admin", Password = "admin" }));
            var token = login.GetCurrentToken();

            var tokenUsuario = await login.GetTokenUsuario(_server.BaseUrl, token);
            // User data the server returns for that token: name, group and associated person.
            Assert.Equal(("admin", 1, 1), (tokenUsuario.User, tokenUsuario.Grupo, tokenUsuario.Erp.PersonaAsociada));

            Assert.True(await login.LogoutAsync(_server.BaseUrl));
            // After logout the same token yields null.
            Assert.Null(await login.GetTokenUsuario(_server.BaseUrl, token));
            // Tras el logout ya no hay token actual.
            Assert.Throws<NullReferenceException>(() => login.GetCurrentToken());
        }

        /// <summary>
        /// Credentials for the DEMO subscription, sent as the login body.
        /// </summary>
        private static Dictionary<string, string> Credenciales(string usuario, string password) =>
            new Dictionary<string, string> { { "suscripcion", "DEMO" }, { "usuario", usuario }, { "password", password } };

        private class Servicio : BaseWebService
        {
            /// <summary>
            /// Null until a test sets it from a login response.
            /// </summary>
            public string Token;
            public Servicio(string uri) { ApiUri = uri; }
            public override string GetToken() => Token;
        }

        private class CredencialesPrueba : ICredenciales
        {
            public string Suscripcion { get; set; }
            public string Usuario { get; set; }
            public string Password { get; set; }
            /// <summary>
            /// MemberwiseClone gives a shallow copy; the three string properties are copied as
            /// references.
            /// </summary>
            public object Clone() => MemberwiseClone();
        }

        private class LogPrueba : ILogManager
        {
            /// <summary>
            /// The WriteLog overloads and WriteLogErr all do nothing, keeping test runs quiet.
            /// </summary>
            public void WriteLog(DateTime fecha, string level, string tag, string message) { }
            public void WriteLog(DateTime fecha, string tag, string message) { }
            public void WriteLog(string level, string tag, string message) { }
            public void WriteLog(string tag, string message) { }
            public void WriteLog(string level, string tag = "", string metodo = "", string message = "") { }
            public void WriteLogErr(string tag, string metodo, Exception ex) { }
        }
    }
}
