using System.Buffers;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Singleton that writes 8-bit RGB output with the BGR flag off.
/// </summary>
internal sealed unsafe class BGRX32ImageEncoder
    : InternalImageEncoder
{
    private BGRX32ImageEncoder() : base(8, png_h.C.PNG_COLOR_TYPE_RGB, false)
    {
    }

    public static BGRX32ImageEncoder Instance { get; } = new BGRX32ImageEncoder();
}
