/*
 * Exception for AVI failures. The code constructor writes the error code into the message and
 * keeps it in _code. The message constructor leaves _code at AVIERR_UNKNOWN.
 */
using System;
using System.Runtime.Serialization;

namespace Dalledor.Video
{
  [Serializable]
  public class AviException : Exception
  {
    private readonly AVI.AVIErrorCode _code = AVI.AVIErrorCode.AVIERR_UNKNOWN;

    public AviException(string message)
      : base(message)
    { }

    [CLSCompliant(false)]
    public AviException(AVI.AVIErrorCode code)
      : base(string.Format("AviErrorCode: {0}.", code))
    {
      _code = code;
    }

    protected AviException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    { }
  }
}
