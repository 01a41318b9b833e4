/*
 * Draws a vehicle number plate with GDI+ and checks plate strings against a pattern of segments.
 * The constructor copies styling from KzStencilParameters and works out, once, a rectangle for
 * every character position from the segments, flag type and brushes. Validate and the sample
 * string read the same Segments list. Draw scales the Graphics to stencil units, paints the
 * border, background, flag artwork and optional date image, then lays the cleaned plate text into
 * the precomputed positions in segment order. The static GraphicsPath outlines are built once per
 * type and shared by every instance.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Stencil for one plate style. All drawing coordinates are in stencil units, which Draw maps onto
/// the target rectangle.
/// </summary>
internal class KzStencilImpl : BaseKzStencil
{
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// One rectangle per character slot, in the order RenderPlate reads them: segment by segment,
    /// character by character. It is built only in the constructor, so later changes to Segments,
    /// FlagType or the brushes do not move these positions.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    /// <summary>
    /// Two closed outlines filled with ForegroundBrush in the left area of the plate, for the
    /// IsKzFlag and IsStar flag types.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    private static readonly GraphicsPath BigFlagForegroundPath = GetBigFlagForeground();

    /// <summary>
    /// Ten-point closed star outline, filled in addition to FlagForegroundPath when FlagType is
    /// IsStar.
    /// </summary>
    private static readonly GraphicsPath StarForeground = GetStarForeground();

    /// <summary>
    /// Builds the star as one polyline. The last point repeats the first, and CloseFigure then
    /// seals the outline so FillPath treats it as one closed area.
    /// </summary>
    private static GraphicsPath GetStarForeground()
    {
        var res = new GraphicsPath();
        res.AddLines(new[]
        {
            new PointF(5f, 7.8f),
            new PointF(8.6f, 7.8f),
            new PointF(9.8f, 4.2f),
            new PointF(11.0f, 7.8f),
            new PointF(14.6f, 7.8f),
            new PointF(11.8f, 10.2f),
            new PointF(13.0f, 13.4f),
            new PointF(9.8f, 11.4f),
            new PointF(7.0f, 13.4f),
            new PointF(8.0f, 10.2f),
            new PointF(5.0f, 7.8f)
        });
        // Closing the figure keeps this outline separate from any figure added later, so fills do
        // not join them.
        res.CloseFigure();
        return res;
    }

    /// <summary>
    /// Builds two independent closed figures in one path. Each AddLines call is followed by
    /// CloseFigure so the second outline does not link to the end of the first.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var res = new GraphicsPath();
        res.AddLines(new[]
        {
            new PointF(3.7f, 16.8f),
            new PointF(5.35f, 16.8f),
            new PointF(5.35f, 20.1f),
            new PointF(5.625f, 20.1f),
            new PointF(8.65f, 16.8f),
            new PointF(10.3f, 16.8f),
            new PointF(10.3f, 17.075f),
            new PointF(7.11f, 20.76f),
            new PointF(10.3f, 25.875f),
            new PointF(10.3f, 26.15f),
            new PointF(8.65f, 26.15f),
            new PointF(5.955f, 21.86f),
            new PointF(5.35f, 22.575f),
            new PointF(5.35f, 26.15f),
            new PointF(3.7f, 26.15f),
            new PointF(3.7f, 16.8f),
        });
        res.CloseFigure();
        // The second outline does not repeat its first point. CloseFigure supplies the closing
        // edge back to it.
        res.AddLines(new[]
        {
            new PointF(11.4f, 16.8f),
            new PointF(17.45f, 16.8f),
            new PointF(17.45f, 18.45f),
            new PointF(13.05f, 24.5f),
            new PointF(17.45f, 24.5f),
            new PointF(17.45f, 26.15f),
            new PointF(11.4f, 26.15f),
            new PointF(11.4f, 24.5f),
            new PointF(15.8f, 18.45f),
            new PointF(11.4f, 18.45f)
        });
        res.CloseFigure();
        return res;
    }

    /// <summary>
    /// Same two-figure construction as GetFlagForeground, with its own coordinates, which are wider
    /// and placed lower in the plate.
    /// </summary>
    private static GraphicsPath GetBigFlagForeground()
    {
        var res = new GraphicsPath();
        res.AddLines(new[]
        {
            new PointF(5.7f, 20.8f),
            new PointF(7.74f, 20.8f),
            new PointF(7.74f, 23.08f),
            new PointF(8.08f, 23.08f),
            new PointF(11.82f, 20.8f),
            new PointF(13.86f, 20.8f),
            new PointF(13.86f, 20.99f),
            new PointF(9.916f, 23.536f),
            new PointF(13.86f, 27.07f),
            new PointF(13.86f, 27.26f),
            new PointF(11.82f, 27.26f),
            new PointF(8.488f, 24.296f),
            new PointF(7.74f, 24.79f),
            new PointF(7.74f, 27.26f),
            new PointF(5.7f, 27.26f),
            new PointF(5.7f, 20.8f),
        });
        res.CloseFigure();
        res.AddLines(new[]
        {
            new PointF(14.7f, 20.8f),
            new PointF(22.18f, 20.8f),
            new PointF(22.18f, 22.84f),
            new PointF(16.74f, 25.22f),
            new PointF(22.18f, 25.22f),
            new PointF(22.18f, 27.26f),
            new PointF(14.7f, 27.26f),
            new PointF(14.7f, 25.22f),
            new PointF(20.14f, 22.84f),
            new PointF(14.7f, 22.84f),
        });
        res.CloseFigure();
        return res;
    }
    
    /// <summary>
    /// Fills the plate body, or the whole plate when BorderBrush is null. Its reference identity
    /// also takes part in choosing the character layout in GetCharPositions.
    /// </summary>
    public Brush BackgroundBrush { get; set; }

    /// <summary>
    /// Paints the characters, the dashes and the filled flag paths. It is compared by reference
    /// with KzStencilParameters.BlueForegroundBrush when picking a layout.
    /// </summary>
    public Brush ForegroundBrush { get; set; }
    
    /// <summary>
    /// When null, no separate border is painted and BackgroundBrush covers the whole rounded plate.
    /// </summary>
    public Brush BorderBrush { get; set; }
    
    public bool IsTwoLinePlate { get; set; }

    /// <summary>
    /// When set and a border brush exists, the plate gets a narrower main part plus a separate
    /// region area.
    /// </summary>
    public bool IsRegionLine { get; set; }
    
    /// <summary>
    /// Chooses the artwork drawn at the left and affects character layout: IsKzFlag and IsStar move
    /// the first character from x 11.5 to 21.5.
    /// </summary>
    public KzFlagType FlagType { get; set; }

    /// <summary>
    /// When true, an extra image is drawn near the top right of the plate after the flag artwork.
    /// </summary>
    public bool KzDiplomaDate { get; set; }

    /// <summary>
    /// Glyph size used for non-digit, non-dash characters in RenderGlyph.
    /// </summary>
    public SizeF LetterSize { get; set; }

    public Color ForegroundColor { get; set; }
    
    /// <summary>
    /// Pattern text made of each segment's type character repeated by its length, fixed at
    /// construction.
    /// </summary>
    public override string SamplePlate { get; }
    
    /// <summary>
    /// Ordered pattern the plate must follow. Each segment has a type ('9' digit, 'X' letter, '-'
    /// dash) and a length.
    /// </summary>
    public IReadOnlyList<PlateSegment> Segments { get; set; }

    /// <summary>
    /// Assignment order matters here. GetCharPositions reads Segments, FlagType, ForegroundBrush
    /// and BackgroundBrush, so those must be set before _charPositions is computed. ForegroundColor
    /// and KzDiplomaDate are not read there, so they may come after.
    /// </summary>
    public KzStencilImpl(KzStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));
        
        // Reference comparison: only the exact Brushes.White instance is swapped for a light
        // vertical gradient over DefaultPaintRect. Any other white brush is used as given.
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

        IsRegionLine = parameters.IsRegionLine;

        FlagType = parameters.FlagType;

        // Segments must be assigned before the two calls below, since both derive their results
        // from it.
        LetterSize = parameters.LetterSize;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
        ForegroundColor = parameters.ForegroundColor;

        KzDiplomaDate = parameters.KzDiplomaDate;
    }

    /// <summary>
    /// Tests one input character against a segment type. '#' in the input matches any type.
    /// char.IsNumber accepts any Unicode numeric character, not only ASCII digits. An unknown
    /// segment type matches nothing.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        // A '#' in the plate matches any position.
        if (plateSymbol == '#') return true;
        
        return type switch
        {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false
        };
    }

    /// <summary>
    /// An 8-character input must supply every position, dashes included. Any other input is
    /// checked without the '-' segments, as if the dashes had been left out. Either way the input
    /// must fill the pattern exactly.
    /// </summary>
    public override bool Validate(string? plate)
    {
        // Missing segments or a null plate always fail validation.
        if (Segments == null || plate == null)
        {
            return false;
        }

        // The length picks the mode. Exactly 8 characters means dashes are expected in the input;
        // any other length means they are not.
        switch (plate.Length)
        {
            default:
            {
                // Input index, advanced once per matched pattern position.
                var i = 0;
                foreach (var segment in Segments)
                {
                    // Dash segments take up no input in this mode. For segments 1 'X', 3 '9', 2
                    // 'X', the input "A123BC" walks i from 0 to 6 and passes.
                    if (segment.Type == '-')
                    {
                        continue;
                    }

                    for (var j = 0; j < segment.Length; j++)
                    {
                        if (i >= plate.Length || !MatchPosition(segment.Type, plate[i]))
                        {
                            return false;
                        }

                        ++i;
                    }
                }
                // Rejects input longer than the pattern. With the same pattern, "A123BC7" matches
                // all six positions but leaves i at 6 against length 7, so it fails.
                if (i != plate.Length)
                {
                    return false;
                }
                break;
            }
            // Every segment, dash segments included, takes input characters here. For segments 3
            // '9', 3 'X', 2 '9', "123ABC45" passes. An 8-character input for a 6-position pattern
            // stops at i = 6 and fails the length check.
            case 8:
            {
                var i = 0;
                foreach (var segment in Segments)
                {
                    for (var j = 0; j < segment.Length; j++)
                    {
                        if (i >= plate.Length || !MatchPosition(segment.Type, plate[i]))
                        {
                            return false;
                        }

                        ++i;
                    }
                }
                if (i != plate.Length)
                {
                    return false;
                }
                break;
            }
        }

        return true;
    }

    /// <summary>
    /// For segments 3 '9', 3 'X', 2 '9' this yields "999XXX99". Null segments give an empty string.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments == null)
        {
            return string.Empty;
        }

        StringBuilder res = new StringBuilder();
        foreach (var segment in Segments)
        {
            for (int i = 0; i < segment.Length; i++)
            {
                res.Append(segment.Type);
            }
        }
        return res.ToString();
    }

    /// <summary>
    /// Picks a layout variant from the segment pattern and the styling, then lays out one rectangle
    /// per character. Within a segment, each x is the variant's base value plus 15 times the number
    /// of rectangles already added, so characters advance 15 units. The different bases per segment
    /// create the gaps between groups.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments == null)
        {
            return Preallocated<RectangleF>.EmptyArray;
        }

        int i = 0;
        var res = new List<RectangleF>();
        
        // Left start for the first character when no flag takes up the left side.
        var offset = 11.5f;
        
        // These two flag types draw artwork at the left, so characters start 10 units further
        // right.
        if (this.FlagType == KzFlagType.IsKzFlag ||
            this.FlagType == KzFlagType.IsStar)
        {
            offset = 21.5f;
        }
        
        // Layout variant (offsets and sizes) chosen by the segment pattern and plate style.
        var flavour = 0;

        // The tests run top to bottom and the first match wins, so pairs with the same segments
        // are told apart only by the brush or flag conditions they add. If no test matches,
        // flavour stays 0 and no positions are produced.
        if (Segments.Count == 3 &&
            Segments[0] == new PlateSegment(3, '9') &&
            Segments[1] == new PlateSegment(3, 'X') &&
            Segments[2] == new PlateSegment(2, '9'))
        {
            // Layout 1: digits, letters, digits. The letter group sits lower (y 9) and the last
            // group is shifted 5 units right. With offset 21.5 the x values are 21.5, 36.5, 51.5,
            // then 66.5, 81.5, 96.5, then 116.5, 131.5.
            flavour = 1;
        }
        else if (Segments.Count == 3 &&
                 Segments[0] == new PlateSegment(1, 'X') &&
                 Segments[1] == new PlateSegment(3, '9') &&
                 Segments[2] == new PlateSegment(3, 'X'))
        {
            // One letter, three digits and three letters share the layout of variant 5.
            flavour = 3;
        }
        else if (Segments.Count == 3 &&
                 Segments[0] == new PlateSegment(3, '9') &&
                 Segments[1] == new PlateSegment(2, 'X') &&
                 Segments[2] == new PlateSegment(2, '9') &&
                 this.FlagType == KzFlagType.IsKzFlag &&
                 this.ForegroundBrush != KzStencilParameters.BlueForegroundBrush)
        {
            // Requires IsKzFlag, so offset is 21.5. The groups start at 21.5, 30.1 + 45 = 75.1 (y
            // 9) and 39.775 + 75 = 114.775.
            flavour = 4;
        }
        else if (Segments.Count == 3 &&
                 Segments[0] == new PlateSegment(1, 'X') &&
                 Segments[1] == new PlateSegment(3, '9') &&
                 Segments[2] == new PlateSegment(2, 'X') &&
                 this.BackgroundBrush != KzStencilParameters.DarkBlueBackgroundBrush)
        {
            // The brush test is by reference, so only instances other than DarkBlueBackgroundBrush
            // reach this variant. The dark blue one falls through to variant 9.
            flavour = 5;
        }
        else if (Segments.Count == 3 &&
                 Segments[0] == new PlateSegment(1, 'X') &&
                 Segments[1] == new PlateSegment(3, '9') &&
                 Segments[2] == new PlateSegment(3, '9') &&
                 this.BackgroundBrush == KzStencilParameters.YellowBackgroundBrush)
        {
            // The same segments as variant 23, told apart only by the yellow or red background
            // instance.
            flavour = 19;
        }
        else if (Segments.Count == 3 &&
                 Segments[0] == new PlateSegment(1, 'X') &&
                 Segments[1] == new PlateSegment(3, '9') &&
                 Segments[2] == new PlateSegment(3, '9') &&
                 this.BackgroundBrush == KzStencilParameters.RedBackgroundBrush)
        {
            flavour = 23;
        }
        else if (Segments.Count == 3 &&
                 Segments[0] == new PlateSegment(1, 'X') &&
                 Segments[1] == new PlateSegment(3, '9') &&
                 Segments[2] == new PlateSegment(2, 'X') &&
                 this.BackgroundBrush == KzStencilParameters.DarkBlueBackgroundBrush)
        {
            // Reached only with the dark blue background, because variant 5 takes the same
            // segments with any other background first.
            flavour = 9;
        }
        else if (Segments.Count == 2 &&
                 Segments[0] == new PlateSegment(1, 'X') &&
                 Segments[1] == new PlateSegment(6, '9') &&
                 this.BackgroundBrush == KzStencilParameters.YellowBackgroundBrush)
        {
            // One letter followed by six digits on a yellow background.
            flavour = 10;
        }
        else if (Segments.Count == 3 &&
                 Segments[0] == new PlateSegment(3, '9') &&
                 Segments[1] == new PlateSegment(2, 'X') &&
                 Segments[2] == new PlateSegment(2, '9') &&
                 this.ForegroundBrush == KzStencilParameters.BlueForegroundBrush &&
                 this.FlagType == KzFlagType.IsKzFlag)
        {
            // The counterpart of variant 4 for the blue foreground brush. Its layout matches
            // variants 3, 5 and 18.
            flavour = 11;
        }
        else if (Segments.Count == 3 &&
                 Segments[0] == new PlateSegment(1, 'X') &&
                 Segments[1] == new PlateSegment(4, '9') &&
                 Segments[2] == new PlateSegment(2, '9') &&
                 this.BackgroundBrush == KzStencilParameters.YellowBackgroundBrush)
        {
            // The first digit group is drawn lower (y 9) than the rest.
            flavour = 13;
        }
        else if (Segments.Count == 2 &&
                 Segments[0] == new PlateSegment(2, '9') &&
                 Segments[1] == new PlateSegment(2, 'X') &&
                 this.FlagType == KzFlagType.IsKzPresidentFlag)
        {
            // President flag. Its offset stays 11.5 because this flag type is not among those that
            // shift the start.
            flavour = 14;
        }
        else if (Segments.Count == 2 &&
                 Segments[0] == new PlateSegment(3, '9') &&
                 Segments[1] == new PlateSegment(3, 'X') &&
                 this.FlagType == KzFlagType.IsKzAdministrationFlag)
        {
            // Administration flag with three digits and three letters. Offset stays 11.5.
            flavour = 15;
        }
        else if (Segments.Count == 2 &&
                 Segments[0] == new PlateSegment(3, '9') &&
                 Segments[1] == new PlateSegment(2, 'X') &&
                 this.FlagType == KzFlagType.IsKzAdministrationFlag)
        {
            // Same flag as variant 15, with only two letters, which start further right.
            flavour = 16;
        }
        else if (Segments.Count == 2 &&
                 Segments[0] == new PlateSegment(4, '9') &&
                 Segments[1] == new PlateSegment(2, '9') &&
                 this.FlagType == KzFlagType.IsKzFlag)
        {
            // IsKzFlag, so offset is 21.5. Groups start at 34.4 and 57.775 + 15 × 4 = 117.775.
            flavour = 17;
        }
        else if (Segments.Count == 3 &&
                 Segments[0] == new PlateSegment(3, '9') &&
                 Segments[1] == new PlateSegment(2, 'X') &&
                 Segments[2] == new PlateSegment(2, '9') &&
                 this.FlagType == KzFlagType.IsStar)
        {
            // Star flag, so offset is 21.5. Same spacing as variants 5 and 11.
            flavour = 18;
        }

        // i counts segments. Each variant places only the segment indexes it lists, and any
        // further segments get no positions.
        foreach (var segment in Segments)
        {   
            switch (flavour)
            {
                // Case 2 shares this branch but nothing in the selection above sets flavour to 2.
                case 1:
                case 2:
                {
                    switch (i)
                    {
                        case 0:
                            for (var j = 0; j < segment.Length; j++)
                            {
                                // res.Count doubles as the running character index, so x grows by
                                // 15 per character across all segments.
                                res.Add(new RectangleF(new PointF((float)(offset + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (var j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 15 * res.Count), 9f), SymbolSize));
                            }

                            break;
                        case 2:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                // The extra 5 widens the gap before the last digit group.
                                res.Add(new RectangleF(new PointF((float)(offset + 5 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // With offset 11.5, variant 5 gives 11.5; 18.5 + 15 = 33.5, 48.5, 63.5; then 31.5
                // + 60 = 91.5, 106.5. That is a 7-unit gap, then a further 13.
                case 3:
                case 5:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 7 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 2:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 20f + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }

                // The bases here are offset scaled by 1.4 and 1.85, not added to, so they depend
                // on the 21.5 offset this variant always has.
                case 4:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 1.4f + 15 * res.Count), 9f), SymbolSize));
                            }

                            break;
                        case 2:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 1.85f + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // Same spacing as variants 3 and 5: extra gaps of 7 and then 20 units before the
                // second and third groups.
                case 11:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 7 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 2:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 20 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // The bases are 3.7, 4.2 and 4.8 times the offset, which pushes all characters
                // well right of the usual start.
                case 9:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 3.7f + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 4.2f + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 2:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 4.8f + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // Two groups only. With offset 11.5 the letter sits at 11.5 and the digits start
                // at 25.3 + 15 = 40.3.
                case 10:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 2.2f + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // The first group uses y 9 and a 1.8 nudge. The later groups use the same 7 and 20
                // gaps as variant 5.
                case 13:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 1.8f + 15 * res.Count), 9f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 7 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 2:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 20 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // With offset 11.5: two digits at 51.75 and 66.75. Then the letters use a 19.5
                // step from base 56.25 and the larger SymbolSizePresident: 56.25 + 39 = 95.25,
                // then 114.75.
                case 14:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 4.5f + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(
                                    new PointF((float)((offset + 1) * 4.5f + 19.5f * res.Count), 5f),
                                    SymbolSizePresident));
                            }

                            break;
                    }

                    break;
                }
                // Offset stays 11.5, so digits start at 34.5 + 15k and letters at 46 + 15k, where
                // k is the running count.
                case 15:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 3 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 4 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // Like variant 15, but the letter group base is 57.5.
                case 16:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 3 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 5 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // Digit groups at 34.4 + 15k and 57.775 + 15k, where k is the running count.
                case 17:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 1.6f + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 2.65f + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // Same spacing as variants 5 and 11, reached only for the star flag.
                case 18:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 7 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                        case 2:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset + 20 + 15 * res.Count), 5f), SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // The first two groups use a tighter 10.5 step (15 × 0.7) and smaller sizes in a
                // lower row. Only the last group returns to full size at y 5.
                case 23:
                {
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(
                                    new PointF((float)(offset * InnerRoundingRadius + 15 * res.Count * 0.7f), 12.5f),
                                    SmallLetterSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(
                                    new PointF((float)(offset * InnerRoundingRadius + 15 * res.Count * 0.7f), 12f),
                                    SmallSymbolSize));
                            }

                            break;
                        case 2:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                // Full-size digits here start from 0.8 times the offset.
                                res.Add(new RectangleF(new PointF((float)(offset * 0.8f + 15 * res.Count), 5f),
                                    SymbolSize));
                            }

                            break;
                    }

                    break;
                }
                // With offset 11.5: the small letter at 14.95. Then small digits at 20.7 + 11.25k
                // (31.95, 43.2, 54.45). Then full-size digits at 19.55 + 15k (79.55, 94.55,
                // 109.55).
                case 19:
                    switch (i)
                    {
                        case 0:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(
                                    new PointF((float)(offset * 1.3f + 15 * res.Count), 14f),
                                    SmallSymbolSize));
                            }

                            break;
                        case 1:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(
                                    new PointF((float)(offset * 1.8f + 15 * res.Count * 0.75f), 14f),
                                    SmallSymbolSize));
                            }

                            break;
                        case 2:
                            for (int j = 0; j < segment.Length; j++)
                            {
                                res.Add(new RectangleF(new PointF((float)(offset * 1.7f + 15 * res.Count), 5f),
                                    SymbolSize));
                            }

                            break;
                    }
                    break;
                // Variant 0, and any value without a case, adds no rectangles.
                default:
                    break;
            }
        
            // Advances the segment index whether or not this variant placed the segment.
            i++;
        }

        // The array may be shorter than the pattern, or empty. RenderPlate stops drawing pattern
        // characters when it runs out of positions.
        return res.ToArray();
    }

    /// <summary>
    /// Fills the whole plate area as a rounded rectangle. It is painted first so later, smaller
    /// fills leave it visible as a border.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        BasePlateControlStencil.FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// Inner area inset by BorderSize on the left and top, with the smaller inner rounding.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }
    
    /// <summary>
    /// Same inset main area, but with the narrower width that leaves room for the region part.
    /// </summary>
    protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
    {
        BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidthWithRegion, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// Region area starting at RegionLeftOffset, the same height as the main part.
    /// </summary>
    protected static void RenderRegionBackground(Graphics gx, Brush b)
    {
        BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight), InnerRoundingRadius);
    }
    
    /// <summary>
    /// Uses one brush for both the main and the region area.
    /// </summary>
    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
    {
        RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
    }

    /// <summary>
    /// The order is required: outer fill first, then the two inner fills, so the gap between them
    /// shows the border brush as a separator.
    /// </summary>
    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
    {
        RenderBorderBackground(gx, borderBrush);
        RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
        RenderRegionBackground(gx, regionBackgroundBrush);
    }
    
    /// <summary>
    /// Draws one character at a precomputed slot. Characters with no glyph in GlyphFont are skipped
    /// silently.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        var gx = GlyphFont.GetGlyph(c);
        if (gx == null)
        {
            return;
        }
    
        SizeF size;
        // Dashes use their own size and move 3 units right. pos is a copy, so the shift does not
        // change the stored position.
        if (c == '-')
        {
            size = DashSize;
            pos.X += 3;
        }
        else
        {
            // Digits always use SymbolSize and every other character uses LetterSize, whatever the
            // variant chose for the slot.
            size = char.IsNumber(c) ? SymbolSize : LetterSize;
        }

        BasePlateControlStencil.FillGlyph(g, b, gx, size, pos);
    }
    
    /// <summary>
    /// Lays the input characters into _charPositions. Dashes come from the pattern, not the input,
    /// so separators typed by the user are removed first.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        // Removing these separators means "123 ABC 45", "123-ABC-45" and "123ABC45" all render the
        // same.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        // plate_p indexes the cleaned input. cp indexes _charPositions and advances for dashes as
        // well as characters.
        var plate_p = 0;
        var cp = 0;

        // Each '-' segment draws its dashes and consumes positions without reading input.
        foreach (var segment in Segments)
        {
            if (segment.Type == '-')
            {
                for (int i = 0; i < segment.Length; i++)
                {
                    this.RenderGlyph(gx, ForegroundBrush, '-', _charPositions[cp++]);
                }

                continue;
            }
            
            for (var j = 0; j < segment.Length; j++)
            {
                // Short input leaves the remaining slots empty. Because plate_p is not reset,
                // later segments also draw nothing.
                if (plate_p >= plate.Length)
                {
                    break;
                }

                // Guards against layouts that produced fewer positions than the pattern has
                // characters.
                if (cp + 1 > _charPositions.Length)
                {
                    break;
                }

                // Input beyond the pattern's total length is never reached and so is ignored.
                this.RenderGlyph(gx, ForegroundBrush, plate[plate_p++], _charPositions[cp++]);
            }
        }
    }

    /// <summary>
    /// Paints everything except the plate text: border and body, the flag artwork for FlagType,
    /// then the optional date image on top.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        // With a border, the whole plate is first filled with the border brush, then the body is
        // painted inside it.
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);

            if (IsRegionLine)
            {
                // This call fills the outer border again before painting the main and region
                // areas.
                RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
            }
            else
            {
                RenderMainPartBackground(gx, BackgroundBrush);
            }
        }
        else
        {
            // Without a border brush, the background covers the full rounded plate.
            RenderBorderBackground(gx, BackgroundBrush);
        }
        
        // Flag types without a case here draw no artwork.
        switch (FlagType)
        {
            case KzFlagType.IsKzFlag:
                var resKzFlag = KzStencilResources.SvgKzFlag.Value;
                
                // The outline paths are filled before the image, so the image is drawn over them
                // where they overlap.
                gx.FillPath(ForegroundBrush, FlagForegroundPath);

                // The drawn size depends on the image's resolution, so each case sets it just
                // before drawing. The same resource is drawn at 1300 here and at 580 for the
                // president flag, so the value left by the last draw cannot be relied on.
                resKzFlag.SetResolution(1300, 1300);
                gx.DrawImage(resKzFlag, 3.2f, 3.2f);
                break;
            // Shield image with different horizontal and vertical resolutions, which changes its
            // aspect ratio when drawn.
            case KzFlagType.IsShield:
                var resShield = KzStencilResources.SvgShield.Value;

                resShield.SetResolution(500, 550);
                gx.DrawImage(resShield, 7.2f, 3.2f);
                break;
            // Uses the same image as IsKzFlag at a lower resolution, so it is drawn larger, and
            // without the foreground paths.
            case KzFlagType.IsKzPresidentFlag:
                var resKzPresidentFlag = KzStencilResources.SvgKzFlag.Value;

                resKzPresidentFlag.SetResolution(580, 580);
                gx.DrawImage(resKzPresidentFlag, 3.2f, 3.2f);
                break;
            // Symbol image placed lower (y 9.7) than the other flags.
            case KzFlagType.IsKzAdministrationFlag:
                var resKzAdministrationFlag = KzStencilResources.SvgKzSymbol.Value;

                resKzAdministrationFlag.SetResolution(600, 600);
                gx.DrawImage(resKzAdministrationFlag, 5.2f, 9.7f);
                break;
            
            // No image here: the flag outlines and the star are both filled with the foreground
            // brush.
            case KzFlagType.IsStar:
                gx.FillPath(ForegroundBrush, FlagForegroundPath);
                gx.FillPath(ForegroundBrush, StarForeground);
                break;
        }
        
        // Drawn last so it sits above the background and the flag artwork.
        if (KzDiplomaDate)
        {
            var res = KzStencilResources.KzDiplomaDate.Value;

            // Resolution is set before each draw for the same reason as the flag images.
            res.SetResolution(235, 235);
            gx.DrawImage(res, 133.2f, 2.7f);
        }
    }

    /// <summary>
    /// Public entry point: draws the full plate into targetRect. The plate text may be null or
    /// empty, in which case only the background and artwork are drawn.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        // The target rectangle may be adjusted by FixPaintRect before the scale is computed from
        // it.
        FixPaintRect(ref targetRect);

        // Saved so the caller's Graphics comes back unchanged.
        var oldTransform = gx.Transform;
        
        // From here on, all coordinates are in stencil units, scaled to targetRect.
        gx.Transform = SetScale(targetRect);

        // The finally block restores the transform even if a render step throws.
        try
        {
            this.RenderBackground(gx);

            // The text is rendered after the background so the glyphs are painted over it.
            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
            {
                RenderPlate(gx, plate);
            }
        }
        finally
        {
            // Restores the caller's original transform.
            gx.Transform = oldTransform;
        }
    }
}
