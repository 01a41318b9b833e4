/*
 * Holds two emblem bitmaps named by embedded resource, each wrapped in Lazy so a bitmap is created
 * on first Value access. The stencils read Value when painting the background.
 */
using System;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal static class ChStencilResources
    {
        /// <summary>
        /// Герб Швейцарии.
        /// </summary>
        public static Lazy<Bitmap> ChEmblem { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ChEmblem.png");

        /// <summary>
        /// Герб Кантона.
        /// </summary>
        public static Lazy<Bitmap> KantonEmblem { get; } = Utility.LazyLoadBitmap("Recar2.Resources.KantonEmblem.png");
    }
}
