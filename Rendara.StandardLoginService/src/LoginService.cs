/*
 * Logs in to a remote security API over HTTP and keeps the session token in one static field
 * shared by all instances. ValidateCredencialesAsync stores the token, GetCurrentToken reads it
 * and LogoutAsync clears it, so login must come first. GetTokenUsuario takes its token as an
 * argument instead of using the shared field. Each call appends a fixed path to the given server
 * address and opens its own HttpClient.
 */
using Rendara.StandardLoginService.LocalModel;
using Rendara.StandardLoginServiceBase;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Rendara.StandardLoginService
{
    public class LoginService : ILoginService
    {
        private const string LOGIN_URI_STRING = "{0}/api/v2/seguridadinternet/login";
        private const string LOGOUT_URI_STRING = "{0}/api/v2/seguridadinternet/logout";
        private const string GET_TOKEN_USUARIO = "{0}/api/v2/seguridadinternet/tokenUsuario";
        private const string AUTHTOKEN_HEADER = "authtoken";

        /// <summary>
        /// A logout through any instance clears the token for all of them.
        /// </summary>
        private static string Token;

        public string GetCurrentToken()
        {
            // A whitespace-only value counts as absent, and so does the null left after a logout.
            if (string.IsNullOrWhiteSpace(Token))
                throw new NullReferenceException("No se ha inicializado el token. Es necesario loguearse para que el token se genere");
            return Token;
        }

        public async Task<TokenUsuario> GetTokenUsuario(string serverUri, string token)
        {
            var uri = GetTokenUsuarioUri(serverUri);
            using HttpClient httpClient = new HttpClient();
            using var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, uri);
            httpRequestMessage.Headers.Add(AUTHTOKEN_HEADER, token);

            using var httpResponse = await httpClient.SendAsync(httpRequestMessage);
            // A failed status returns null, but transport and JSON errors propagate because there
            // is no catch.
            if (!httpResponse.IsSuccessStatusCode)
                return null;

            var tokenUsuario = await httpResponse.Content.ReadAsStringAsync();
            var result = JsonConvert.DeserializeObject<TokenUsuario>(tokenUsuario);
            return result;


        }

        public async Task<bool> LogoutAsync(string serverUri)
        {
            using HttpClient httpClient = new HttpClient();
            // An address that cannot be parsed throws here, outside the try, so it is not turned
            // into false.
            var uri = GetLogoutUri(serverUri);
            using var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, uri);
            // Sends the shared token from the last successful login, not one supplied by the
            // caller.
            httpRequestMessage.Headers.Add(AUTHTOKEN_HEADER, Token);
            try
            {
                using var httpResponse = await httpClient.SendAsync(httpRequestMessage);
                if (!httpResponse.IsSuccessStatusCode)
                    return false;

                var logoutContent = await httpResponse.Content.ReadAsStringAsync();
                var result = JsonConvert.DeserializeObject<GenericResponse>(logoutContent);
                // A body that deserializes to null throws inside the try and so also yields false.
                if (!result.success)
                    return false;

                // The token is cleared only when the server confirms success; on any failure the
                // old token stays.
                Token = null;
            }
            catch (Exception)
            {

                return false;
            }
            return true;
            
        }

        public async Task<bool> ValidateCredencialesAsync(string serverUri, ICredenciales credenciales)
        {
            using HttpClient httpClient = new HttpClient();
            // The address is built outside the try, so a malformed serverUri throws instead of
            // returning false.
            var uri = GetLoginUri(serverUri);

            try
            {
                using var httpResponse = await httpClient.PostAsync(uri, GetLoginContent(credenciales));
                if (!httpResponse.IsSuccessStatusCode)
                    return false;

                var loginContent = await httpResponse.Content.ReadAsStringAsync();
                var result = JsonConvert.DeserializeObject<LoginResponse>(loginContent);
                // A successful HTTP status alone is not enough; the body's success flag must also
                // be true.
                if (!result.success)
                    return false;

                // Overwrites any earlier token, so the latest successful login wins.
                Token = result.response;

            }
            catch (Exception)
            {

                return false;
            }
            return true;
        }

        private Uri GetLoginUri(string serverUri)
        {
            // This is plain text substitution, so a serverUri ending in a slash yields a double
            // slash before api.
            return new Uri(string.Format(LOGIN_URI_STRING, serverUri));
        }

        // The credentials travel in the request body, never in the address.
        private HttpContent GetLoginContent(ICredenciales credenciales)
        {
            // Null credential parts become empty strings, and sesion is always sent as false.
            return new StringContent(JsonConvert.SerializeObject(new { suscripcion = credenciales.Suscripcion ?? string.Empty,
                usuario = credenciales.Usuario ?? string.Empty, password = credenciales.Password ?? string.Empty, sesion = false }), Encoding.UTF8, "application/json");
        }

        private Uri GetLogoutUri(string serverUri)
        {
            return new Uri(string.Format(LOGOUT_URI_STRING, serverUri));
        }

        private Uri GetTokenUsuarioUri(string serverUri)
        {
            return new Uri(string.Format(GET_TOKEN_USUARIO, serverUri));
        }
    }
}
