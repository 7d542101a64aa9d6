/*
 * Declares an asynchronous client contract for calling a web service by relative URL and token,
 * with an optional base endpoint. Each operation comes in V2 and V3 forms: most V2 forms return
 * the IResponse<T> envelope, while V3 forms return the payload type directly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Rendara.XamarinServiciosWebBase
{
    public interface IApiClient
    {
        /// <summary>
        /// Query parameters are string key/value pairs and default to null, so callers may omit
        /// them.
        /// </summary>
        Task<IResponse<T>> GetAsyncV2<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null);

        Task<T> GetAsyncV3<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null);

        /// <summary>
        /// S is the request body type; content defaults to default(S), which is null for reference
        /// types.
        /// </summary>
        Task<IResponse<T>> PostAsyncV2<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null);

        Task<T> PostAsyncV3<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null);

        /// <summary>
        /// Unlike the other V2 methods, this one returns T, not an IResponse&lt;T&gt; envelope.
        /// </summary>
        Task<T> DeleteAsyncV2<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null);

        Task<T> DeleteAsyncV3<T, S>(string urlServicio, string token, S content = default(S), string baseEndpoint = null);
        
        /// <summary>
        /// The V3 delete overloads differ by having a body type S, only a result type T with
        /// parameters, or no type argument and a bool result.
        /// </summary>
        Task<T> DeleteAsyncV3<T>(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null);
        
        Task<bool> DeleteAsyncV3(string urlServicio, string token, IDictionary<string, string> parameters = null, string baseEndpoint = null);

        /// <summary>
        /// Entity lists come back as List&lt;object&gt;, so callers must cast each element.
        /// </summary>
        Task<IResponse<List<object>>> GetAllEntitiesV2(string url, string token, string baseEndpoint = null);

        Task<List<object>> GetAllEntitiesV3(string url, string token, string baseEndpoint = null);

        Task<IResponse<List<object>>> PostAllEntitiesV2(string url, string token, string baseEndpoint = null);

        Task<List<object>> PostAllEntitiesV3(string url, string token, string baseEndpoint = null);

        /// <summary>
        /// The only member that takes neither a URL nor a token.
        /// </summary>
        Task<bool> ComprobarConexion();
    }
}
