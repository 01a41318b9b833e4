using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;

namespace Dalledor.Video
{
    /// <summary>
    /// Defines a mandatory base class for all video source exceptions.
    /// </summary>
    /// <remarks>
    /// Allows for differential exception handling of operation-related failures.
    /// </remarks>
    [Serializable]
    public class VideoSourceException : Exception
    {
        /// <summary>
        /// The four constructors follow the standard exception pattern, so callers can catch this
        /// type apart from other failures.
        /// </summary>
        public VideoSourceException()
        {
        }

        public VideoSourceException(String message) : base(message)
        {
        }

        public VideoSourceException(String message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor used when the exception is deserialized; it adds no fields of
        /// its own.
        /// </summary>
        protected VideoSourceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
