/*
 * Descriptor flags as bit values that can be combined: Mandatory is bit 0 and SingleInstance is
 * bit 1.
 */
using System;

namespace Dalledor.IPL;

[Flags]
public enum TransformParametersDescriptorFlags
{
    None = 0,
    Mandatory = 1 << 0,
    SingleInstance = 1 << 1,
}
