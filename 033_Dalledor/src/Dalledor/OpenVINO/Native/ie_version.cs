/*
 * Wraps a single pointer to the native API version string.
 */
namespace Dalledor.OpenVINO.Native;

internal struct ie_version
{
    public unsafe sbyte* api_version;
}
