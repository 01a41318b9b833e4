/*
 * Exception for OpenGL failures that carries a numeric error code. Each constructor mirrors an
 * InvalidOperationException constructor and also stores the code in ErrorCode.
 */
using System;

namespace Dalledor.OpenGL
{
    public class KhronosException : InvalidOperationException
    {
        public KhronosException(Int32 errorCode)
            : base()
        {
            ErrorCode = errorCode;
        }
        public KhronosException(Int32 errorCode, String message)
            : base(message)
        {
            ErrorCode = errorCode;
        }
        public KhronosException(Int32 errorCode, String message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public Int32 ErrorCode { get; }
    }
}
