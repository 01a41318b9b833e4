/*
 * Provides two color matrices, one per language, decoded from PNG images embedded in the assembly.
 * Both load once, on first use of the class, and a missing resource makes that first use throw.
 */
using System.Drawing;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;

namespace Dalledor.Video
{
    internal static class ErrorImages
    {
        private static ColorMatrix LoadMatrix(string name)
        {
            // For "errorRU" the resource read is Dalledor.Video.Resources.errorRU.png.
            string resourceName = "Dalledor.Video.Resources." + name + ".png";

            using var stream = typeof(ErrorImages).Assembly
                .GetManifestResourceStream(resourceName);
            
            using Bitmap bitmap = new Bitmap(stream);

            return ColorMatrix.LoadFrom(GdiPlusMatrixReader.Instance, bitmap);
        }

        public static readonly ColorMatrix ErrorRu = LoadMatrix("errorRU");
        public static readonly ColorMatrix ErrorEng = LoadMatrix("errorEng");
    }
}
