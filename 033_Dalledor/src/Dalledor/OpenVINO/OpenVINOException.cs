/*
 * The exception type for errors in this OpenVINO wrapper, with the standard constructors,
 * including the serialization constructor that [Serializable] types use.
 */
using System;
using System.Runtime.Serialization;

namespace Dalledor.OpenVINO
{
    [Serializable]
    public class OpenVINOException : Exception
    {
        public OpenVINOException() { }
        public OpenVINOException(string message) : base(message) { }
        public OpenVINOException(string message, Exception inner) : base(message, inner) { }
        protected OpenVINOException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
