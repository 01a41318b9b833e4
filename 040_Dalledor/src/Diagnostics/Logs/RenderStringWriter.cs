using System.IO;
using System.Text;

namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Rendering string writer.
/// </summary>
/// <remarks>This writer supports resetting.</remarks>
public sealed class RenderStringWriter : StringWriter
{    
    /// <summary>Resets underlaying <see cref="StringBuilder"/>.</summary>
    public void Reset()
    {
        // Setting Length to zero empties the builder but keeps its capacity, so the writer can be
        // reused without new buffers.
        GetStringBuilder().Length = 0;
    }
}
