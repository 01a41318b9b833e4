using System;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents a color plane buffer stride.
    /// </summary>
    public readonly record struct ColorPlaneBuffer(nint Data, int Stride);
}
