/*
 * Interlace choice with explicit values 0 and 1, matching PNG's interlace byte.
 */
namespace Dalledor.Imaging
{
    public enum PngInterlaceMethod
    {
        None = 0,
        Adam7 = 1,
    }
}
