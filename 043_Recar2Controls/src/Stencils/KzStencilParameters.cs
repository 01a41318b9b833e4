using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Параметры рисования казахстанского номера.
    /// </summary>
    internal class KzStencilParameters
    {
        /// <summary>
        /// Синяя кисть для рисования области КЗ.
        /// </summary>
        public static Brush DarkBlueBackgroundBrush { get; } =  new SolidBrush(Color.FromArgb(2, 47, 125));

        /// <summary>
        /// Кисть для рисования меленьких букв на желтом фоне.
        /// </summary>
        public static Brush BlackForegroundBrush { get; } = Brushes.Black;

        /// <summary>
        /// Кисть для рисования меленьких белых букв.
        /// </summary>
        public static Brush WhiteForegroundBrush { get; } = Brushes.White;

        /// <summary>
        /// Белая кисть для рисования границ.
        /// </summary>
        public static Brush WhiteBorderBrush { get; } = new SolidBrush(Color.FromArgb(200, 200, 200));

        /// <summary>
        /// Черная кисть для рисования границ.
        /// </summary>
        public static Brush BlackBorderBrush { get; } = Brushes.Black;

        /// <summary>
        /// Синяя кисть для рисования границ.
        /// </summary>
        public static Brush BlueBorderBrush { get; } = new SolidBrush(Color.FromArgb(1, 17, 127));

        /// <summary>
        /// Синяя кисть для рисований.
        /// </summary>
        public static Brush BlueForegroundBrush { get; } = new SolidBrush(Color.FromArgb(1, 17, 127));

        /// <summary>
        /// Жёлтая кисть для рисования области КЗ.
        /// </summary>
        public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(243, 188, 3));

        /// <summary>
        /// Красная кисть для рисования для служебных номеров.
        /// </summary>
        public static Brush RedBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(229, 50, 45));

        /// <summary>
        /// Синий цвет для рисования.
        /// </summary>
        public static Color BluePoliceColor { get; } = Color.FromArgb(1, 17, 127);


        /// <summary>
        /// Маленький размер буквы.
        /// </summary>
        public static SizeF SmallSizeLetter { get; } = new SizeF(14, 21);

        /// <summary>
        /// Размер буквы по умолчанию.
        /// </summary>
        public static SizeF DefaultSizeLetter { get; } = new SizeF(12, 17);


        /// <summary>
        /// Конструктор.
        /// </summary>
        public KzStencilParameters()
        {
            // Every stencil starts from white background, black text and border, region line on,
            // default letter size and the national flag; each registration overrides only what
            // differs, so changing a default here changes every stencil that does not set that
            // value.
            BackgroundBrush = WhiteForegroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            IsRegionLine = true;
            LetterSize = DefaultSizeLetter;
            ForegroundColor = Color.Black;
            // FlagType is always set here, so a stencil with no flag must set KzFlagType.None
            // explicitly.
            FlagType = KzFlagType.IsKzFlag;
        }

        /// <summary>
        /// Кисть для рисования фона.
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Кисть для рисования переднего плана
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// Кисть для рисования границ.
        /// </summary>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Цвет для рисования границ.
        /// </summary>
        public Color ForegroundColor { get; set; }

        /// <summary>
        /// Тип рисуемого флага КЗ, если он нужен.
        /// </summary>
        public KzFlagType FlagType { get; set; }

        /// <summary>
        /// Нужно ли рисовать дату (год) после гос номера (для служебных)
        /// </summary>
        public bool KzDiplomaDate { get; set; }

        /// <summary>
        /// Нужно ли рисовать регион
        /// </summary>
        public bool IsRegionLine { get; set; }

        /// <summary>
        /// Размер буквы.
        /// </summary>
        public SizeF LetterSize { get; set; }

        /// <summary>
        /// Сегменты номерного знака.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }
    }
}
