using System.Runtime.CompilerServices;

namespace Dalledor.NeuroNet;

internal static class Utility
{
    #region Align

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Align(int value, int align)
    {
        var rest = value % align;

        if (rest == 0)
            return value;

        return value + align - rest;
    }

    /// <summary>
    /// Checks whether the specified pointer is aligned.</summary>
    /// <param name="ptr">A pointer to the buffer of memory.</param>
    /// <param name="align">A alignment granularity.</param>
    /// <returns><c>true</c> if the address is aligned by the <paramref name="align" /> parameter.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe static bool IsAligned(void* ptr, int align)
    {
        return (long)(ulong)ptr % align == 0;
    }

    #endregion
}
