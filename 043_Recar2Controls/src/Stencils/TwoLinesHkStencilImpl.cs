using Recar2.Controls.Stencils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

// Гонконг..
[ExcludeFromCodeCoverage]
internal class TwoLinesHkStencilImpl : TwoLinesHkStencil {
    /// <summary>
    /// A static brush shared by every instance.
    /// </summary>
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
    private readonly RectangleF[] _charPositions;

    /// <summary>
    /// Gets or sets the background brush being used.
	/// Used when rendering all plate part (except borders).
    /// </summary>
    /// <value>A <see cref="Brush"/> object.</value>
    public Brush BackgroundBrush { get; set; }

    /// <summary>
    /// Gets or sets the foreground brush being used.
	///  It is used when rendering plate number.
    /// </summary>
    /// <value>A <see cref="Brush"/> object.</value>
    public Brush ForegroundBrush { get; set; }

    /// <summary>
    /// Gets or sets the border brush being used.
	///  It is used when rendering plate borders.
	/// </summary>
    /// <value>A <see cref="Brush"/> object.</value>
    public Brush BorderBrush { get; set; }

    /// <summary>
    /// Gets or sets the foreground color being used.
    /// </summary>
    /// <value>A <see cref="Color"/> object.</value>
    public Color ForegroundColor { get; set; }

	public bool IsTwoLinePlate { get; set; }

	public int PlateType { get; set; }

	/// <inheritdoc />
	public override string SamplePlate { get; }

    /// <summary>
    /// Enumerable that represents the plate segments.
    /// </summary>
    /// <value>An <see cref="IReadOnlyList{T}"/> object.</value>
    public IReadOnlyList<PlateSegment> Segments { get; set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="TwoLinesHkStencilImpl"/> class with the specified parameters.
	/// </summary>
	/// <param name="parameters">Hong Kong Stencil parameters.</param>
	/// <exception cref="ArgumentNullException"><paramref name="parameters"/> is <see langword="null"/></exception> 
	public TwoLinesHkStencilImpl(HkStencilParameters parameters) {
        // Throws ArgumentNullException before any parameter is read.
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        // Reference comparison: only the shared Brushes.White instance is swapped for a vertical
        // gradient over the 120x59 default rectangle. Any other white brush is used as is.
        if (parameters.BackgroundBrush == Brushes.White) // Stub
        {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
        }
        else {
            BackgroundBrush = parameters.BackgroundBrush;
        }

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        ForegroundColor = parameters.ForegroundColor;
        // Segments must be set before the next two calls, because both derive their results from
        // it.
        Segments = parameters.Segments;

        // Positions are computed once. GetCharPositions also sets PlateType as a side effect.
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// '#' acts as a wildcard for any segment type. An unknown segment type matches nothing else.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol) {

        if (plateSymbol == '#') {

            return true;
        }

        switch (type) {
            case '-':
                return plateSymbol == '-';
            case '9':
                return Char.IsNumber(plateSymbol);
            case 'X':
                return Char.IsLetter(plateSymbol);
            default:
                return false;

        }

    }

    /// <inheritdoc /> 
    public override bool Validate(string plate) {

        // A null plate or null segments never validate.
        if (Segments == null || plate == null) {
            return false;
        }

        // A plate of four to six characters is compared against the non-dash segments only. For
        // example, "AB1234" checks against the 2X+4x9 shape.
        if (plate.Length >= 4 && plate.Length <= 6) {

            int iter = 0;

            foreach (var segment in Segments) {

                if (segment.Type != '-') {

                    for (int i = 0; i < segment.Length; ++i) {

                        // Stops before indexing past the plate when the segments are longer than
                        // the input.
                        if (iter >= plate.Length) {
                            return false;
                        }

                        if (!MatchPosition(segment.Type, plate[iter])) {

                            return false;
                        }

                        ++iter;
                    }


                }


            }// foreach

            if (iter != plate.Length) {
                return false;
            }
        }
        else if (plate.Length == 8) {

            int iter = 0;

            foreach (var segment in Segments) {

                for (int i = 0; i < segment.Length; ++i) {

                    if (iter >= plate.Length) {
                        return false;
                    }

                    if (!MatchPosition(segment.Type, plate[iter])) {
                        return false;
                    }

                    ++iter;
                }

            }// foreach

            if (iter != plate.Length) {
                return false;
            }
        }
        else {

            // Only lengths 4 to 6 and 8 are accepted.
            return false;
        }

        return true;
    }

    /// <summary>
    /// Repeats each segment type character Length times. For example, (2,'X') and (4,'9') give
    /// "XX9999". Null segments give an empty sample.
    /// </summary>
    private string GetSamplePlate() {

        if (Segments != null) {
            StringBuilder builder = new StringBuilder();

            foreach (var segment in Segments) {

                for (int i = 0; i < segment.Length; ++i) {
                    builder.Append(segment.Type);
                }

            }

            return builder.ToString();
        } //if

        return String.Empty;
    }


    private RectangleF[] GetCharPositions() {

        if (Segments != null) {
            int i = 0;
            List<RectangleF> list = new List<RectangleF>();

            // The base unit for line offsets. 5.5 * 8 = 44 is the x of the first letter in every
            // two-line type.
            float first_line_step = 5.5f;
            int first_line_iter = 0;

            // PlateType is recognised only from these exact two-segment shapes. Any other shape
            // leaves it at its previous value, which is 0 for a new instance, and then no
            // positions are produced.
            if (Segments.Count == 2) {
                if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9'))
                    this.PlateType = 2;
                else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(3, '9'))
                    this.PlateType = 3;
                else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, '9'))
                    this.PlateType = 4;
            }

            switch (this.PlateType) {
                case 2: //2
                        // 2X4(0)
                    foreach (var segment in Segments) {
                        switch (first_line_iter) {
                            case 0:
                                for (int j = 0; j < segment.Length; ++j) {
                                    // Letters sit on the top line: x = 44 + 15 * i, giving 44 and
                                    // 59 for two letters.
                                    list.Add(new RectangleF(new PointF(first_line_step * 8f + MainTextNumberSpacing * i, MainTextTopAlign), SymbolSize));

                                    ++i;

                                }
                                break;
                            case 1:
                                // The counter restarts so the second line begins at its own left
                                // edge.
                                i = 0;
                                for (int j = 0; j < segment.Length; ++j) {
                                    // Four digits at x = 27.5 + 16 * i: 27.5, 43.5, 59.5 and 75.5,
                                    // on the second line at y = 29.
                                    list.Add(new RectangleF(new PointF(first_line_step * 5f + MainTextSymbolSpacing * i, SecondLineTopAlign), SymbolSize));

                                    ++i;

                                }
                                break;
                            default:
                                break;
                        }
                        ++first_line_iter;
                    }
                    break;

                case 3: //3
                        // 2X3(0)
                    foreach (var segment in Segments) {
                        switch (first_line_iter) {
                            case 0:
                                for (int j = 0; j < segment.Length; ++j) {
                                    list.Add(new RectangleF(new PointF(first_line_step * 8f + MainTextNumberSpacing * i, MainTextTopAlign), SymbolSize));

                                    ++i;

                                }
                                break;
                            case 1:
                                i = 0;
                                for (int j = 0; j < segment.Length; ++j) {
                                    // Three digits start at 5.5 * 6 = 33, shifted right to stay
                                    // centred under the letters.
                                    list.Add(new RectangleF(new PointF(first_line_step * 6f + MainTextSymbolSpacing * i, SecondLineTopAlign), SymbolSize));

                                    ++i;

                                }
                                break;
                            default:
                                break;
                        }

                        ++first_line_iter;
                    }
                    break;

                case 4: //4
                    foreach (var segment in Segments) {
                        switch (first_line_iter) {
                            case 0:
                                for (int j = 0; j < segment.Length; ++j) {
                                    list.Add(new RectangleF(new PointF(first_line_step * 8f + MainTextNumberSpacing * i, MainTextTopAlign), SymbolSize));

                                    ++i;

                                }
                                break;
                            case 1:
                                i = 0;

                                for (int j = 0; j < segment.Length; ++j) {
                                    // Two digits start at 5.5 * 7.5 = 41.25.
                                    list.Add(new RectangleF(new PointF(first_line_step * 7.5f + MainTextSymbolSpacing * i, SecondLineTopAlign), SymbolSize));

                                    ++i;

                                }
                                break;
                            default:
                                break;
                        }

                        ++first_line_iter;
                    } // foreach

                    break;


                default:
                    break;
            }

            // May be empty when PlateType was not recognised. RenderPlate then draws no
            // characters.
            return list.ToArray();
        } //if
        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Renders the border background.
    /// </summary>
    /// <param name="gx">A graphics object.</param>
    /// <param name="b">A brush.</param>
    /// <exception cref="ArgumentNullException"><paramref name="gx"/> is <see langword="null"/>.</exception>
    protected static void RenderBorderBackground(Graphics gx, Brush b) {
        BasePlateControlStencil.FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// Renders the main part background.
    /// </summary>
    /// <param name="gx">A graphics object.</param>
    /// <param name="b">A brush.</param>
    /// <exception cref="ArgumentNullException"><paramref name="gx"/> is <see langword="null"/>.</exception>
    protected static void RenderMainPartBackground(Graphics gx, Brush b) {
        // Inset by BorderSize on every side, leaving a 1.2-unit band of the outer fill visible as
        // the border.
        BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BorderSize,
            BorderSize,
            MainPartWidth,
            MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// Renders the stencil glyph.
    /// </summary>
    /// <param name="g">A graphics object.</param>
    /// <param name="b">A brush.</param>
    /// <param name="c">A char representing the glyph to render.</param>
    /// <param name="pos">A rectangle.</param>
    /// <exception cref="ArgumentNullException"><paramref name="g"/> or <paramref name="b"/> is <see langword="null"/>.</exception>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
        // Characters without a glyph in the font are skipped silently.
        GraphicsPath glyph = GlyphFont.GetGlyph(c);

        if (glyph != null) {
            SizeF size;
            if (c == '-') {
                size = DashSize;
                // The wider dash box is nudged right by 3 units within its slot.
                pos.X += 3;
            }
            else {
                // Digits use the taller symbol box; anything else uses the letter box.
                size = Char.IsNumber(c) ? SymbolSize : LetterSize;
            }
            BasePlateControlStencil.FillGlyph(g, b, glyph, size, pos);
        } //if
    }

    /// <summary>
    /// Renders the plate using the specified graphics object.
    /// </summary>
    /// <param name="gx">A graphics object.</param>
    /// <param name="plate">A plate number to be rendered.</param>
    /// <exception cref="ArgumentNullException"><paramref name="gx"/> or <paramref name="plate"/> is <see langword="null"/>.</exception>
    protected void RenderPlate(Graphics gx, string plate) {

        // Separators are stripped so plate characters line up one-to-one with the non-dash glyph
        // positions.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        int platePos = 0;
        int glyphPos = 0;
        foreach (var segment in Segments) {
            if (segment.Type == '-') {
                for (int i = 0; i < segment.Length; ++i) {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[glyphPos++]);
                }
            } //if
            else {
                for (int i = 0; i < segment.Length; ++i) {
                    // Stops quietly when the plate is shorter than the segments or positions run
                    // out, so short input draws partially rather than throwing.
                    if (platePos < plate.Length && this._charPositions.Length >= (glyphPos + 1)) {
                        RenderGlyph(gx, ForegroundBrush, plate[platePos++], this._charPositions[glyphPos++]);
                    }
                }
            }
            
        } //foreach
    }

    private void RenderBackground(Graphics gx) {

        // With a border brush, the outer shape takes the border colour and the inset part the
        // background. Without one, the whole plate is background.
        if (BorderBrush != null) {
            RenderBorderBackground(gx, this.BorderBrush);
            RenderMainPartBackground(gx, this.BackgroundBrush);
        } //if
        else {
            RenderBorderBackground(gx, this.BackgroundBrush);
        }
    }

    /// <inheritdoc /> 
    public override void Draw(Graphics gx, Rectangle targetRect, string plate) {

        // Must run before SetScale, because the scale is taken from the adjusted width.
        FixPaintRect(ref targetRect);

        // The caller's transform is saved and restored in finally, so the Graphics is left
        // unchanged even if rendering throws.
        var transform = gx.Transform;
        gx.Transform = SetScale(targetRect);

        try {
            RenderBackground(gx);

            // An empty or null plate still draws the blank background.
            if (!String.IsNullOrEmpty(plate) && _charPositions != null) {
                RenderPlate(gx, plate);
            }
        }
        finally {
            gx.Transform = transform;
        }
    }
}
