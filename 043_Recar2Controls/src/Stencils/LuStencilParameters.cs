using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Параметры шаблонов номерных знаков LU
    /// </summary>
    internal class LuStencilParameters
    {
        /// <summary>
        /// Получить/установить кисть фона
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Получить/установить кисть символов
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// Получить/установить кисть границы
        /// </summary>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Получить/установить цвет символов
        /// </summary>
        public Color ForegroundColor { get; set; }

        /// <summary>
        /// Получить/установить наличие флага ЕС
        /// </summary>
        public bool IsEuFlagPresent { get; set; }

        /// <summary>
        /// Получить/установить сегменты для рисования номера
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        /// <summary>
        /// Задать параметры по умолчанию
        /// </summary>
        public LuStencilParameters()
        {
            // The defaults are a yellow background, black characters, a black border and the EU
            // flag on. Segments stay null and must be set by the caller, or nothing validates or
            // draws.
            BackgroundBrush = YellowBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            IsEuFlagPresent = true;
        }

        /// <summary>
        /// Получить "жёлтую" кисть фона
        /// </summary>
        public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(255, 209, 1));

        /// <summary>
        /// Получить "чёрную" кисть цвета букв
        /// </summary>
        public static Brush BlackForegroundBrush { get; } = Brushes.Black;

        /// <summary>
        /// Получить чёрную кисть границ рамки
        /// </summary>
        public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
    }
}
