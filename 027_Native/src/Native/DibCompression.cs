/*
 * Compression codes 0 through 5; RGB (0) is the value of an unset field.
 */
namespace Native;

// Bitmap compression methods
internal enum DibCompression : uint {
    RGB = 0x0000,
    RLE8 = 0x0001,
    RLE4 = 0x0002,
    BITFIELDS = 0x0003,
    JPEG = 0x0004,
    PNG = 0x0005,
}
