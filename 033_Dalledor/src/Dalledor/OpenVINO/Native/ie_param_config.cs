/*
 * Names a parameter and points to its ie_param value.
 */
namespace Dalledor.OpenVINO.Native;

internal struct ie_param_config
{
    public unsafe sbyte* name;
    public unsafe ie_param* param;
}
