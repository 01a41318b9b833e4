/*
 * Carries the brushes, flag setting and segment pattern for one stencil. A new instance starts
 * with a white background, black foreground and border, no flag, and a null Segments list.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal class EsStencilParameters
    {
        #region Static fields

        /// <summary>
        /// These are shared instances. BaseEsStencilImpl compares BackgroundBrush by reference with
        /// Brushes.White and with RedBackgroundBrush, so the special handling only applies when
        /// these exact objects are passed, not merely equal colours.
        /// </summary>
        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
        public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
        public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
        public static Brush RedBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(127, 7, 8));

        #endregion

        #region Properties

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        public bool IsEuFlagPresent { get; set; }

        //String pattern in segments' representation
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        #endregion

        #region Public members

        public EsStencilParameters() {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            IsEuFlagPresent = false;
        }

        #endregion
    }
}
