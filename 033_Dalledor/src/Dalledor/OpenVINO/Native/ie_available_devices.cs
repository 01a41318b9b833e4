/*
 * Pairs a pointer to an array of sbyte string pointers with a native-sized device count.
 */
using System;

namespace Dalledor.OpenVINO.Native;

internal struct ie_available_devices
{
    public unsafe sbyte** devices;
    public nuint num_devices;
}
