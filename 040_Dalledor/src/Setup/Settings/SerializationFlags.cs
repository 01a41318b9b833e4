/*
 * Bit flags for saving settings; None is 0 and ForceSaveDefaultValue is 1.
 */
using System;

namespace Dalledor.Setup.Settings {
    [Flags]
    public enum SerializationFlags {
        None = 0,
        ForceSaveDefaultValue = 1
    }
}
