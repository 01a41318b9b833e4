/*
 * Pointer to an input_shape array, with its count in shape_num.
 */
using System;

namespace Dalledor.OpenVINO.Native;

internal struct input_shapes
{
    public unsafe input_shape* shapes;
    public nuint shape_num;
}
