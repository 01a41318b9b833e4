/*
 * Native-sized major and minor numbers plus string pointers for the device name, build number and
 * description.
 */
using System;

namespace Dalledor.OpenVINO.Native;

internal struct ie_core_version
{
    public nuint major;
    public nuint minor;
    public unsafe sbyte* device_name;
    public unsafe sbyte* build_number;
    public unsafe sbyte* description;
}
