/*
 * Carries the settings EstStencilImpl copies in its constructor. Defaults are white background,
 * black foreground and border, and the EU flag on; Segments stays null until set, which leaves the
 * stencil with no positions and an empty sample.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Параметры для реализации трафарета Эстонии.
    /// </summary>
    internal class EstStencilParameters
    {
        #region Стили

        public static Brush BlackForegroundBrush { get; } = Brushes.Black;
        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
        public static Brush BlackBorderBrush { get; } = Brushes.Black;

        #endregion

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }

        public Boolean IsEuFlagPresent { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public EstStencilParameters()
        {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;

            IsEuFlagPresent = true;
        }
    }
}
