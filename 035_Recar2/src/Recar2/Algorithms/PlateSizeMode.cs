/*
 * Two plate size modes, Relative (0) and Pixel (1), with no attributes.
 */
namespace Recar2.Algorithms
{
    public enum PlateSizeMode
    {
        Relative,

        Pixel
    }
}
