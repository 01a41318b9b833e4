/*
 * Mirror of a native quantization table: 64 ushort entries and a sent flag.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal struct JQUANT_TBL
{
    public unsafe fixed ushort quantval[64];
    public byte sent_table;
}
