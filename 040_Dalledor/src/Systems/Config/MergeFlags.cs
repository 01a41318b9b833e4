/*
 * Merge option bits 1, 2 and 4; combining the first two gives 3.
 */
using System;

namespace Dalledor.Systems.Config {
    [Flags] 
    public enum MergeFlags {
        None = 0,
        RemoveMissingItems = 1,
        ChangeDuplicatedParameters = 2,
        TreatPropertyBagsAsSections = 4
    }
}
