/*
 * Fills a stencil repository builder with the Kazakh plate layouts by calling RegisterStencil once
 * per layout, each time with a factory lambda and one or more string keys. Every factory starts
 * from a new KzStencilParameters, whose constructor sets a white background, black text and
 * border, the region line on, 12×17 letters and the KZ flag. It then overrides only what its
 * layout needs, sets the segment list and passes the parameters to either KzStencilImpl or
 * TwoLinesKzStencilImpl. All brushes come from static properties of KzStencilParameters, so every
 * stencil built here shares the same brush instances.
 */
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Трафареты для казахстанских номеров.
    /// </summary>
    internal static class KzStencils
    {
        /// <summary>
        /// Регистрация трафаретов в источнике.
        /// </summary>
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            // The builder check runs ahead of every RegisterStencil call below, before any layout
            // is registered.
            Argument.IsNotNull(builder, nameof(builder));

            //Обычный
            builder.RegisterStencil(
                () =>
                {
                    // The factory builds a new parameters object each time it runs and captures no
                    // outer variables. Changing one stencil's parameters therefore never reaches
                    // another; only the static brushes and sizes are shared, and those shared
                    // brushes must not be disposed through a single stencil.
                    var par = new KzStencilParameters();
                    // SmallSizeLetter is 14×21, while the constructor default DefaultSizeLetter is
                    // 12×17, so this layout draws its characters at 14×21.
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    // Segments are given as PlateSegment(count, char) in plate order. Here 3 of
                    // '9', 3 of 'X' and 2 of '9' make 8 characters, matching the 000aaa00 groups
                    // of the key. In every registration in this method, the segment counts add up
                    // to the number of characters after the KZ_Nxx_ prefix of the first key.
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, '9')
                    };
                    // The stencil receives the parameters object just built, and no other code
                    // here keeps a reference to it.
                    return new KzStencilImpl(par);
                },
                "KZ_N01_000aaa00",
                "LPR_KZ_000aaa00");

            // This registration and the next six repeat the N01 parameters exactly and differ only
            // in the key. Across the eight N01 keys, each of the three letter positions is written
            // as a or i, covering every combination from aaa to iii.
            builder.RegisterStencil(
                () =>
                {
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N01_000iaa00");
            
            builder.RegisterStencil(
                () =>
                {
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N01_000aia00");
            
            builder.RegisterStencil(
                () =>
                {
                    
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N01_000aai00");
            
            builder.RegisterStencil(
                () =>
                {
                    
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N01_000iii00");
            
            builder.RegisterStencil(
                () =>
                {
                    
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N01_000iai00");
            
            builder.RegisterStencil(
                () =>
                {
                    
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N01_000aii00");
            
            builder.RegisterStencil(
                () =>
                {
                    
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N01_000iia00");

            //Два номера
            builder.RegisterStencil(
                () =>
                {
                    // Two-line layout with the region line and KZ flag kept on. Its segments, 2 +
                    // 3 digits and then 3 letters, follow the KZ_N02_00_000_aaa key. The second
                    // key, LPR_KZ_000_00aaa, holds the same five digits and three letters in
                    // another group order and shares this factory.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.IsRegionLine = true;
                    par.Segments = new[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X')
                    };
                    return new TwoLinesKzStencilImpl(par);
                },
                "KZ_N02_00_000_aaa",
                "LPR_KZ_000_00aaa");

            //Дипломатический российский
            builder.RegisterStencil(
                () =>
                {
                    // The diplomatic layout turns off both the flag and the region line.
                    // LetterSize is left at the 12×17 default, unlike the 14×21 used in the N01
                    // group.
                    var par = new KzStencilParameters();
                    par.FlagType = KzFlagType.None;
                    par.IsRegionLine = false;
                    par.Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N03_a000aaa",
                "LPR_KZ_a000aaa");

            //Копия обычного без региона
            builder.RegisterStencil(
                () =>
                {
                    // The N04 family keeps the N01 colours, flag and 14×21 letters but has only
                    // two letters, so 3 + 2 + 2 = 7 characters. The three registrations that
                    // follow repeat these parameters with the keys 000ai00, 000ii00 and 000ia00.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N04_000aa00",
                "LPR_KZ_000aa00");

            // Копия один номер Казах
            builder.RegisterStencil(
                () =>
                {
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N04_000ai00");
            
            // Копия один номер Казах
            builder.RegisterStencil(
                () =>
                {
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N04_000ii00");
            
            // Копия один номер Казах
            builder.RegisterStencil(
                () =>
                {
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N04_000ia00");

            //Дипломатический
            builder.RegisterStencil(
                () =>
                {
                    // One letter, three digits and two letters make 6 characters. Otherwise it
                    // matches the N03 diplomatic layout, which ends with three letters instead.
                    var par = new KzStencilParameters();
                    par.FlagType = KzFlagType.None;
                    par.IsRegionLine = false;
                    par.Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N05_a000aa",
                "LPR_KZ_a000aa");



            // Two-line form of the N05 segment set, with no flag, no region line and 12×17
            // letters.
            builder.RegisterStencil(
                () =>
                {
                    var par = new KzStencilParameters();
                    par.FlagType = KzFlagType.None;
                    par.IsRegionLine = false;
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X')
                    };
                    return new TwoLinesKzStencilImpl(par);
                },
                "KZ_N06_a000_aa",
                "LPR_KZ_a000_aa");

            // Two-line counterpart of N03, with 1 letter, 3 digits and 3 letters. The order of the
            // FlagType and IsRegionLine assignments has no effect, because each is an independent
            // property set on a fresh object.
            builder.RegisterStencil(
                () =>
                {
                    var par = new KzStencilParameters();
                    par.IsRegionLine = false;
                    par.FlagType = KzFlagType.None;
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X')
                    };
                    return new TwoLinesKzStencilImpl(par);
                },
                "KZ_N07_a000_aaa",
                "LPR_KZ_a000_aaa");

            //два номера, но обычные
            builder.RegisterStencil(
                () =>
                {
                    // Two lines with the region line and KZ flag on. Its 2 + 3 + 2 = 7 characters
                    // are one letter fewer than the N02 layout.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X')
                    };
                    return new TwoLinesKzStencilImpl(par);
                },
                "KZ_N08_00_000_aa",
                "LPR_KZ_000_00aa");

            //служебный
            builder.RegisterStencil(
                () =>
                {
                    // The colours are inverted: white text on the dark blue (2, 47, 125)
                    // background, with the grey-white (200, 200, 200) border brush.
                    // ForegroundColor is set separately as the Color value (1, 17, 127), because
                    // that property holds a Color, not a Brush.
                    var par = new KzStencilParameters();
                    par.ForegroundBrush = KzStencilParameters.WhiteForegroundBrush;
                    par.BorderBrush = KzStencilParameters.WhiteBorderBrush;
                    par.ForegroundColor = KzStencilParameters.BluePoliceColor;
                    par.BackgroundBrush = KzStencilParameters.DarkBlueBackgroundBrush;
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.IsRegionLine = false;
                    // The shield flag type replaces the default KZ flag, and with the region line
                    // off the plate carries only the 1 + 3 + 2 characters.
                    par.FlagType = KzFlagType.IsShield;
                    par.Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N09_a000aa");

            //0000
            builder.RegisterStencil(
                () =>
                {
                    // Yellow background with the constructor's black text and border, and letters
                    // kept at 12×17. The segments are one letter followed by a single run of six
                    // digits, whereas N19 splits the same six digits 3 + 3.
                    var par = new KzStencilParameters();
                    par.IsRegionLine = false;
                    par.FlagType = KzFlagType.None;
                    par.BackgroundBrush = KzStencilParameters.YellowBackgroundBrush;
                    par.Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(6, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N10_a000000",
                "LPR_KZ_a000000");

            //Таможня
            builder.RegisterStencil(
                () =>
                {
                    // Blue text and border on the default white background. The border reuses
                    // BlueForegroundBrush, whose colour (1, 17, 127) equals BlueBorderBrush and
                    // BluePoliceColor. The region line and KZ flag stay on from the constructor,
                    // and letters stay 12×17.
                    var par = new KzStencilParameters();
                    par.ForegroundBrush = KzStencilParameters.BlueForegroundBrush;
                    par.BorderBrush = KzStencilParameters.BlueForegroundBrush;
                    par.ForegroundColor = KzStencilParameters.BluePoliceColor;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N11_000aa00");

            //Служебный два номера
            builder.RegisterStencil(
                () =>
                {
                    // Two-line form of the same blue-on-white scheme, using the 2 + 3 + 2 segments
                    // of N08.
                    var par = new KzStencilParameters();
                    par.ForegroundBrush = KzStencilParameters.BlueForegroundBrush;
                    par.BorderBrush = KzStencilParameters.BlueForegroundBrush;
                    par.ForegroundColor = KzStencilParameters.BluePoliceColor;
                    par.Segments = new[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X')
                    };
                    return new TwoLinesKzStencilImpl(par);
                },
                "KZ_N12_00_000_aa");

            //Консульский
            builder.RegisterStencil(
                () =>
                {
                    // Black foreground and border are assigned the same brushes the constructor
                    // already set; the flag and region line are kept. The background is yellow and
                    // letters are 14×21. The seven characters are split 1 + 4 + 2, even though the
                    // key groups them as a and 000000.
                    var par = new KzStencilParameters();
                    par.ForegroundBrush = KzStencilParameters.BlackForegroundBrush;
                    par.BorderBrush = KzStencilParameters.BlackBorderBrush;
                    par.BackgroundBrush = KzStencilParameters.YellowBackgroundBrush;
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(4, '9'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N13_a000000");

            //Дипломатический с флагом
            builder.RegisterStencil(
                () =>
                {
                    // Only four characters, 2 digits followed by 2 letters, drawn next to the
                    // IsKzPresidentFlag flag type, with no region line.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.FlagType = KzFlagType.IsKzPresidentFlag;
                    par.IsRegionLine = false;
                    par.Segments = new[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(2, 'X')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N14_00aa");

            //Случебный новый
            builder.RegisterStencil(
                () =>
                {
                    // Administration flag type with 3 digits and 3 letters. The next registration
                    // is identical except for its two-letter last segment and the KZ_N16_000aa
                    // key.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.FlagType = KzFlagType.IsKzAdministrationFlag;
                    par.IsRegionLine = false;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, 'X')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N15_000aaa");
            
            //Случебный новый
            builder.RegisterStencil(
                () =>
                {
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.FlagType = KzFlagType.IsKzAdministrationFlag;
                    par.IsRegionLine = false;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N16_000aa");

            //Новый обычный
            builder.RegisterStencil(
                () =>
                {
                    // Dark blue background with white text, like N09, but it keeps the KZ flag and
                    // turns the region line on. The plate has digits only, split 4 + 2.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.FlagType = KzFlagType.IsKzFlag;
                    par.ForegroundBrush = KzStencilParameters.WhiteForegroundBrush;
                    par.BorderBrush = KzStencilParameters.WhiteBorderBrush;
                    par.ForegroundColor = KzStencilParameters.BluePoliceColor;
                    par.BackgroundBrush = KzStencilParameters.DarkBlueBackgroundBrush;
                    par.IsRegionLine = true;
                    par.Segments = new[]
                    {
                        new PlateSegment(4, '9'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N17_000000");

            //Гостевой обычный
            builder.RegisterStencil(
                () =>
                {
                    // Star flag type with the region line on and the 3 + 2 + 2 segment split of
                    // N04.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.FlagType = KzFlagType.IsStar;
                    par.ForegroundBrush = KzStencilParameters.WhiteForegroundBrush;
                    par.BorderBrush = KzStencilParameters.WhiteBorderBrush;
                    par.ForegroundColor = KzStencilParameters.BluePoliceColor;
                    // BlackForegroundBrush is Brushes.Black, so this plate puts white text on a
                    // black background with the (200, 200, 200) border.
                    par.BackgroundBrush = KzStencilParameters.BlackForegroundBrush;
                    par.IsRegionLine = true;
                    par.Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N18_000aa00");

            //Грузовой
            builder.RegisterStencil(
                () =>
                {
                    // Yellow background with the KZ flag and no region line. It has one letter and
                    // six digits split 3 + 3, compared with the single six-digit segment of N10.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.FlagType = KzFlagType.IsKzFlag;
                    par.IsRegionLine = false;
                    par.BackgroundBrush = KzStencilParameters.YellowBackgroundBrush;
                    par.Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N19_a000000");

            //Новый диппломатический
            builder.RegisterStencil(
                () =>
                {
                    // Two-line layout with 4 digits and 2 letters. It has no flag and no region
                    // line, and keeps the default 12×17 letters and black-on-white colours.
                    var par = new KzStencilParameters();
                    par.IsRegionLine = false;
                    par.FlagType = KzFlagType.None;
                    par.Segments = new[]
                    {
                        new PlateSegment(4, '9'),
                        new PlateSegment(2, 'X')
                    };
                    return new TwoLinesKzStencilImpl(par);
                },
                "KZ_N20_0000_aa");

            //2 таможня
            builder.RegisterStencil(
                () =>
                {
                    // Two lines, yellow background, KZ flag and region line. It is the only layout
                    // here with four segments, 2 + 1 + 2 + 2 for 7 characters. Its second key,
                    // LPR_KZ_a00_0000, puts the letter first but shares this factory.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.FlagType = KzFlagType.IsKzFlag;
                    par.IsRegionLine = true;
                    par.BackgroundBrush = KzStencilParameters.YellowBackgroundBrush;
                    par.Segments = new[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(1, 'X'),
                        new PlateSegment(2, '9'),
                        new PlateSegment(2, '9')
                    };
                    return new TwoLinesKzStencilImpl(par);
                },
                "KZ_N21_00_a00_00",
                "LPR_KZ_a00_0000");
            
            //2 служебный
            builder.RegisterStencil(
                () =>
                {
                    // Same two-line structure and flag as N21, but with three letters in the
                    // middle segment and the default white background.
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.DefaultSizeLetter;
                    par.FlagType = KzFlagType.IsKzFlag;
                    par.IsRegionLine = true;
                    par.Segments = new[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, '9')
                    };
                    return new TwoLinesKzStencilImpl(par);
                },
                "KZ_N22_00_aaa_00",
                "LPR_KZ_aaa_0000");

            // Red background with white text, the KZ flag, no region line and 14×21 letters. It
            // has one letter and six digits split 3 + 3.
            builder.RegisterStencil(
                () =>
                {
                    var par = new KzStencilParameters();
                    par.LetterSize = KzStencilParameters.SmallSizeLetter;
                    par.FlagType = KzFlagType.IsKzFlag;
                    // This is the only registration in the method that sets KzDiplomaDate. Every
                    // other layout keeps the property's false default.
                    par.KzDiplomaDate = true;
                    par.IsRegionLine = false;
                    // RedBackgroundBrush, (229, 50, 45), is used by this layout only.
                    par.BackgroundBrush = KzStencilParameters.RedBackgroundBrush;
                    par.ForegroundBrush = KzStencilParameters.WhiteForegroundBrush;
                    par.Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9'),
                        new PlateSegment(3, '9')
                    };
                    return new KzStencilImpl(par);
                },
                "KZ_N23_a000000");
        }
    }
}
