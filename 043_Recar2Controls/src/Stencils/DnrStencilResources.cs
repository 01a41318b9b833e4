/*
 * Exposes the DNR flag bitmap from an embedded resource; Lazy defers loading until Value is first
 * read while drawing.
 */
#region Using
using System;
using System.Drawing;
using Dalledor;
using Dalledor.Framework;
#endregion

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Загрузчик ресурсов для параметров ДНР.
    /// </summary>
    internal static class DnrStencilResources
    {
        public static Lazy<Bitmap> SvgDnrFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.DnrFlag.png");
    }
}
