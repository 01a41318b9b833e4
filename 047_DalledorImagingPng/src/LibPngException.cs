using System;
using System.Runtime.Serialization;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Represents a libpng exception.
/// </summary>
[Serializable]
public class LibPngException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LibPngException"/> class.
    /// </summary>
    public LibPngException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LibPngException"/> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public LibPngException(string message) : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LibPngException"/> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="inner">The exception that is the cause of the current exception.</param>
    public LibPngException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LibPngException"/> class.
    /// </summary>
    /// <param name="info">Information that is used to construct the exception.</param>
    /// <param name="context">Information regarding the context.</param>
    protected LibPngException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
