/*
 * Describes the V2 result envelope: a success flag, a message, a nullable code and the typed
 * payload, each mapped to a lowercase serialized name.
 */
using System.Runtime.Serialization;

namespace Rendara.XamarinServiciosWebBase
{
    public interface IResponse<T>
    {
        [DataMember(Name = "success")]
        bool success { get; set; }

        [DataMember(Name = "message")]
        string message { get; set; }

        [DataMember(Name = "code")]
        int? code { get; set; }

        [DataMember(Name = "response")]
        T response { get; set; }
    }
}
