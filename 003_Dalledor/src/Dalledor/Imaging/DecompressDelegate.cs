/*
 * Unsafe callback shape taking an ImageData source, raw byte target and int stride.
 */
namespace Dalledor.Imaging
{
    internal unsafe delegate void DecompressDelegate(ImageData source, byte* target, int targetStride);
}
