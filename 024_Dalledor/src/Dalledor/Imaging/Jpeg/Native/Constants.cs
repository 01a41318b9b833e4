namespace Dalledor.Imaging.Jpeg.Native;

/// <summary>
/// The codec's boolean is a C int on Linux (jmorecfg.h; the structures declare it so), so TRUE and
/// FALSE are plain numbers rather than bool; as arguments they widen to the int the library reads.
/// </summary>
internal static class Constants
{
    public const byte TRUE = 1;
    public const byte FALSE = 0;

    /// <summary>
    /// Return codes of jpeg_read_header; JPEG_SUSPENDED means the source ran out of input.
    /// </summary>
    public const int JPEG_SUSPENDED = 0;
    public const int JPEG_HEADER_OK = 1;
    public const int JPEG_HEADER_TABLES_ONLY = 2;

    /// <summary>
    /// Return codes of jpeg_consume_input.
    /// </summary>
    public const int JPEG_REACHED_SOS = 1;
    public const int JPEG_REACHED_EOI = 2;
    public const int JPEG_ROW_COMPLETED = 3;
    public const int JPEG_SCAN_COMPLETED = 4;

    /// <summary>
    /// Coefficients per 8x8 DCT block: 8 times 8 gives 64.
    /// </summary>
    public const int DCTSIZE2 = 64;

    /// <summary>
    /// JPEG marker codes; RST0 through RST7 occupy 0xD0 to 0xD7.
    /// </summary>
    public const byte JPEG_RST0 = 0xD0;
    public const byte JPEG_EOI = 0xD9;
    public const byte JPEG_APP0 = 0xE0;
    public const byte JPEG_COM = 0xFE;

    public const int NUM_QUANT_TBLS = 4;
    public const int NUM_HUFF_TBLS = 4;
    public const int NUM_ARITH_TBLS = 16;

    public const int C_MAX_BLOCKS_IN_MCU = 10;
    public const int D_MAX_BLOCKS_IN_MCU = 10;

    public const int MAX_COMPS_IN_SCAN = 4;

    /// <summary>
    /// Buffer sizes for formatted messages and string message parameters.
    /// </summary>
    public const int JMSG_LENGTH_MAX = 200;
    public const int JMSG_STR_PARM_MAX = 80;
}
