/*
 * Draws a vehicle-plate stencil whose format is a list of segments. Each segment is a run of
 * digits ('9'), letters ('X') or dashes ('-'), and the same list is used to check input. The
 * constructor copies the parameters, then derives two things from Segments: a sample string with
 * one type character per slot, and a table of slot rectangles chosen from nine fixed layouts.
 * Validate compares input to the segments. Draw sets a scaling transform, paints the border, inner
 * background and optional flag, then places the input characters into the precomputed slots. The
 * flag shapes are static and shared by every instance; the segments, brushes and slot table belong
 * to each instance.
 */
using Dalledor;
using Dalledor.Framework;
using Dalledor.Verify;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils;

internal class BaseIeStencilImpl : BaseIeStencil {
    #region Static
    /// <summary>
    /// One rectangle per slot, in segment order, dash slots included. It is computed once in the
    /// constructor and indexed by slot number in RenderPlate. It is empty when Segments is null or
    /// matches none of the known layouts.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    #region "Flag"
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// A single rounded rectangle, 14 by 29.6 units, placed at (1.2, 1.2) and built once;
    /// RenderBackground fills only element 0.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects = new[] {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, true, false),
    };

    /// <summary>
    /// Built once when the type is initialised and reused by every Draw call of every instance.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// Builds the white flag marks as one path made of separate closed figures: twelve dots on a
    /// circle, then shapes in the band from y = 19 to y = 25.8. The path is filled with a single
    /// FillPath under GraphicsPath's default alternate fill mode, so any area covered by an even
    /// number of overlapping figures stays unfilled. The overlap between figures therefore shapes
    /// the result.
    /// </summary>
    private static GraphicsPath GetFlagForeground() {
        var path = new GraphicsPath();

        // EU звёздочки
        for (var i = 0; i < 12; i++) {
            // Angles step by 2π/12 (30°) around the centre (7.7, 10) at radius 4. For example, i =
            // 0 gives (11.7, 10) and i = 3 gives (7.7, 14).
            float x = (float) (7.7f + (Math.Cos((2 * Math.PI * i) / 12) * 4));
            float y = (float) (10 + (Math.Sin((2 * Math.PI * i) / 12) * 4));

            // Offsets by half of the 1-unit size so each dot is centred on the computed point.
            path.AddEllipse(x - 0.5f, y - 0.5f, 1, 1);
        }

        #region Синий квадрат с гербом
        // Four points running from x = OuterRoundingRadius to 3.7, 6.8 units tall from y = 19; the
        // next call closes them into a quadrilateral.
        path.AddLines(new[] {
            new PointF(OuterRoundingRadius, 19),
            new PointF(3.7f, 19),
            new PointF(3.7f, 19 + 6.8f),
            new PointF(OuterRoundingRadius, 19 + 6.8f)
        });
        // CloseFigure ends this shape, so the next call starts a new figure instead of being
        // joined to it by a line.
        path.CloseFigure();

        // Верхняя полукруглая часть
        path.AddArc(4.8999996f, 19, 4, 4, 90, -180);

        // D2
        path.AddLines(new[] {
            new PointF(5 - 0.5f, 19),
            new PointF(5 - 0.5f, 19 + 6.8f),
            new PointF(5 + 0.7f, 19 + 6.8f),
            new PointF(5 + 0.7f, 19 + 6.8f - 2.8f),
            new PointF(5 + 1.3f, 19 + 6.8f - 2.8f - 0.2f + 0.2f),
            new PointF(5 + 2.7f, 19 + 6.8f),
            new PointF(5 + 3.9f, 19 + 6.8f),
            new PointF(5 + 2.5f, 19 + 6.8f - 2.8f),
        });
        // Closes a figure that began with the arc above. No CloseFigure follows that arc, so these
        // lines attach to its end point and arc and lines form a single outline.
        path.CloseFigure();

        // Полукруглая щечка внутренняя D2
        path.AddArc(6.0999994f, 19 + 1.2f, 1.5999999f, 1.5999999f, 90, -180);
        // These two points continue the figure begun by the small arc just above, and the
        // following CloseFigure seals the figure into one outline.
        path.AddLines(new[] {
            new PointF(5 + 0.7f, 19 + 1.2f),
            new PointF(5 + 0.7f, 19 + 2.8f),
        });
        path.CloseFigure();

        // I
        path.AddLines(new[] {
            new PointF(11f - 0.3f, 19),
            new PointF(11f - 0.3f - 1.2f, 19),
            new PointF(11f - 0.3f - 1.2f, 19 + 6.8f),
            new PointF(LongTextNumberSpacing, 19 + 6.8f),
            new PointF(LongTextNumberSpacing, 19 + 6.8f - 1.2f),
            new PointF(11f - 0.3f, 19 + 6.8f - 1.2f),
            new PointF(11f - 0.3f, 19),
        });

        path.CloseFigure();

        #endregion

        return path;
    }
    #endregion

    #endregion

    #region Properties
    /// <summary>
    /// Holds either the caller's brush or, when the caller passed Brushes.White, a gradient created
    /// in the constructor.
    /// </summary>
    public Brush? BackgroundBrush { get; set; }

    public Brush? ForegroundBrush { get; set; }

    /// <summary>
    /// When null, RenderBackground fills the whole plate with BackgroundBrush and paints no
    /// separate border.
    /// </summary>
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }

    /// <summary>
    /// Decides whether RenderBackground paints the flag over the left end of the plate.
    /// </summary>
    public bool IsEuFlagPresent { get; set; }

    /// <summary>
    /// Read in the constructor by GetCharPositions and GetSamplePlate. Later changes to the list's
    /// contents do not update _charPositions or SamplePlate.
    /// </summary>
    protected IReadOnlyList<PlateSegment>? Segments { get; }

    /// <summary>
    /// Holds one character per slot, each being its segment's type. For example, segments (3,'9'),
    /// (1,'X'), (5,'9') give "999X99999". Validate uses its length to tell dashed input from
    /// undashed input.
    /// </summary>
    public override string SamplePlate { get; }
    #endregion

    #region Constructor
    public BaseIeStencilImpl(IeStencilParameters parameters) {
        Argument.IsNotNull(parameters, nameof(parameters));

        // Brushes are compared by reference, so only the shared Brushes.White instance (the
        // IeStencilParameters default) triggers the swap; any other white brush is used as given.
        // The replacement gradient runs vertically across DefaultPaintRect from grey level 251 to
        // 227.
        if (parameters.BackgroundBrush == Brushes.White) {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
        } else {
            BackgroundBrush = parameters.BackgroundBrush;
        }

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsEuFlagPresent = parameters.IsEuFlagPresent;
        Segments = parameters.Segments;

        // Must run after Segments is assigned, because both calls read it. Both derived values are
        // computed only here.
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }
    #endregion

    #region Methods - Private

    #region "Validation"
    /// <summary>
    /// Checks one input character against a segment type. A '#' in the input matches any type. Type
    /// '-' needs a literal dash, '9' needs a char.IsNumber character (other Unicode numerals
    /// included) and 'X' needs a char.IsLetter character. Any other type never matches.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol) {
        if (plateSymbol == '#') {
            return true;
        }

        switch (type) {
            case '-':
                return plateSymbol == '-';

            case '9':
                return char.IsNumber(plateSymbol);

            case 'X':
                return char.IsLetter(plateSymbol);
        }

        return false;
    }

    /// <summary>
    /// Input must fill the format exactly, with or without its dashes; null input or null Segments
    /// returns false.
    /// </summary>
    public override bool Validate(string plate) {
        if (Segments is not null && plate is not null) {
            // The guarded case is tested before default regardless of source order. For formats
            // without dash segments both forms have the same length, so the dashed branch runs,
            // and the result is the same because nothing would be skipped.
            switch (plate.Length) {
                // A plate of any other length is checked against the format with dash segments
                // skipped, so it is the undashed form.
                default: {
                    var i = 0;
                    foreach (var segment in Segments) {
                        if (segment.Type == '-') {
                            continue;
                        }

                        for (var j = 0; j < segment.Length; j++) {
                            // Example with (3,'9'), (1,'X'), (5,'9'): "123D4567" has 8 characters
                            // and takes the default branch. After 8 matches, i is 8 while the last
                            // segment still needs one more, so the bounds check returns false
                            // instead of indexing past the end.
                            if (i >= plate.Length || !MatchPosition(segment.Type, plate[i])) {
                                return false;
                            }

                            ++i;
                        }
                    }

                    // Rejects input with extra characters left over, for example a tenth character
                    // after nine matched slots.
                    if (i != plate.Length) {
                        return false;
                    }
                }
                break;

                // A plate as long as the sample plate is matched including the dash segments, so
                // dashes must appear where the format has them.
                case var length when length == SamplePlate.Length: {
                    var i = 0;
                    foreach (var segment in Segments) {
                        for (var j = 0; j < segment.Length; j++) {
                            if (i >= plate.Length || !MatchPosition(segment.Type, plate[i])) {
                                return false;
                            }

                            ++i;
                        }
                    }

                    if (i != plate.Length) {
                        return false;
                    }
                }
                break;
            }

            return true;
        }

        return false;
    }
    #endregion

    #region "Rendering"
    /// <summary>
    /// Repeats each segment's type character Length times, in order. A null or empty segment list
    /// gives an empty string, which makes only empty input pass Validate.
    /// </summary>
    private string GetSamplePlate() {
        if (Segments is not null) {
            StringBuilder sb = new();

            foreach (var segment in Segments) {
                for (var i = 0; i < segment.Length; i++) {
                    sb.Append(segment.Type);
                }
            }

            return sb.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Matches the segment list exactly against nine fixed layouts. It then gives every slot an x
    /// equal to letterIndent times a factor that depends on the layout and segment, plus a spacing
    /// constant times glypNum, the running count of slots. The y is always MainTextTopAlign and the
    /// size is always SymbolSize. Because glypNum counts dash slots too, each dash moves the
    /// following slots one spacing step to the right. A list that matches no layout leaves the
    /// layout at 0; no case adds anything and the result is empty.
    /// </summary>
    private RectangleF[] GetCharPositions() {
        if (Segments is not null) {
            var glypNum = 0;
            List<RectangleF> charPositions = new();

            // Global spacing var
            const float letterIndent = 18f;

            // Holds the chosen layout number, 1 to 9, or 0 when nothing matches; i counts segments
            // in the loop below.
            var currentSegment = 0;
            var i = 0;
            // Only three- and five-segment lists can match; a list of any other length keeps
            // layout 0.
            switch (Segments.Count) {
                case 3: {
                    // Three-segment layouts without dashes (digits/letters/digits): 4 = 3/1/5, 6 =
                    // 3/2/4, 7 = 3/1/4, 9 = 2/2/5.
                    if (Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment(5, '9')) {
                        currentSegment = 4;
                    } else if (Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(4, '9')) {
                        currentSegment = 6;
                    } else if (Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment(4, '9')) {
                        currentSegment = 7;
                    } else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(5, '9')) {
                        currentSegment = 9;
                    }
                }
                break;

                case 5: {
                    // Five-segment layouts with dashes. Their dash segments must equal new
                    // PlateSegment('-') under ==. The layouts are 1 = 2/1/4, 2 = 2/1/5, 3 = 2/2/4,
                    // 5 = 3/2/3 and 8 = 2/2/3.
                    if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(1, 'X') && Segments[3] == new PlateSegment('-') && Segments[4] == new PlateSegment(4, '9')) {
                        currentSegment = 1;
                    } else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(1, 'X') && Segments[3] == new PlateSegment('-') && Segments[4] == new PlateSegment(5, '9')) {
                        currentSegment = 2;
                    } else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(2, 'X') && Segments[3] == new PlateSegment('-') && Segments[4] == new PlateSegment(4, '9')) {
                        currentSegment = 3;
                    } else if (Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(2, 'X') && Segments[3] == new PlateSegment('-') && Segments[4] == new PlateSegment(3, '9')) {
                        currentSegment = 5;
                    } else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(2, 'X') && Segments[3] == new PlateSegment('-') && Segments[4] == new PlateSegment(3, '9')) {
                        currentSegment = 8;
                    }
                }
                break;
            }

            // Walks the segments in order; i picks each segment's factor. Every handled branch
            // adds item.Length rectangles, so for a matched layout the slot count equals
            // SamplePlate's length.
            foreach (var item in Segments) {
                switch (currentSegment) {
                    // Layout 1 puts every slot on one evenly spaced run using
                    // MainTextNumberSpacing, with no per-segment offset.
                    case 1: {
                        switch (i) {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 4: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF(letterIndent + (MainTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;
                        }
                    }
                    break;

                    // The first segment starts at 15.3 and the rest at 13.5 (18 × 0.75). Slots
                    // from the first dash onward therefore sit 1.8 units further left than the
                    // uniform spacing would put them.
                    case 2: {
                        switch (i) {
                            case 0: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF(letterIndent * 0.85f + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 1:
                            case 2:
                            case 3:
                            case 4: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF(letterIndent * 0.75f + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;
                        }
                    }
                    break;
                    // Same offsets as layout 2; only the segment lengths differ.
                    case 3: {
                        switch (i) {
                            case 0: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF(letterIndent * 0.85f + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 1:
                            case 2:
                            case 3:
                            case 4: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF(letterIndent * 0.75f + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;
                        }
                    }
                    break;

                    // With 3/1/5, slots 0–2 start from 18, the letter slot 3 from 24.3 and slots
                    // 4–8 from 26.1, each plus LongTextNumberSpacing × slot number. This widens
                    // the gaps on both sides of the letter.
                    case 4: {
                        switch (i) {
                            case 0: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF(letterIndent + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 1: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 1.35f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 2: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 1.45f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;
                        }
                    }
                    break;

                    // The factors per segment are 0.9, 0.85, 0.8, 0.85 and 0.75, giving offsets of
                    // 16.2, 15.3, 14.4, 15.3 and 13.5 units.
                    case 5: {
                        switch (i) {
                            case 0: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 0.9f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 1:
                            case 3: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 0.85f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 2: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 0.8f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 4: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 0.75f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;
                        }
                    }
                    break;

                    // The letter segment uses MainTextNumberSpacing with the plain indent, while
                    // the digit runs use LongTextNumberSpacing, so two spacing constants mix
                    // within one plate.
                    case 6: {
                        switch (i) {
                            case 0: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 0.9f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 1: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF(letterIndent + (MainTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 2: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 1.45f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;
                        }
                    }
                    break;

                    // The offsets grow to 18, 25.2 and 36 across the three segments, and only the
                    // letter segment uses MainTextNumberSpacing.
                    case 7: {
                        switch (i) {
                            case 0: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF(letterIndent + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 1: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 1.4f) + (MainTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 2: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 2) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;
                        }
                    }
                    break;

                    // Segments alternate between LongTextNumberSpacing and MainTextNumberSpacing.
                    // The middle segment's offset is letterIndent scaled by BorderSize, and the
                    // last segment's is 23.4.
                    case 8: {
                        switch (i) {
                            case 0: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 1: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent) + (MainTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 2: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * BorderSize) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 3: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent) + (MainTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 4: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 1.3f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;
                        }
                    }
                    break;

                    // The offsets are 18, 19.8 and 24.3, and the letter segment uses
                    // MainTextNumberSpacing.
                    case 9: {
                        switch (i) {
                            case 0: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF(letterIndent + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 1: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 1.1f) + (MainTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;

                            case 2: {
                                for (var j = 0; j < item.Length; j++) {
                                    charPositions.Add(new RectangleF(new PointF((letterIndent * 1.35f) + (LongTextNumberSpacing * glypNum), MainTextTopAlign), SymbolSize));
                                    ++glypNum;
                                }
                            }
                            break;
                        }
                    }
                    break;
                }

                // Advances for every segment, including any that no case handles, so later
                // segments keep their own index.
                ++i;
            }

            return charPositions.ToArray();
        }

        // An empty array is returned when Segments is null.
        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the whole DefaultPaintRectF outline with OuterRoundingRadius corners. When a border
    /// brush is used, this fill becomes the visible border once the main part is painted over it.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b) {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// Starts BorderSize in from the top-left corner, so the earlier border fill stays visible
    /// around this inner area.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b) {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// Looks the glyph up in GlyphFont and draws nothing when the lookup returns null. Dashes use
    /// DashSize shifted 3 units right, char.IsNumber characters use SymbolSize, and everything else
    /// uses LetterSize.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
        var glyph = GlyphFont.GetGlyph(c);

        if (glyph is not null) {
            SizeF size;

            if (c == '-') {
                size = DashSize;
                // pos is a RectangleF copy, so this shift does not change the slot stored in
                // _charPositions.
                pos.X += 3;
            } else {
                size = char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, glyph, size, pos);
        }
    }

    /// <summary>
    /// Pairs input characters with slots. Dash segments always draw '-' in their slots, whatever
    /// the input; other slots take the next character of the stripped input in order, without
    /// checking it against the segment type. charIndex advances even when nothing is drawn, so
    /// short input leaves trailing slots blank. Example with 3/1/5 and input "123 D 45": it is
    /// stripped to "123D45", slots 0–5 show 1, 2, 3, D, 4, 5, and slots 6–8 stay empty.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate) {
        // Removes '-', spaces and '_' so typed separators never use up slots; dashes come only
        // from the format.
        var s = plate.Replace("-", "");
        s = s.Replace(" ", "");
        s = s.Replace("_", "");

        var plateIndex = 0;
        var charIndex = 0;

        foreach (var item in Segments!) {
            if (item.Type is '-') {
                for (var i = 0; i < item.Length; i++) {
                    RenderGlyph(gx, ForegroundBrush!, '-', _charPositions[charIndex++]);
                }
            } else {
                for (var i = 0; i < item.Length; i++) {
                    // Skips drawing when the input is used up or no slot rectangle exists, as with
                    // the empty table of an unmatched layout.
                    if (plateIndex < s.Length && _charPositions.Length >= (charIndex + 1)) {
                        RenderGlyph(gx, ForegroundBrush!, s[plateIndex++], _charPositions[charIndex]);
                    }

                    ++charIndex;
                }
            }
        }
    }

    /// <summary>
    /// Each fill paints over the previous one: border first, then the inner background, then the
    /// flag on top.
    /// </summary>
    private void RenderBackground(Graphics gx) {
        if (BorderBrush is not null) {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush!);
        } else {
            RenderBorderBackground(gx, BackgroundBrush!);
        }

        if (IsEuFlagPresent) {
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
    }

    /// <summary>
    /// Saves the caller's transform, installs the scaling matrix for targetRect and restores the
    /// old transform in finally, even if rendering throws. FixPaintRect adjusts targetRect in place
    /// before the scale is derived from it.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
        FixPaintRect(ref targetRect);
        var oldTransform = gx.Transform;
        gx.Transform = SetScale(targetRect);

        try {
            RenderBackground(gx);

            // The background is drawn even for a null or empty plate; only the text is skipped.
            if (!string.IsNullOrEmpty(plate) && _charPositions is not null) {
                RenderPlate(gx, plate);
            }
        } finally {
            gx.Transform = oldTransform;
        }
    }
    #endregion
    #endregion
}
