namespace Dalledor.FFmpeg;

/// <summary>
/// Gives the native object a wrapper holds.
/// </summary>
public unsafe interface IPointerProvider
{
    void* Pointer { get; }
}
