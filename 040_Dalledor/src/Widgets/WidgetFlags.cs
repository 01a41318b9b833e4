/*
 * Widget bits that turn off scroll optimization for children (bit 0) or for the parent (bit 1).
 */
using System;

namespace Dalledor.Widgets {
    [Flags]
    public enum WidgetFlags {
        None = 0,
        DisableChildrenScrollOptimization = (1 << 0),
        DisableParentScrollOptimization = (1 << 1)
    }
}
