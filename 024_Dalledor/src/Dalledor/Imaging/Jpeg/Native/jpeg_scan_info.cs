/*
 * One scan script entry: up to four component indices plus progression parameters.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal struct jpeg_scan_info
{
    public int comps_in_scan;

    public unsafe fixed int component_index[4];
    public int Ss, Se, Ah, Al;
}
