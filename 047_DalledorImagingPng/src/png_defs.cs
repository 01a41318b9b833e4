#pragma warning disable CS1591

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Png
{
  //
  // Enumerations
  //

  [Flags]
  public enum PngChunk : uint
  {
    /// <summary>
    /// Bit values match the PNG_INFO_ flags in Constants, so a png_info valid mask can be cast to
    /// this enum directly.
    /// </summary>
    gAMA = 0x0001,
    sBIT = 0x0002,
    cHRM = 0x0004,
    PLTE = 0x0008,
    tRNS = 0x0010,
    bKGD = 0x0020,
    hIST = 0x0040,
    pHYs = 0x0080,
    oFFs = 0x0100,
    tIME = 0x0200,
    pCAL = 0x0400,
    sRGB = 0x0800,
    iCCP = 0x1000,
    sPLT = 0x2000,
    sCAL = 0x4000,
    IDAT = 0x8000,
    eXIf = 0x10000,
  };
}

namespace Dalledor.Imaging.Png.Native
{
  //
  // Structures
  //

  ///
  /// png_xy - CIE xy chromaticities (cHRM chunk)
  ///
  internal struct png_xy
  {
    /// <summary>
    /// Fixed-point values; the layout must match the native struct field for field.
    /// </summary>
    public int redx;
    public int redy;
    public int greenx;
    public int greeny;
    public int bluex;
    public int bluey;
    public int whitex;
    public int whitey;
  }
   
  ///
  /// png_XYZ - CIE XYZ end points
  ///
  internal struct png_XYZ
  {
    public int red_X;
    public int red_Y;
    public int red_Z;
    public int green_X;
    public int green_Y;
    public int green_Z;
    public int blue_X;
    public int blue_Y;
    public int blue_Z;
  }

  /// <summary>
  /// Field order and types must mirror the native layout, since the struct is read in place from
  /// native memory.
  /// </summary>
  internal struct png_color_16
  {
    public byte index;
    public ushort red, green, blue;
    public ushort gray;
  
  }
  
  internal struct png_color_8
  {
    public byte red;
    public byte green;
    public byte blue;
    public byte gray;
    public byte alpha;
  }
   
  /// <summary>
  /// Three bytes per entry, so a palette pointer steps by 3 bytes per colour.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  internal struct png_color
  {
    public byte red, green, blue;
  }
  
  ///
  /// (iCCP chunk, sRGB chunk)
  ///
  internal struct png_colorspace
  {  
    /// <summary>
    /// Stored as a scaled integer, not a floating-point value.
    /// </summary>
    public int gamma;
    public png_xy end_points_xy;
    public png_XYZ end_points_XYZ;
    public ushort rendering_intent;
    public ushort flags;
  }
  
  /// <summary>
  /// Four name characters plus a terminating zero byte.
  /// </summary>
  unsafe internal struct png_unknown_chunk
  {
    public unsafe fixed byte name[5];
    public byte* data;
    /// <summary>
    /// Pointer-sized so it matches size_t on both 32- and 64-bit processes.
    /// </summary>
    public nuint size;
    public byte location;
  }

  /// <summary>
  /// The string fields point into native memory and stay owned by the native side.
  /// </summary>
  unsafe internal struct png_text
  {
    public int compression;
    public sbyte* key;
    public sbyte* text;
    public nuint text_length;
    public nuint itxt_length;
    public sbyte* lang;
    public sbyte* lang_key;
  }

  ///
  /// PngTime
  ///
  /// Represents the modification time of the 
  /// png (tIME chunk), including the year, month, 
  /// day, hour (24-hour format), minute, and second.
  ///
  internal struct png_time
  {
    /// <summary>
    /// Full year, e.g. 2024, rather than an offset.
    /// </summary>
    public ushort year;
    public byte month, day;
    public byte hour, minute, second;
  }  
 
  ///
  /// PngInfo
  ///
  /// Represents basic information that may be
  /// requested before decoding.
  ///
  /// Core structure containing all PNG chunk data 
  /// including:
  /// - Image dimensions, bit depth, color type
  /// - Gamma, color space, and ICC profile info
  /// - Background color, transparency data
  /// - Palette and Histogram
  /// - Physical dimensions 
  /// - Custom chunks and metadata
  /// 
  unsafe internal struct png_info
  {
    /* General information about the image */
    public uint width;
    public uint height;
    /// <summary>
    /// Bit mask of PNG_INFO_ flags; each optional field below is meaningful only when its bit is
    /// set.
    /// </summary>
    public uint valid;
    public nuint rowbytes;              /* bytes needed to hold an untransformed row */
    /// <summary>
    /// Holds num_palette entries, at most PNG_MAX_PALETTE_LENGTH.
    /// </summary>
    public png_color* palette;                /* array of color values (valid & PNG_INFO_PLTE) */
    public ushort num_palette;          /* number of color entries in "palette" */
    public ushort num_trans;            /* number of transparent palette color (tRNS chunk) */
    public byte bit_depth;              /* 1, 2, 4, 8, or 16 bits/channel (from IHDR) */
    public byte color_type;             /* color type (from IHDR) */
    public byte compression_type;       /* must be PNG_COMPRESSION_TYPE_BASE (from IHDR) */
    public byte filter_type;            /* must be PNG_FILTER_TYPE_BASE (from IHDR) */
    public byte interlace_type;         /* One of PNG_INTERLACE_NONE/PNG_INTERLACE_ADAM7 */
    public byte channels;               /* number of data channels per pixel (1, 2, 3, 4) */
    public byte pixel_depth;            /* number of bits per pixel */
    public byte spare_byte;             /* to align the data, and for future use */
    /// <summary>
    /// Field order up to here must not change, as every later field offset depends on it.
    /// </summary>
    public fixed byte signature[8];     /* magic bytes read by libpng from start of file */

    /* The rest of the data is optional.  If you are reading, check the
     * valid field to see what is valid before using any of these.  If you
     * are writing, set the valid field to those chunks you want written,
     * and initialize the appropriate fields below.
     */

    /* The gAMA, sRGB, iCCP and cHRM information are grouped here because they are
     * almost always used as a group.
     */
    public png_colorspace colorspace;

    /* iCCP chunk */
    public sbyte* iccp_name;    /* profile name */
    /// <summary>
    /// Holds iccp_proflen bytes.
    /// </summary>
    public byte* iccp_profile;  /* ICC profile data */
    public uint iccp_proflen;   /* ICC profile data length */

    /* Comment/contributor/copyright/title/description information */
    public int num_text;        /* number of comments read or comments to write */
    public int max_text;        /* size of text array */
    /// <summary>
    /// Holds num_text used entries out of max_text allocated.
    /// </summary>
    public png_text* text;      /* array of comments read or comments to write */

    /* Modification time (tIME chunk) */
    public png_time mod_time;

    /* Significant bits (sBIT chunk) */
    public png_color_8 sig_bit; /* User-supplied significant bits */

    /* Transparency (tRNS chunk) */
    public byte* trans_alpha;   /* Alpha values for paletted files */
    /// <summary>
    /// Used instead of trans_alpha when the image has no palette.
    /// </summary>
    public png_color_16 trans_color; /* Transparent color for non-paletted files */

    /* Background color (bKGD chunk) */
    public png_color_16 background;

    /* Offsets (oFFs chunk) */
    public int x_offset;        /* x offset on page */
    public int y_offset;        /* y offset on page */
    public byte offset_unit_type; /* units for offsets */

    /* Physical pixel dimensions (pHYs chunk) */
    public uint x_pixels_per_unit;   /* horizontal pixel density */
    public uint y_pixels_per_unit;   /* vertical pixel density */
    public byte phys_unit_type;   /* units for pixel density */

    /* Histogram (hIST chunk) */
    public ushort* hist;              /* histogram */

    public sbyte* pcal_purpose;       /* for pCAL chunk */
    public int pcal_X0;               /* for pCAL chunk */
    public int pcal_X1;               /* for pCAL chunk */
    
    public sbyte* pcal_units;         /* for pCAL chunk */
    public sbyte** pcal_params;       /* for pCAL chunk */
    
    public byte pcal_type;            /* for pCAL chunk */
    public byte pcal_nparams;         /* for pCAL chunk */

    /// <summary>
    /// Read-only from managed code; entries flagged here are released by the native side.
    /// </summary>
    public uint free_me;                     /* flags items libpng is responsible for freeing */

    public png_unknown_chunk* unknown_chunks;
    public int unknown_chunks_num;

    public png_sPLT_t* splt_palettes;
    public int splt_palettes_num;

    public byte scal_unit;                /* unit type for sCAL */
    public sbyte* scal_s_width;           /* sCAL width */
    public sbyte* scal_s_height;          /* sCAL height */

    /// <summary>
    /// One pointer per row, height entries in total.
    /// </summary>
    public byte** row_pointers;         /* the image bits */
  }

  /// <summary>
  /// Passed to transform callbacks and describes the row currently being processed.
  /// </summary>
  unsafe internal struct png_row_info
  {
    public uint width;
    public nuint rowbytes;
    public byte color_type;
    public byte bit_depth;
    public byte channels;
    public byte pixel_depth;
  };

  /* Suggested palette entry (sPLT chunk) */
  unsafe internal struct png_sPLT_entry
  {
    /// <summary>
    /// For an 8-bit palette only the low byte of each sample is used.
    /// </summary>
    public ushort red;
    public ushort green;
    public ushort blue;
    public ushort alpha;
    public ushort frequency;
  }                /* Size 10 Bytes */

  /* When the depth of the sPLT palette is 8 bits, the color and alpha samples
    * occupy the LSB of their respective members, and the MSB of each member
    * is zero-filled.  The frequency member always occupies the full 16 bits.
    */
  unsafe internal struct png_sPLT_t
  {
    public sbyte* name;         /* palette name */
    public byte depth;                /* depth of palette */
    public png_sPLT_entry* entries;   /* palette entries */
    public int nentries;              /* number of palette entries */
  }
}
