/*
 * Pairs an input's native name string with its dimensions, which are stored inline.
 */
namespace Dalledor.OpenVINO.Native;

internal struct input_shape
{
    public unsafe sbyte* name;
    public dimensions shape;
}
