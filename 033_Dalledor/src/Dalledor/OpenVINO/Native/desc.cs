/*
 * Holds a message as a fixed, inline buffer of 256 signed bytes.
 */
namespace Dalledor.OpenVINO.Native;

internal struct desc
{
    public unsafe fixed sbyte msg[256];
}
