/*
 * Every public call builds its URL with GetUri, sends it through Send on the one shared
 * HttpClient, and then reads the reply through SendV2 or SendV3. Send picks the token: the call's
 * own token, or the Token property when the call's token is empty. Send also gives every request
 * except GET a JSON body. SendV2 turns HTTP and parse failures into an envelope with success
 * false. SendV3 throws on any status that is not a success. Network failures from HttpClient are
 * not caught by either one and reach the caller, except in ComprobarConexion.
 */
using Rendara.XamarinServiciosWebBase;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Rendara.XamarinServiciosWeb
{
    /// <summary>
    ///     Cliente REST de los servicios web: las llamadas V2 devuelven el sobre Response (success,
    ///     message, code, response) y las V3 el contenido tal cual; un error V3 llega como error HTTP.
    /// </summary>
    public class ApiClient : IApiClient
    {
        #region - Constantes
        /// <summary>
        /// The header is added by Send only when the chosen token is not empty, so a call with no
        /// token at all sends no authtoken header.
        /// </summary>
        private const string AUTHTOKEN_HEADER = "authtoken";
        /// <summary>
        /// A relative path, so GetUri joins it to _baseEndpoint.
        /// </summary>
        private const string URI_CONEXION = "/api/v3/conexion/";
        #endregion

        #region - Propiedades
        /// <summary>
        /// One client per ApiClient is reused by every call. Its Timeout is set only in the
        /// constructor, because HttpClient refuses changes to it once requests have started.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        ///     Dirección base de los servicios (se puede sustituir en cada llamada con baseEndpoint)
        /// </summary>
        private readonly string _baseEndpoint;

        /// <summary>
        ///     Token que se envía cuando la llamada no indica uno
        /// </summary>
        public string Token { get; set; }
        #endregion

        #region - Constructor
        /// <param name="timeoutMinutos">
        ///     Tiempo máximo de espera de cada llamada, en minutos (sin indicar, el de HttpClient)
        /// </param>
        public ApiClient(string baseEndpoint, int? timeoutMinutos = null)
        {
            // Null is allowed here; GetUri then falls back to an empty base.
            _baseEndpoint = baseEndpoint;
            _httpClient = new HttpClient();
            if (timeoutMinutos.HasValue)
            {
                // For example, 2 gives a two-minute limit per request. Without a value,
                // HttpClient's default of 100 seconds stays.
                _httpClient.Timeout = TimeSpan.FromMinutes(timeoutMinutos.Value);
            }
        }
        #endregion

        #region - Métodos SW 2.0
        /// <summary>
        /// The parameters become the query string. A null or empty token makes Send use Token.
        /// </summary>
        public async Task<IResponse<T>> GetAsyncV2<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null)
        {
            return await SendV2<T>(HttpMethod.Get, GetUri(urlServicio, parameters, baseEndpoint), token, null);
        }

        /// <summary>
        /// The content is always serialized, so a null or default content is sent as the JSON text
        /// null.
        /// </summary>
        public async Task<IResponse<T>> PostAsyncV2<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null)
        {
            return await SendV2<T>(HttpMethod.Post, GetUri(urlServicio, null, baseEndpoint), token, content);
        }

        /// <summary>
        /// Unlike the other V2 methods, this one unwraps the envelope. When success is false it
        /// throws an Exception carrying the server's message, and otherwise it returns only
        /// response.
        /// </summary>
        public async Task<T> DeleteAsyncV2<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null)
        {
            var response = await SendV2<T>(HttpMethod.Delete, GetUri(urlServicio, null, baseEndpoint), token, content);
            if (!response.success)
            {
                throw new Exception(response.message);
            }
            return response.response;
        }

        /// <summary>
        /// The elements are deserialized as object, so Json.NET gives them back as its own token
        /// types, such as JObject, not as typed entities.
        /// </summary>
        public async Task<IResponse<List<object>>> GetAllEntitiesV2(string url, string token, string baseEndpoint = null)
        {
            return await GetAsyncV2<List<object>>(url, token, null, baseEndpoint);
        }

        public async Task<IResponse<List<object>>> PostAllEntitiesV2(string url, string token, string baseEndpoint = null)
        {
            // The content is null, so the POST body is the JSON text null.
            return await PostAsyncV2<List<object>, object>(url, token, null, baseEndpoint);
        }
        #endregion

        #region - Métodos SW 3.0
        public async Task<T> GetAsyncV3<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null)
        {
            return await SendV3<T>(HttpMethod.Get, GetUri(urlServicio, parameters, baseEndpoint), token, null);
        }

        public async Task<T> PostAsyncV3<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null)
        {
            return await SendV3<T>(HttpMethod.Post, GetUri(urlServicio, null, baseEndpoint), token, content);
        }

        public async Task<T> DeleteAsyncV3<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null)
        {
            return await SendV3<T>(HttpMethod.Delete, GetUri(urlServicio, null, baseEndpoint), token, content);
        }

        /// <summary>
        /// This overload passes its arguments in the query string, but because the method is
        /// DELETE, Send still attaches the body null.
        /// </summary>
        public async Task<T> DeleteAsyncV3<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null)
        {
            return await SendV3<T>(HttpMethod.Delete, GetUri(urlServicio, parameters, baseEndpoint), token, null);
        }

        /// <summary>
        /// Only the status is used and the body is never read. A 404 gives false, while a network
        /// failure still throws.
        /// </summary>
        public async Task<bool> DeleteAsyncV3(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null)
        {
            using (var response = await Send(HttpMethod.Delete, GetUri(urlServicio, parameters, baseEndpoint), token, null))
            {
                return response.IsSuccessStatusCode;
            }
        }

        public async Task<List<object>> GetAllEntitiesV3(string url, string token, string baseEndpoint = null)
        {
            return await GetAsyncV3<List<object>>(url, token, null, baseEndpoint);
        }

        public async Task<List<object>> PostAllEntitiesV3(string url, string token, string baseEndpoint = null)
        {
            return await PostAsyncV3<List<object>, object>(url, token, null, baseEndpoint);
        }

        /// <summary>
        ///     Pregunta al servidor si responde; cualquier error es false
        /// </summary>
        public async Task<bool> ComprobarConexion()
        {
            // With string.Empty, Send falls back to Token when it is set. The server must answer
            // JSON true; an empty body gives default(bool), which is false.
            try
            {
                return await GetAsyncV3<bool>(URI_CONEXION, string.Empty);
            }
            catch (Exception)
            {
                // This catches timeouts and connection failures as well as HTTP errors from
                // SendV3.
                return false;
            }
        }
        #endregion

        #region - Métodos privados
        private string GetUri(string urlServicio, IDictionary<string, string> parameters, string baseEndpoint)
        {
            var url = urlServicio ?? string.Empty;
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                url = (baseEndpoint ?? _baseEndpoint ?? string.Empty).TrimEnd('/') + "/" + url.TrimStart('/');
            }

            if (parameters != null && parameters.Count > 0)
            {
                // Las direcciones que acaban en ? o & ya están listas para añadir los parámetros.
                var separador = !url.Contains("?") ? "?" : (url.EndsWith("?") || url.EndsWith("&") ? string.Empty : "&");
                // Keys and values are escaped, and a null value becomes an empty value, as in
                // "k=".
                url += separador + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            }
            return url;
        }

        private async Task<HttpResponseMessage> Send(HttpMethod method, string uri, string token, object content)
        {
            var request = new HttpRequestMessage(method, uri);
            // An empty string counts as no token, so a caller cannot use it to suppress Token.
            var authToken = string.IsNullOrEmpty(token) ? Token : token;
            if (!string.IsNullOrEmpty(authToken))
            {
                request.Headers.Add(AUTHTOKEN_HEADER, authToken);
            }
            // Every non-GET request gets a UTF-8 JSON body, even when content is null.
            if (method != HttpMethod.Get)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
            }
            // The response is returned undisposed; SendV2, SendV3 and DeleteAsyncV3 dispose it
            // through using.
            return await _httpClient.SendAsync(request);
        }

        /// <summary>
        ///     Devuelve el sobre del servidor; si la respuesta no lo trae, uno con success false y el
        ///     motivo del error HTTP
        /// </summary>
        private async Task<IResponse<T>> SendV2<T>(HttpMethod method, string uri, string token, object content)
        {
            using (var response = await Send(method, uri, token, content))
            {
                // The body is read before the status is checked, so the success path and the error
                // path can both use it.
                var body = await response.Content.ReadAsStringAsync();
                Response<T> result = null;
                try
                {
                    // With NullValueHandling.Ignore, JSON nulls leave the envelope's properties at
                    // their defaults. A body that is not valid JSON leaves result null.
                    result = JsonConvert.DeserializeObject<Response<T>>(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                }
                catch (JsonException)
                {
                }

                // A fake envelope replaces the real one when nothing parsed, when the body was the
                // JSON text null, or when an HTTP error came without a message. For example, a 500
                // with the body "down" gives success false, code 500 and message "down". A success
                // status with an envelope whose success is false is returned unchanged.
                if (result == null || (!response.IsSuccessStatusCode && result.message == null))
                {
                    result = new Response<T>
                    {
                        success = false,
                        code = (int)response.StatusCode,
                        message = string.IsNullOrWhiteSpace(body) ? response.ReasonPhrase : body
                    };
                }
                return result;
            }
        }

        /// <summary>
        ///     Devuelve el contenido; un error HTTP se lanza con el mensaje del servidor
        /// </summary>
        private async Task<T> SendV3<T>(HttpMethod method, string uri, string token, object content)
        {
            using (var response = await Send(method, uri, token, content))
            {
                var body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    // When the body is empty, the message is built from the status, for example
                    // "404 Not Found".
                    throw new HttpRequestException(string.IsNullOrWhiteSpace(body) ? $"{(int)response.StatusCode} {response.ReasonPhrase}" : body);
                }
                // An empty successful body gives default(T): null for reference types, false for
                // bool and 0 for int.
                return string.IsNullOrWhiteSpace(body) ? default(T) : JsonConvert.DeserializeObject<T>(body);
            }
        }
        #endregion
    }
}
