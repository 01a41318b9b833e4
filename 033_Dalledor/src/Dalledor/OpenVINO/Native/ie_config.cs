/*
 * Singly linked name/value pair of native strings, where next points to the following entry.
 */
namespace Dalledor.OpenVINO.Native;

internal struct ie_config
{
    public unsafe sbyte* name;
    public unsafe sbyte* value;
    public unsafe ie_config* next;
}
