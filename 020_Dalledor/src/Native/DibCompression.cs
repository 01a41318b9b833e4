/*
 * DIB compression codes, from RGB (0, uncompressed) up to PNG (5).
 */
namespace Native
{
  internal enum DibCompression : uint
  {
    RGB = 0,
    RLE8 = 1,
    RLE4 = 2,
    BITFIELDS = 3,
    JPEG = 4,
    PNG = 5,
  }
}
