/*
 * Paints a single-line plate. The constructor copies brushes, flag type, letter size and segments
 * from a ByStencilParameters, then works out one character rectangle per segment slot and a sample
 * string. Draw later paints the background, the flag or emblem, and then the plate glyphs into
 * those rectangles. The layout is chosen once, by matching the segment list (and for some layouts
 * a brush) against fixed patterns; a list that matches nothing yields no rectangles, so only the
 * background is painted. Validate checks a plate string against the same segments and is
 * independent of drawing. The positions are computed only in the constructor, so setting Segments,
 * FlagType or a brush afterwards leaves the layout unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;

using Dalledor;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// All coordinates in this class are in the stencil's own fixed units. Draw maps them onto the
    /// target rectangle through the transform returned by SetScale.
    /// </summary>
    class ByStencilImpl : BaseByStencil
    {
        public ByFlagType FlagType
        {
            get; set;
        }
        /// <summary>
        /// Set once in the constructor from GetSamplePlate. It is getter-only, so it always
        /// reflects the segments given at construction.
        /// </summary>
        public override string SamplePlate
        {
            get;
        }
        public bool IsFlagPresent
        {
            get; set;
        }
        /// <summary>
        /// Size used for every glyph that is neither a digit nor a dash (see RenderGlyph). Digits
        /// always use SymbolSize.
        /// </summary>
        public SizeF LetterSize
        {
            get; set;
        }
        /// <summary>
        /// Ordered pattern of the plate, where each segment covers Length slots. MatchPosition
        /// understands the types '9', 'X' and '-' and rejects every other type unless the plate
        /// character is '#'.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments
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
        /// <summary>
        /// When this is null, RenderBackground fills the whole plate with BackgroundBrush and
        /// paints no separate border.
        /// </summary>
        public Brush BorderBrush
        {
            get; set;
        }
        public ByStencilImpl(ByStencilParameters parameters)
        {
            Argument.IsNotNull(parameters, "parameters");

            // This is a reference comparison. Only the exact Brushes.White instance, which
            // ByStencilParameters uses by default, is replaced with a top-to-bottom grey gradient
            // over DefaultPaintRect; any other white brush is kept as given.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;

            FlagType = parameters.FlagType;
            LetterSize = parameters.LetterSize;
            Segments = parameters.Segments;

            // This must run after the brushes, FlagType and Segments are assigned, because
            // GetCharPositions reads all of them to choose the layout mode and the left margin.
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }
        /// <summary>
        /// Builds several closed figures in stencil units from arcs and line runs. GraphicsPath
        /// fills in alternate mode by default, so when RenderBackground fills this path, any figure
        /// enclosed by another one is left unfilled.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            var g = new GraphicsPath();
            // Arc angles are in degrees, measured clockwise from the x axis; a negative sweep runs
            // counter-clockwise from the start angle.
            g.AddArc(5.7f, 16.18f, 5.7f, 5.7f, 50, -148);
            g.AddLines(new PointF[] {
                new PointF(9.3f, 16.18f),
                new PointF(4.8f, 16.18f),
                new PointF(4.8f, 26.2f),
                new PointF(9.3f, 26.2f),
            });
            g.AddArc(6.6f, 20.5f, 5.4f, 5.7f, 87, -148);
            // CloseFigure ends the current figure, so the next AddLines starts a new one instead
            // of being joined to the previous arc by a connecting line.
            g.CloseFigure();
            g.AddLines(new PointF[] {
                new PointF(8.4f, 17.5f),
                new PointF(6.3f, 17.5f),
                new PointF(6.3f, 20.2f),
                new PointF(8.4f, 20.2f),
            });
            g.AddArc(7.5f, 17.5f, 2.4f, 2.7f, 90, -180);
            g.CloseFigure();
            g.AddLines(new PointF[] {
                new PointF(7.8f, 21.7f),
                new PointF(6.3f, 21.7f),
                new PointF(6.3f, 24.7f),
                new PointF(8.4f, 24.7f),
            });
            g.AddArc(8.1f, 21.7f, 2.4f, 3.0f, 90, -180);
            g.CloseFigure();
            g.AddLines(new PointF[] {
                new PointF(12.3f, 16.0f),
                new PointF(13.5f, 16.0f),
                new PointF(15.78f, 20.2f),
                new PointF(17.7f, 16.0f),
                new PointF(18.9f, 16.0f),
                new PointF(18.9f, 16.3f),
                new PointF(16.5f, 21.7f),
                new PointF(16.5f, 26.2f),
                new PointF(15.3f, 26.2f),
                new PointF(15.3f, 21.7f),
                new PointF(12.3f, 16.0f)
            });
            g.CloseFigure();
            return g;
        }

        /// <summary>
        /// Built once for the type and shared by every instance. After construction it is only
        /// read, by FillPath.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        /// Holds one rectangle per segment slot, dash slots included, in segment order; RenderPlate
        /// walks it with its slot counter. It is shorter than the slot count when the chosen mode
        /// has no case for some segment, and empty when no mode matched.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        /// <summary>
        /// Validates if a <paramref name="plate"/> fulfills the stencil's requirements, <b>case insensitively</b>.
        /// </summary>
        public override bool Validate(string plate)
        {
            // A null plate or null Segments never validates. The plate must fill the segments
            // exactly: no character may be missing or left over.
            if (Segments != null && plate != null)
            {
                // Example, with segments 4×'9', 2×'X', a dash of length 1 and 1×'9': "1234AB-5"
                // has 8 characters and takes the case 8 branch, where the dash must be present.
                // "1234AB5" takes the default branch, where it must be absent. When the segments
                // contain no dash and total 8, both branches give the same answer.
                switch (plate.Length)
                {
                    // A plate of any length but 8 carries no separators: dash segments are skipped
                    // and the other segments consume plate characters in order.
                    default:
                        int i = 0;
                        foreach (var seg in Segments)
                        {
                            if (seg.Type != '-')
                            {
                                for (int j = 0; j < seg.Length; j++)
                                {
                                    if (i >= plate.Length)
                                        return false;
                                    // A '#' in the plate passes any slot. Letters of either case
                                    // pass 'X', since char.IsLetter does not look at case.
                                    if (!MatchPosition(seg.Type, plate[i]))
                                        return false;
                                    i++;
                                }
                            }
                        }
                        // Rejects leftover characters. For example, "1234AB567" against the
                        // segments above stops with i = 7 of 9 and fails.
                        if (i != plate.Length)
                            return false;
                        break;
                    // In this branch every segment, dashes included, consumes a plate character,
                    // so a dash slot matches only '-' or '#'.
                    case 8:
                        int n = 0;
                        foreach (var seg in Segments)
                        {
                            for (int j = 0; j < seg.Length; j++)
                            {
                                if (n >= plate.Length)
                                    return false;
                                if (!MatchPosition(seg.Type, plate[n]))
                                    return false;
                                n++;
                            }
                        }
                        if (n != plate.Length)
                            return false;
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares one plate character with one segment type. char.IsNumber accepts any Unicode
        /// number character, not only the ASCII digits 0 to 9.
        /// </summary>
        private static bool MatchPosition(char type, char plateSymbol)
        {
            if (plateSymbol == '#')
            {
                // # means do not compare at all
                return true;
            }
            switch (type)
            {
                case '-': return plateSymbol == '-';
                case '9': return char.IsNumber(plateSymbol);
                case 'X': return char.IsLetter(plateSymbol);
                default: return false;
            }
        }

        /// <summary>
        /// Repeats each segment's Type character Length times; for example, 4×'9' followed by 2×'X'
        /// gives "9999XX". Dash segments contribute '-' characters. The result is an empty string
        /// when Segments is null.
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                var sb = new StringBuilder();
                foreach (var seg in Segments)
                {
                    for (int j = 0; j < seg.Length; j++)
                    {
                        sb.Append(seg.Type);
                    }
                }
                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Chooses a layout mode from Segments.Count and an exact match of the segment list, then
        /// walks the segments adding rectangles. The counter i numbers slots across all segments
        /// and is never reset, so each x is a per-segment base offset plus pitch × overall slot
        /// index. Every rectangle has y = 5 and size SymbolSize.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                int i = 0;
                var positions = new List<RectangleF>();
                // Left margin: 4.5 units, or 21.5 when FlagType is IsByFlag. The larger value
                // starts the characters to the right of the flag path, which spans x 4.8 to 18.9.
                float mag = 4.5f;
                if (FlagType == ByFlagType.IsByFlag || FlagType == ByFlagType.IsByFlag)
                {
                    mag = 21.5f;
                }
                int j = 0;
                // mode stays 0 when no pattern matches. The loop below then adds no rectangles,
                // and Draw paints only the background.
                int mode = 0;

                switch (Segments.Count)
                {
                    // Modes 3 and 11 share one segment pattern and differ only in which static
                    // foreground brush instance is set. With any other foreground brush, that
                    // pattern leaves mode 0.
                    case 4:
                        // obyčajná čierna
                        if (Segments[0] == new PlateSegment(4, '9') &&
                            Segments[1] == new PlateSegment(2, 'X') &&
                            Segments[2] == new PlateSegment('-') &&
                            Segments[3] == new PlateSegment(1, '9'))
                        {
                            mode = 1;
                        }
                        //auto_predaj
                        else if (Segments[0] == new PlateSegment(2, 'X') &&
                            Segments[1] == new PlateSegment(4, '9') &&
                            Segments[2] == new PlateSegment('-') &&
                            Segments[3] == new PlateSegment(1, '9') &&
                            ForegroundBrush == ByStencilParameters.BlackForegroundBrush)
                        {
                            mode = 3;
                        }
                        //auto_predaj_biele
                        else if (Segments[0] == new PlateSegment(2, 'X') &&
                           Segments[1] == new PlateSegment(4, '9') &&
                           Segments[2] == new PlateSegment('-') &&
                           Segments[3] == new PlateSegment(1, '9') &&
                           ForegroundBrush == ByStencilParameters.WhiteForegroundBrush)
                        {
                            mode = 11;
                        }
                        break;
                    case 3:
                        // Vozen
                        if (Segments[0] == new PlateSegment(1, '9') &&
                            Segments[1] == new PlateSegment(2, 'X') &&
                            Segments[2] == new PlateSegment(4, '9'))
                        {
                            mode = 2;
                        }
                        //vozen
                        else if (Segments[0] == new PlateSegment(1, '9') &&
                                Segments[1] == new PlateSegment(3, 'X') &&
                                Segments[2] == new PlateSegment(4, '9'))
                        {
                            mode = 5;
                        }
                        //nemecko
                        else if (Segments[0] == new PlateSegment(2, 'X') &&
                                 Segments[1] == new PlateSegment(4, '9'))
                        {
                            mode = 12;
                        }
                        break;
                    case 5:
                        // obj
                        if (Segments[0] == new PlateSegment(1, 'X') &&
                            Segments[1] == new PlateSegment(4, '9') &&
                            Segments[2] == new PlateSegment(1, 'X') &&
                            Segments[3] == new PlateSegment('-') &&
                            Segments[4] == new PlateSegment(1, '9'))
                        {
                            mode = 4;
                        }
                        break;
                    // The pattern 4×'9', 2×'X' gives mode 6 unless BackgroundBrush is the
                    // RedBackgroundBrush instance, in which case it falls through to mode 13.
                    // ByStencilParameters makes all its red brushes the same Brushes.Red instance,
                    // so any of them selects mode 13.
                    case 2:
                        //traktor
                        if (Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(2, 'X') &&
                            BackgroundBrush != ByStencilParameters.RedBackgroundBrush)
                        {
                            mode = 6;
                        }
                        //traktor_default
                        else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9'))
                        {
                            mode = 8;
                        }
                        //prenosna
                        else if (Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(3, 'X'))
                        {
                            mode = 9;
                        }
                        //medziplatne
                        else if (Segments[0] == new PlateSegment(4, '9') &&
                                 Segments[1] == new PlateSegment(2, 'X') &&
                                 BackgroundBrush == ByStencilParameters.RedBackgroundBrush)
                        {
                            mode = 13;
                        }
                        break;
                    default:
                        break;
                }

                // The inner switch is on j, the segment index; a segment index with no case in the
                // chosen mode adds no rectangles. In every mode, letter segments step 17 units per
                // slot and digit and dash segments step 15. Example, mode 1 without the flag (mag
                // 4.5): the digits of segment 0 land at x = 4.5, 19.5, 34.5 and 49.5, and the
                // letters of segment 1, at overall slots 4 and 5, land at 4.5 + 68 = 72.5 and
                // 89.5.
                foreach (var seg in Segments)
                {
                    switch (mode)
                    {
                        case 1:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 1:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag + 17f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 2:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * InnerRoundingRadius + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 3:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * BorderSize + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 2:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 1:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * BorderSize + 17f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 2:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 9 + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 3:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag + 17f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 1:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * BorderSize + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 2:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * BorderSize + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 3:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * BorderSize + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 4:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag + 17f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 1:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 2:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 0.75f + 17f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 3:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 1.3f + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 4:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 1.25f + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 5:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 1:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * OuterRoundingRadius + 17f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 2:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 5 + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 6:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 2 + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 1:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            // The base and the extra 5 units push the letters
                                            // right. With mag 4.5, the digits of segment 0 sit at
                                            // 9 to 54, and letter slots 4 and 5 sit at 36 + 68 + 5
                                            // = 109 and 126.
                                            positions.Add(new RectangleF(new PointF(mag * 8 + 17f * i + 5f, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 8:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 2 + 17f * i + 10f, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 1:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 8 + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 9:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 2 + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 1:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 7 + 17f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 11:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag + 8 + 17f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    // Every segment after the first shares the base mag × 6, and
                                    // the overall slot index supplies the spacing. With mag 4.5,
                                    // the first slot of segment 1 (slot 2) is at 27 + 30 = 57.
                                    default:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 6 + 15f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 12:
                            {
                                switch (j)
                                {
                                    case 0:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 2 + 17f * i, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                    case 1:
                                        for (int i1 = 0; i1 < seg.Length; i1++)
                                        {
                                            positions.Add(new RectangleF(new PointF(mag * 8 + 15f * i + 5f, 5f), SymbolSize));
                                            i++;
                                        }
                                        break;
                                }
                            }
                            break;
                        case 13:
                            switch (j)
                            {
                                case 0:
                                    for (int i1 = 0; i1 < seg.Length; i1++)
                                    {
                                        positions.Add(new RectangleF(new PointF(mag * 2 + 15f * i, 5f), SymbolSize));
                                        i++;
                                    }
                                    break;
                                case 1:
                                    for (int i1 = 0; i1 < seg.Length; i1++)
                                    {
                                        positions.Add(new RectangleF(new PointF(mag * 3 + 17f * i, 5f), SymbolSize));
                                        i++;
                                    }
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                    j++;
                }

                return positions.ToArray();
            }
            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// Fills the whole paint rectangle with outer rounding. With a border brush this colour
        /// becomes the border; without one it is the entire plate background.
        /// </summary>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            BasePlateControlStencil.FillRoundedRectangle(gx, b, BaseByStencil.DefaultPaintRectF, BaseByStencil.OuterRoundingRadius);
        }
        /// <summary>
        /// Fills a MainPartWidth × MainPartHeight rectangle at (BorderSize, BorderSize) with inner
        /// rounding. It is painted over the border fill, so only the area outside it keeps the
        /// border colour.
        /// </summary>
        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BaseByStencil.BorderSize, BaseByStencil.BorderSize, BaseByStencil.MainPartWidth, BaseByStencil.MainPartHeight), BaseByStencil.InnerRoundingRadius);
        }

        /// <summary>
        /// Draws one character into pos; a character for which GlyphFont returns no path is
        /// skipped. pos is a RectangleF value, so the 3-unit shift for dashes changes only this
        /// local copy, never _charPositions.
        /// </summary>
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            var glyphPath = GlyphFont.GetGlyph(c);
            if (glyphPath != null)
            {
                SizeF size;
                if (c == '-')
                {
                    size = BaseByStencil.DashSize;
                    pos.X += 3;
                }
                else
                {
                    // Digits use SymbolSize; letters and any other character use LetterSize, which
                    // is DefaultSizeLetter unless the parameters chose otherwise.
                    size = char.IsNumber(c) ? BaseByStencil.SymbolSize : LetterSize;
                }
                BasePlateControlStencil.FillGlyph(g, b, glyphPath, size, pos);
            }
        }

        /// <summary>
        /// Strips '-', ' ' and '_' first, so "1234 AB-5" and "1234AB5" draw the same. Dash segments
        /// then draw their own '-' glyph without consuming input, and the other segments take the
        /// remaining characters in order. Characters are not checked against segment types here,
        /// and Draw does not call Validate. With 4×'9', 2×'X', a dash of length 1 and 1×'9',
        /// "1234AB5" puts 1234 in slots 0-3, AB in slots 4-5, a dash in slot 6 and 5 in slot 7.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            int i = 0;
            int j = 0;

            foreach (var seg in Segments)
            {
                if (seg.Type == '-')
                {
                    for (int n = 0; n < seg.Length; n++)
                    {
                        // The length check stops drawing once the layout has produced fewer
                        // rectangles than there are slots.
                        if (_charPositions.Length >= j + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, '-', _charPositions[j++]);
                        }
                    }
                }
                else
                {
                    // j advances for every slot even after the plate runs out, so a short plate
                    // leaves the trailing slots empty. Characters beyond the last slot are never
                    // drawn.
                    for (int n = 0; n < seg.Length; n++, j++)
                    {
                        if (i < plate.Length && _charPositions.Length >= j + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[i++], _charPositions[j]);
                        }
                    }
                }
            }
        }

        private void RenderBackground(Graphics gx)
        {
            // The order matters: the main part is painted over the border fill, and the flag or
            // emblem goes on top of both.
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
            if (FlagType == ByFlagType.IsByFlag)
            {
                // The flag path is filled with the plate's ForegroundBrush before the bitmap, so
                // the bitmap covers the path wherever the two overlap.
                gx.FillPath(ForegroundBrush, FlagForegroundPath);
                var img = ByStencilResources.SvgByFlag.Value;
                // DrawImage with only a point sizes the image from its resolution, so a higher DPI
                // makes it smaller in stencil units. SetResolution changes the shared lazily
                // loaded Bitmap itself, on every draw.
                img.SetResolution(1300f, 1300f);
                gx.DrawImage(img, new PointF(4.2f, 5.2f));
            }
            else if (FlagType == ByFlagType.IsLegalAndPhysicalPersonNew)
            {
                var img = ByStencilResources.SvgNewPALPerson.Value;
                img.SetResolution(500f, 500f);
                gx.DrawImage(img, new PointF(71.2f, 3.2f));
            }
            else if (FlagType == ByFlagType.IsLegalAndPhysicalPersonOld)
            {
                var img = ByStencilResources.SvgOldPALPerson.Value;
                img.SetResolution(500f, 500f);
                gx.DrawImage(img, new PointF(71.3f, 3.2f));
            }
            else if (FlagType == ByFlagType.IsTransit)
            {
                var img = ByStencilResources.SvgTransit.Value;
                // The different horizontal and vertical resolutions (300 across, 365 down) scale
                // this image unevenly. It is then drawn at the top border edge, y = BorderSize.
                img.SetResolution(300, 365f);
                gx.DrawImage(img, new PointF(59.2f, BorderSize));
            }
        }

        /// <summary>
        /// Adjusts targetRect with FixPaintRect and switches gx to the transform from SetScale, so
        /// the fixed coordinates above map onto the target. The caller's transform is restored in
        /// finally, even if rendering throws. The background is painted first so that glyphs land
        /// on top; a null or empty plate draws only the background.
        /// </summary>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            FixPaintRect(ref targetRect);

            var oldMtx = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }

            }
            finally
            {
                gx.Transform = oldMtx;
            }
        }
    }
}
