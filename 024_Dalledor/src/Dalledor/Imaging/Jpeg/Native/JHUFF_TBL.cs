/*
 * Mirror of a native Huffman table: 17 count bytes, 256 symbol bytes and a sent flag.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal struct JHUFF_TBL
{
    public unsafe fixed byte bits[17];
    public unsafe fixed byte huffval[256];
    public byte sent_table;
}
