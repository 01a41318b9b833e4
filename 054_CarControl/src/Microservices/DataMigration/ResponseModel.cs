/*
 * Generic JSON response envelope: Data carries the result, while IsError and the exception model
 * carry a failure, with its message and the exception object itself.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace CarControl.Microservices.DataMigration
{
    [DataContract]
    public sealed class ResponseModel<T>
    {
        [JsonProperty]
        public T Data { get; set; }

        [JsonProperty]
        public bool IsError { get; set; }

        [JsonProperty]
        public ResponseExceptionModel Exception { get; set; }
    }

    [DataContract]
    public sealed class ResponseExceptionModel
    {
        [JsonProperty]
        public string Message { get; set; }

        [JsonProperty]
        public Exception Exception { get; set; }
    }
}
