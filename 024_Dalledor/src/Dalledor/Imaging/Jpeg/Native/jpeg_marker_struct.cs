/*
 * Linked node of saved markers, chained through next, with a data pointer.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal struct jpeg_marker_struct
{
    public unsafe jpeg_marker_struct* next;
    public byte marker;
    public uint original_length;
    public uint data_length;
    public unsafe byte* data;
}
