/*
 * Loads the widget icons from embedded PNG resources and exposes them as shared static images; all
 * of them load together when the class is first used.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Dalledor.Widgets
{
    internal static class Images
    {
        private static Bitmap LoadBitmap(string name)
        {
            using Stream stream = typeof(Images).Assembly
                .GetManifestResourceStream("Dalledor.IPL.UI.Transform.UI.Images." + name)!;
            using Bitmap source = new Bitmap(stream);
            // The copy lets the resource stream and the first bitmap be disposed, since a GDI+
            // bitmap built from a stream needs that stream to stay open.
            return new Bitmap(source);
        }

        public static Image Close { get; } = LoadBitmap("close.png");

        public static Image Pencil { get; } = LoadBitmap("pencil.png");

        public static Image Geometry { get; } = LoadBitmap("geometry.png");

        public static Image Color { get; } = LoadBitmap("color.png");

        public static Image Input { get; } = LoadBitmap("input.png");

        public static Image Output { get; } = LoadBitmap("output.png");

        public static Image Equality { get; } = LoadBitmap("equals.png");

        public static Image GridOn { get; } = LoadBitmap("grid-large.png");
    }
}
