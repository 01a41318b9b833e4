using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils {
    internal class RoStencilParameters {
        /// <summary>
        /// These defaults are shared static brush instances. RoStencilImpl compares BackgroundBrush
        /// by reference against Brushes.White to decide on the gradient.
        /// </summary>
        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
        public static Brush BlackForegroundBrush { get; } = Brushes.Black;
        public static Brush BlackBorderBrush { get; } = Brushes.Black;

        /// <summary>
        /// Показывает, есть ли на трафарете ЕС-флаг.
        /// Это может быть надо, к примеру, при скалировании трафарета.
        /// </summary>
        public bool IsEuFlagPresent { get; set; }

        /// <summary>
        /// Цвет притрафареловки и цвет непритрафареленых символов.
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Цвет символов
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// "Рамка" вокруг основной части трафарета.
        /// </summary>
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        /// <summary>
        /// By default a stencil has a white background, black characters, a black border and an EU
        /// flag. Segments stay null until the caller sets them, and with null Segments nothing is
        /// drawn and Validate returns false.
        /// </summary>
        public RoStencilParameters() {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            IsEuFlagPresent = true;
        }
    }
}
