/*
 * Turns an embedded resource into a bitmap that is loaded on first use. Decoding it into a fresh
 * Bitmap lets the stream and the source image be disposed, since GDI+ images read from a stream
 * need that stream to stay open.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal static class Utility
{
    public static Lazy<Bitmap> LazyLoadBitmap(string resourceName)
    {
        // Passing false turns off thread safety for the lazy value, so concurrent first reads may
        // each load the resource.
        return new Lazy<Bitmap>(() =>
        {
            using (var stream = typeof(Utility).Assembly.GetManifestResourceStream(resourceName)!)
            using (var source = Image.FromStream(stream))
                return new Bitmap(source);
        }, false);
    }
}
