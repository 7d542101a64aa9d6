/*
 * Wraps calls to a REST API client so callers get either a result or a logged failure, with an
 * optional connectivity check first. A call runs from the entity helpers through
 * GetServiceBaseV2/V3, which catch and log, into ExecServiceBaseV2/V3. Those check connectivity,
 * invoke the delegate, and turn an unsuccessful V2 envelope or a null V3 result into an exception.
 * The ApiClient is built lazily from the static ApiUri on an instance's first use of Instance, so
 * ApiUri must be set before then. GetToken supplies the token for each entity call and returns an
 * empty string unless a subclass overrides it.
 */
using Rendara.XamarinLogBase;
using Rendara.XamarinServiciosWeb;
using Rendara.XamarinServiciosWebBase;
using Rendara.XamarinServiciosWebExtensionBase;
using Rendara.XamarinViewModelsBase;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Rendara.XamarinServiciosWebExtension
{
    /// <summary>
    ///     Clase base para gesitonar los accesos a los servicios web
    /// </summary>
    public class BaseWebService : IBaseWebService
    {
        #region - Constructor
        public BaseWebService()
        {
            // The logger comes from the service locator at construction; several paths below check
            // it for null before writing.
            Log = Locator.Instance.Resolve<ILogManager>();
        }
        #endregion

        #region - Propiedades
        protected ILogManager Log;
        /// <summary>
        /// Static, so every instance and subclass shares it; each instance reads it once, when its
        /// client is first created, so later changes do not reach an already built client.
        /// </summary>
        protected static string ApiUri;

        /// <summary>
        /// Called inside each delegate in the entity helpers, so the token is read again on every
        /// request, including retries of the delegate.
        /// </summary>
        public virtual string GetToken()
        {
            return string.Empty;
        }

        /// <summary>
        /// ExecutionAndPublication means concurrent first accesses still build only one ApiClient
        /// per BaseWebService instance.
        /// </summary>
        private Lazy<ApiClient> _restClient = new Lazy<ApiClient>(() => new ApiClient(ApiUri), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        public ApiClient Instance => _restClient.Value;

        #endregion

        #region - Metodos

        #region - Método de ejecución SW 2.0
        /// <summary>
        ///     Método que ejecuta la llamada al a los servicios web
        /// </summary>
        /// <param name="instance">
        ///     Llamada al servicio web
        /// </param>
        public async Task<List<T>> ExecServiceBaseV2<T>(Func<Task<IResponse<List<T>>>> instance, bool comprobarConexion = true)
        {
            // With comprobarConexion false the check is skipped; when the check fails, no request
            // is made and the method returns null without throwing.
            if (!comprobarConexion || await ComprobarConexion())
            {
                var responseSW = await instance.Invoke();

                // V2 responses are envelopes carrying success, code and message; an unsuccessful
                // one is logged and then turned into an exception that carries only the message.
                if (!responseSW.success)
                {
                    if (Log != null)
                    {
                        // A failure while logging is swallowed so it cannot replace the exception
                        // thrown just after.
                        try
                        {
                            var logMessage = $"Method = {instance?.Method?.Name} \n Code = { responseSW.code } \n Message = {  responseSW.message }";
                            Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), "ExecServiceBase", logMessage);
                        }
                        catch (Exception)
                        {
                        }

                    }
                    throw new Exception(responseSW.message);
                }

                return responseSW.response;
            }
            // Being offline yields null, which the caller cannot tell apart from a successful
            // envelope whose payload is null.
            return null;
        }

        /// <summary>
        /// Single-object counterpart of the list overload; when offline it returns default(T), for
        /// example 0 for int or null for a reference type.
        /// </summary>
        public async Task<T> ExecServiceBaseV2<T>(Func<Task<IResponse<T>>> instance, bool comprobarConexion = true)
        {
            if (!comprobarConexion || await ComprobarConexion())
            {
                var responseSW = await instance.Invoke();

                if (!responseSW.success)
                {
                    if (Log != null)
                    {
                        try
                        {
                            var logMessage = $"Method = {instance?.Method?.Name} \n Code = { responseSW.code } \n Message = {  responseSW.message }";
                            Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), nameof(GetServiceBaseV2), logMessage);
                        }
                        catch (Exception)
                        {
                        }
                        
                    }
                    throw new Exception(responseSW.message);
                }

                return responseSW.response;
            }
            return default(T);
        }

        /// <summary>
        ///     Encapsula la llamada a las RESTAPI gestionado las excepciones
        /// </summary>
        public async Task<List<T>> GetServiceBaseV2<T>(Func<Task<IResponse<List<T>>>> instance, bool throwException = false, bool comprobarConexion = true)
        {
            // Any exception, including an unsuccessful envelope raised by ExecServiceBaseV2, is
            // logged here with the delegate's method name.
            try
            {
                var response = await ExecServiceBaseV2(() => instance.Invoke(), comprobarConexion);
                return response;
            }
            catch (Exception ex)
            {
                Log.WriteLogErr(typeof(BaseWebService).ToString(), $"GetServiceBaseV2 - Method = { instance?.Method?.Name } ", ex);

                // When rethrowing, a new Exception keeps only the message, so the original type
                // and stack trace are lost. By default the failure is swallowed and null is
                // returned, the same value as when offline.
                if (throwException)
                {
                    throw new Exception(ex.Message);
                }

                return null;
            }
        }

        public async Task<T> GetServiceBaseV2<T>(Func<Task<IResponse<T>>> instance, bool throwException = false, bool comprobarConexion = true)
        {
            try
            {
                var response = await ExecServiceBaseV2(() => instance.Invoke(), comprobarConexion);
                return response;
            }
            catch (Exception ex)
            {
                Log.WriteLogErr(typeof(BaseWebService).ToString(), $"GetServiceBaseV2 - Method = { instance?.Method?.Name } ", ex);

                if (throwException)
                {
                    throw new Exception(ex.Message);
                }

                // With the default throwException false, a failed call and an offline call both
                // give default(T).
                return default(T);
            }
        }
        #endregion

        #region - Método de ejecución SW 3.0
        /// <summary>
        ///     Método que ejecuta la llamada al a los servicios web
        /// </summary>
        /// <param name="instance">
        ///     Llamada al servicio web
        /// </param>
        public async Task<List<T>> ExecServiceBaseV3<T>(Func<Task<List<T>>> instance, bool comprobarConexion = true)
        {
            // V3 has no envelope: the delegate returns the payload directly, and a null payload
            // counts as failure.
            List<T> responseSW = null;
            if (!comprobarConexion || await ComprobarConexion())
            {
                responseSW = await instance.Invoke();

                if (responseSW == null)
                {
                    if (Log != null)
                    {
                        try
                        {
                            Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), nameof(ExecServiceBaseV3), $"Message = { instance?.Method?.Name }");
                        }
                        catch (Exception)
                        {
                        }

                    }
                    // The exception message is the full name of the type that declares the
                    // delegate's method, not a message from the server.
                    throw new Exception(instance?.Method?.ReflectedType?.FullName);
                }
            }
            // Still null when the connectivity check failed, because the delegate was never
            // invoked.
            return responseSW;
        }

        public async Task<T> ExecServiceBaseV3<T>(Func<Task<T>> instance, bool comprobarConexion = true)
        {
            var responseSW = default(T);

            if (!comprobarConexion || await ComprobarConexion())
            {
                responseSW = await instance.Invoke();

                // For a value type T this comparison is never true, so a result such as false or 0
                // passes as success.
                if (responseSW == null)
                {
                    if (Log != null)
                    {
                        try
                        {
                            Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), nameof(GetServiceBaseV3), $"Message = { instance?.Method?.Name }");
                        }
                        catch (Exception)
                        {
                        }

                    }
                    throw new Exception(instance?.Method?.ReflectedType?.FullName);
                }
            }
            return responseSW;
        }

        /// <summary>
        ///     Encapsula la llamada a las RESTAPI gestionado las excepciones
        /// </summary>
        public async Task<List<T>> GetServiceBaseV3<T>(Func<Task<List<T>>> instance, bool throwException = false, bool comprobarConexion = true)
        {
            try
            {
                var response = await ExecServiceBaseV3(() => instance.Invoke(), comprobarConexion);
                return response;
            }
            catch (Exception ex)
            {
                Log.WriteLogErr(typeof(BaseWebService).ToString(), $"GetServiceBaseV3 - Method = { instance?.Method?.Name } ", ex);

                if (throwException)
                {
                    throw new Exception(ex.Message);
                }

                return null;
            }
        }

        public async Task<T> GetServiceBaseV3<T>(Func<Task<T>> instance, bool throwException = false, bool comprobarConexion = true)
        {
            try
            {
                var response = await ExecServiceBaseV3(() => instance.Invoke(), comprobarConexion);
                return response;
            }
            catch (Exception ex)
            {
                Log.WriteLogErr(typeof(BaseWebService).ToString(), $"GetServiceBaseV3 - Method = { instance?.Method?.Name } ", ex);

                if (throwException)
                {
                    throw new Exception(ex.Message);
                }

                return default(T);
            }
        }
        #endregion

        /// <summary>
        /// tipo picks the V2 envelope style or the V3 direct style; with throwException false any
        /// failure comes back as null, and a TypeService value other than V2 or V3 also returns
        /// null.
        /// </summary>
        public async Task<object> GetAllEntities(string url, TypeService tipo = TypeService.V3, bool comprobarConexion = true)
        {
            if (tipo == TypeService.V2)
            {
                var response = await GetServiceBaseV2(() => Instance.GetAllEntitiesV2(url, GetToken()), false, comprobarConexion);
                return response;
            }
            if (tipo == TypeService.V3)
            {
                var response = await GetServiceBaseV3(() => Instance.GetAllEntitiesV3(url, GetToken()), false, comprobarConexion);

                return response;
            }

            return null;
        }

        /// <summary>
        /// Same dispatch as GetAllEntities, but through the client's POST variants, which take no
        /// request body here.
        /// </summary>
        public async Task<object> PostAllEntities(string url, TypeService tipo = TypeService.V3, bool comprobarConexion = true)
        {
            if (tipo == TypeService.V2)
            {
                var response = await GetServiceBaseV2(() => Instance.PostAllEntitiesV2(url, GetToken()), false, comprobarConexion);
                return response;
            }
            if (tipo == TypeService.V3)
            {
                var response = await GetServiceBaseV3(() => Instance.PostAllEntitiesV3(url, GetToken()), false, comprobarConexion);

                return response;
            }

            return null;
        }

        /// <summary>
        /// item is sent as the request body, with object as both the response and request type
        /// arguments.
        /// </summary>
        public async Task<object> PostEntity(string url, object item, TypeService tipo = TypeService.V3, bool comprobarConexion = true)
        {
            if (tipo == TypeService.V2)
            {
                var response = await GetServiceBaseV2(() => Instance.PostAsyncV2<object, object>(url, GetToken(), item), false, comprobarConexion);
                return response;
            }
            if (tipo == TypeService.V3)
            {
                var response = await GetServiceBaseV3(() => Instance.PostAsyncV3<object, object>(url, GetToken(), item), false, comprobarConexion);
                return response;
            }

            return null;
        }

        /// <summary>
        /// Uses the token passed in rather than GetToken. Being offline gives false without an
        /// exception, since default(bool) is false and the null check does not apply to bool; any
        /// thrown failure is logged and also gives false.
        /// </summary>
        public async Task<bool> EnvioEmail(string uri, string token, object message)
        {
            try
            {
                // The as cast turns any message that is not a JObject into a null body instead of
                // throwing.
                var jsonMessage = message as JObject;
                return await ExecServiceBaseV3(() => Instance.PostAsyncV3<bool, JObject>(uri, token, jsonMessage));
            }
            catch (Exception ex)
            {
                Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), "EnvioEmail", ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Two stages: the device must report Internet access, and then the server probe on the
        /// client must return true. Reaching Instance here builds the client if needed, so ApiUri
        /// must already be set.
        /// </summary>
        public async Task<bool> ComprobarConexion()
        {
            var connected = false;
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var response = await Instance.ComprobarConexion();
                    if (response)
                    {
                        connected = true;
                    }
                    else if (Log != null)
                    {
                        try
                        {
                            // Logs a probe that answered false; the message holds only that
                            // boolean.
                            Log.WriteLog(LevelLog.ERROR, typeof(BaseWebService).ToString(), nameof(ComprobarConexion), $"Message = { response }");
                        }
                        catch (Exception)
                        {
                        }
                    }

                }

            }
            catch (Exception)
            {

            }
            // Any exception, from the probe or from building the client, leaves connected false.
            return connected;
        }
        #endregion
    }
}
