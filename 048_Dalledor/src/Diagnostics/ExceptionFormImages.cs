using System.Drawing;
using System.IO;
using System.Reflection;

namespace Dalledor.Diagnostics {
    /// <summary>
    /// Images load once, when the class is first touched; a missing resource leaves its field null,
    /// so callers must handle a null image.
    /// </summary>
    internal static class ExceptionFormImages {
        public static readonly Bitmap Info = LoadImage("img_info");
        public static readonly Bitmap Warning = LoadImage("img_warning");
        public static readonly Bitmap Error = LoadImage("img_error");

        private static Bitmap LoadImage(string name) {
            string resourceName = "Dalledor.ExceptionForm.Images." + name + ".png";

            using (Stream stream = typeof(ExceptionFormImages).Assembly.GetManifestResourceStream(resourceName)) {
                if (stream == null)
                    return null;

                // The bitmap is copied while the stream is still open, so it does not need the
                // stream that the using block disposes.
                using (Bitmap source = new Bitmap(stream))
                    return new Bitmap(source);
            }
        }
    }
}
