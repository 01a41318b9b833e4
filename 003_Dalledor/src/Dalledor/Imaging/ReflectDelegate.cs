/*
 * Callback shape that takes one ImageData as source and another as target.
 */
namespace Dalledor.Imaging
{
    internal delegate void ReflectDelegate(ImageData source, ImageData target);
}
