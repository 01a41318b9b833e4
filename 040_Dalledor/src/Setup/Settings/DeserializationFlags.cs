/*
 * Bit flags for loading settings; None is 0 and DoNotForceDefaultValue is 1.
 */
using System;

namespace Dalledor.Setup.Settings {
    [Flags]
    public enum DeserializationFlags {
        None = 0,
        DoNotForceDefaultValue = 1
    }
}
