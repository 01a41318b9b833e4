/*
 * Native resize codes; the values 0 to 2 match the public ResizeAlgorithm values.
 */
namespace Dalledor.OpenVINO.Native;

internal enum resize_alg_e
{
    NO_RESIZE = 0,
    RESIZE_BILINEAR = 1,
    RESIZE_AREA = 2
}
