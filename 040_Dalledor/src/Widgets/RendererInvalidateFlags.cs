/*
 * Widget state bits 0 through 4: mouse over, mouse directly over, pressed, enabled and effective
 * enabled.
 */
using System;

namespace Dalledor.Widgets {
    [Flags]
    public enum RendererInvalidateFlags {
        None = 0,

        IsMouseOver = (1<<0),
        IsMouseDirectlyOver = (1<<1),
        IsPressed = (1<<2),
        IsEnabled = (1<<3),
        IsEffectiveEnabled = (1<<4)
    }
}
