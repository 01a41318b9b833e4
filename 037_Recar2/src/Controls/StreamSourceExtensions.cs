using System.Drawing;
using System.Runtime.CompilerServices;
using Dalledor;
using Recar2.Models;

namespace Recar2.Controls
{
    /// <summary>
    /// Images of stream sources (the models' emblems and icons) for drawing: each source is read
    /// and decoded once, and its image is kept as long as the source lives.
    /// </summary>
    internal static class StreamSourceExtensions
    {
        private static readonly ConditionalWeakTable<IStreamSource, Image> Images = new ConditionalWeakTable<IStreamSource, Image>();

        public static Image GetCachedImage([NotNull] this IStreamSource source)
        {
            Verify.Argument.IsNotNull(source, nameof(source));

            return Images.GetValue(source, s =>
                {
                    // The image is copied, so it does not depend on the stream after it closes.
                    using (var stream = s.GetStream())
                    using (var image = Image.FromStream(stream))
                    {
                        return new Bitmap(image);
                    }
                });
        }
    }
}
