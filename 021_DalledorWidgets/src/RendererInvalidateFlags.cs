/*
 * Each state uses its own bit through 1 << n, so several combine into one value, and None is 0.
 */
using System;




namespace Dalledor.Widgets
{
    [Flags]
    public enum RendererInvalidateFlags
    {
        None = 0,
        IsMouseOver = 1 << 0,
        IsMouseDirectlyOver = 1 << 1,
        IsPressed = 1 << 2,
        IsEnabled = 1 << 3,
        IsEffectiveEnabled = 1 << 4
    }
}
