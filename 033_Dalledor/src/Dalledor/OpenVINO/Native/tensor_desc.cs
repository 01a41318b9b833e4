/*
 * Describes a tensor by its layout, inline dimensions and element precision.
 */
namespace Dalledor.OpenVINO.Native;

internal struct tensor_desc
{
    public layout_e layout;
    public dimensions dims;
    public precision_e precision;
}
