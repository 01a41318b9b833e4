using System.Drawing;

namespace Recar2.Algorithms.UI.Properties
{
    /// <summary>
    /// The icons of the image source factories. The part came without its image resources, so
    /// they are absent (null); the selector draws no icon then.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap ImgImageMatrixImageSource => null;

        internal static Bitmap ImgVideoImageSource => null;
    }
}
