/*
 * Pointer to an ie_core_version array, with its element count in num_vers.
 */
using System;

namespace Dalledor.OpenVINO.Native;

internal struct ie_core_versions
{
    public unsafe ie_core_version* versions;
    public nuint num_vers;
}
