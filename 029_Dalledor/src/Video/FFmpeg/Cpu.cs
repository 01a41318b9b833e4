namespace Dalledor.Video.FFmpeg;

/// <summary>
///   The processor's memory needs: image buffers handed to FFmpeg are aligned to <see cref="MaxAlign"/>.
/// </summary>
internal static class Cpu
{
    /// <summary>
    ///   The widest alignment, in bytes, that vector instructions use on the processors FFmpeg
    ///   optimizes for (64: AVX-512, the largest FFmpeg itself aligns its buffers to).
    /// </summary>
    public const int MaxAlign = 64;
}
