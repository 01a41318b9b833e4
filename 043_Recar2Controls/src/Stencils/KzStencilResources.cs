using System;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Ресурсы, используемые для рисования казахстанских номеров.
    /// </summary>
    internal static class KzStencilResources
    {
        /// <summary>
        /// Флаг Казахстана.
        /// </summary>
        public static Lazy<Bitmap> SvgKzFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.KzFlag.png");

        /// <summary>
        /// Щит.
        /// </summary>
        public static Lazy<Bitmap> SvgShield { get; } = Utility.LazyLoadBitmap("Recar2.Resources.KzMvdEmblem.png");

        /// <summary>
        /// Символ Казахстана.
        /// </summary>
        public static Lazy<Bitmap> SvgKzSymbol { get; } = Utility.LazyLoadBitmap("Recar2.Resources.KZSymbol.png");

        /// <summary>
        /// Дата аттестата похожая на дату выпуска.
        /// </summary>
        public static Lazy<Bitmap> KzDiplomaDate { get; } = Utility.LazyLoadBitmap("Recar2.Resources.KzDiplomaDate.png");
    }
}
