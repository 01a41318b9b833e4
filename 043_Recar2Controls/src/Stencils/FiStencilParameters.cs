using System.Collections.Generic;

namespace Recar2.Controls.Stencils
{
    using System.Drawing;

    /// <summary>
    /// Defaults: the shared white background, which the stencil turns into a gradient, black text
    /// and border, the flag on, and no segments.
    /// </summary>
    internal class FiStencilParameters
    {
        #region Static properties
        /// <summary>
        /// Белыя заливка
        /// </summary>
        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

        /// <summary>
        /// Черная заливка
        /// </summary>
        public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0,0,0));
        
        /// <summary>
        /// Черная заливка рамки
        /// </summary>
        public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0,0,0));
        #endregion

        #region BackgroundBrush 
        /// <summary>
        /// Цвет заливки фона, Брашь
        /// </summary>
        public Brush? BackgroundBrush { get; set; }

        #endregion
        #region ForegroundBrush 
        /// <summary>
        /// Цвет заливки основного содержимого, Брашь
        /// </summary>
        public Brush? ForegroundBrush { get; set; }

        #endregion
        #region BorderBrush 
        /// <summary>
        /// Цвет заливки границы, Брашь
        /// </summary>
        public Brush? BorderBrush { get; set; }

        #endregion
        #region ForegroundColor 
        /// <summary>
        /// Цвет заливки основного содержимого
        /// </summary>
        public Color ForegroundColor { get; set; }

        #endregion
        #region IsEUFlagPresent
        /// <summary>
        /// Признак наличия флага ЕС
        /// </summary>
        public bool IsEuFlagPresent { get; set; }
        #endregion
        #region Segments
        /// <summary>
        /// Группы символов в заменителе
        /// </summary>
        public IReadOnlyList<PlateSegment>? Segments { get; set; }
        #endregion

        /// <summary>
        /// Инициализация параметров по умолчанию
        /// </summary>
        public FiStencilParameters()
        {
            // This must stay the shared static brush, because the stencil detects white by
            // reference.
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush     = BlackBorderBrush;
            // Segments are left null, so a stencil built from the defaults alone validates nothing
            // and has an empty sample.
            IsEuFlagPresent = true;
        }
    }
}
