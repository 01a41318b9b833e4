/*
 * Carries the settings that ByStencilImpl reads in its constructor, plus shared static brushes,
 * colours and letter sizes for callers to choose from. ByStencilImpl compares brushes by reference
 * with these static instances, so brush-dependent layouts match only when the same instance is
 * passed in.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    class ByStencilParameters
    {
        public static Brush DarkBlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(2, 47, 125));
        public static Brush BlackForegroundBrush { get; } = Brushes.Black;
        public static Brush WhiteForegroundBrush { get; } = Brushes.White;
        public static Brush WhiteBorderBrush { get; } = new SolidBrush(Color.FromArgb(200, 200, 200));
        public static Brush BlackBorderBrush { get; } = Brushes.Black;
        /// <summary>
        /// RedBackgroundBrush, RedForegroundBrush and RedBorderBrush are all Brushes.Red, and
        /// BlackForegroundBrush and BlackBorderBrush are both Brushes.Black, so reference
        /// comparisons cannot tell them apart.
        /// </summary>
        public static Brush RedBackgroundBrush { get; } = Brushes.Red;
        public static Brush RedForegroundBrush { get; } = Brushes.Red;
        public static Brush RedBorderBrush { get; } = Brushes.Red;
        public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(243, 188, 3));
        public static Color BluePoliceColor { get; } = Color.FromArgb(1, 17, 127);
        public static SizeF SmallSizeLetter { get; } = new SizeF(14, 21);
        public static SizeF DefaultSizeLetter { get; } = new SizeF(12, 17);
        public bool IsEuFlagPresent
        {
            get; set;
        }
        public Brush BackgroundBrush
        {
            get; set;
        }
        public Brush ForegroundBrush
        {
            get; set;
        }
        public Brush BorderBrush
        {
            get; set;
        }
        public Color ForegroundColor
        {
            get; set;
        }
        public ByFlagType FlagType
        {
            get; set;
        }
        public TwoLineFlagDockStyle FlagDockStyle
        {
            get; set;
        }
        public SizeF LetterSize
        {
            get; set;
        }
        public int PlateType
        {
            get; set;
        }
        public IReadOnlyList<PlateSegment> Segments
        {
            get; set;
        }
        /// <summary>
        /// The default background is the Brushes.White instance, which ByStencilImpl replaces with
        /// a grey gradient. Segments stays null until a caller sets it.
        /// </summary>
        public ByStencilParameters()
        {
            BackgroundBrush = WhiteForegroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            LetterSize = DefaultSizeLetter;
            ForegroundColor = Color.Black;
            FlagType = ByFlagType.IsByFlag;
        }
    }
}
