using System;

namespace Dalledor.Diagnostics;

/// <summary>
/// Represents an exception layout interface.
/// </summary>
public interface IExceptionLayout
{
    /// <summary>
    /// Renders an exception.
    /// </summary>
    /// <param name="exc">An exception.</param>
    /// <param name="timeStamp">The exception timestamp.</param>
    /// <param name="title">The exception title text.</param>
    /// <param name="text">The exception text.</param>
    /// <param name="assembliesInfo">Exception assemblies info.</param>
    /// <returns>Layout text.</returns>
    string Render(
     Exception exc,
     string title,
     string text,
     DateTime timeStamp,
     string assembliesInfo );
}
