/*
 * Mutable settings passed to the plate stencil constructors, which copy the values once when the
 * stencil is built. Defaults are the shared Brushes.White background, black foreground and border
 * brushes, no flag, and null segments.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal class ChStencilParameters
    {
        public ChStencilParameters()
        {
            // Keeping the Brushes.White instance itself lets the stencil constructors detect this
            // default by reference and swap in a gradient.
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            FlagType = ChFlagType.None;
        }

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Цвет символов.
        /// Используется при рендеринге символов открытого формата.
        /// </summary>
        public Color ForegroundColor { get; set; }

        /// <summary>
        /// Эмблема флага, размещаемая на регистрационном знаке.
        /// </summary>
        public ChFlagType FlagType { get; set; }

        /// <summary>
        /// Сегменты регистрационного знака.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
        /// <summary>
        /// Static SolidBrush instances, created once and shared by every parameters object that
        /// keeps the defaults.
        /// </summary>
        public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
        public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
    }
}
