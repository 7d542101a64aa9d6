/*
 * Instantiable implementation of IResponse<T>, marked [DataContract] and repeating each
 * [DataMember] name so its serialized members keep the interface's lowercase names.
 */
using System.Runtime.Serialization;

namespace Rendara.XamarinServiciosWebBase
{
    [DataContract]
    public class Response<T> : IResponse<T>
    {
        [DataMember(Name = "success")]
        public bool success { get; set; }

        [DataMember(Name = "message")]
        public string message { get; set; }

        [DataMember(Name = "code")]
        public int? code { get; set; }

        [DataMember(Name = "response")]
        public T response { get; set; }
    }
}
