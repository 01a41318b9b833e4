/*
 * Holds the settings that BaseSeStencilImpl copies in its constructor. The defaults are a white
 * background, black symbols and border, a 12x17 letter size and the flag turned on.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils {
    internal class SeStencilParameters {
        public static Brush BlackForegroundBrush { get; } = Brushes.Black;
        /// <summary>
        /// The constructor assigns this shared instance, and BaseSeStencilImpl replaces exactly
        /// this reference with a grey gradient.
        /// </summary>
        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
        public static Brush BlackBorderBrush { get; } = Brushes.Black;
        public static SizeF DefaultSizeLetter { get; } = new SizeF(12, 17);

        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Цвет символов
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// "Рамка" вокруг основной части трафарета.
        /// </summary>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Used only for non-digit glyphs. Digits keep the stencil's fixed symbol size.
        /// </summary>
        public SizeF LetterSize { get; set; }

        public bool IsEuFlagPresent { get; set; }
        /// <summary>
        /// Null until set. Without segments the stencil gets an empty sample and Validate always
        /// returns false.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public SeStencilParameters() {
            this.BackgroundBrush = WhiteBackgroundBrush;
            this.ForegroundBrush = BlackForegroundBrush;
            this.BorderBrush = BlackBorderBrush;
            this.LetterSize = DefaultSizeLetter;
            this.IsEuFlagPresent = true;
        }
    }
}
