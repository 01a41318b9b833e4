/*
 * Draws license plates on a GDI+ Graphics and checks plate strings against a layout of segments.
 * The constructor copies the brushes, the flag option and the segments from DeStencilParameters.
 * From those segments it derives PlateType, a fixed array of character rectangles and SamplePlate,
 * each once. Draw scales the Graphics to the stencil's drawing space, then paints the border, main
 * area, flag and two hologram bitmaps placed by PlateType. It then lays the plate's characters
 * into the precomputed rectangles in segment order. Validate uses only the segments and never
 * touches graphics state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Represents an implementation that allows you to render german license plates.
/// </summary>
internal class BaseDeStencilImpl : BaseDeStencil
{
	#region Private Fields

	/// <summary>
	/// One rectangle per character slot, in segment order, computed once in the constructor.
	/// RenderPlate reads it with a running index, so its order must follow Segments.
	/// </summary>
	private readonly RectangleF[] _charPositions;

	#endregion Private Fields

	#region Ctor

	/// <summary>
	/// Initializes a new instance of the <see cref="BaseDeStencilImpl"/> class.
	/// </summary>
	/// <param name="parameters">Parameters for stencil creation.</param>
	public BaseDeStencilImpl(DeStencilParameters parameters)
	{
		Verify.Argument.IsNotNull(parameters, nameof(parameters));

		// Brush has no == overload, so this is a reference test. Only the Brushes.White instance,
		// which is the DeStencilParameters default, is swapped for a vertical near-white to
		// light-grey gradient. Any other brush, white or not, is used as given.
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
		IsEuFlagPresent = parameters.IsEuFlagPresent;
		// Segments must be assigned before the two calls below, which both read it.
		// GetCharPositions also sets PlateType, which RenderBackground later uses to place the
		// holograms.
		Segments = parameters.Segments;
		_charPositions = GetCharPositions();
		SamplePlate = GetSamplePlate();
    }

	#endregion Ctor

	#region Public Properties

	/// <summary>
	/// Gets or sets the background brush.
	/// </summary>
	/// <value>The background brush.</value>
	public Brush BackgroundBrush
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the foreground brush.
	/// </summary>
	/// <value>The foreground brush.</value>
	public Brush ForegroundBrush
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the border brush.
	/// </summary>
	/// <value>The border brush.</value>
	public Brush BorderBrush
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the foreground color.
	/// </summary>
	/// <value>The foreground color.</value>
	public Color ForegroundColor
	{
		get;
		set;
	}

	/// <summary>
	/// Shows if the EU flag is visible.
	/// </summary>
	/// <value><see langword="true"/> if EU flag is visible; otherwise, <see langword="false"/>.</value>
	public bool IsEuFlagPresent
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the type of the plate (required for paint).
	/// </summary>
	/// <value>The type of the plate.</value>
	public int PlateType { get; set; }

	/// <summary>
	/// Gets license segments.
	/// </summary>
	/// <value>License segments.</value>
	protected IReadOnlyList<PlateSegment> Segments { get; }


    /// <summary>
    /// Gets the sample plate.
    /// </summary>
    /// <value>The sample plate.</value>
    public override string SamplePlate { get; }

	#endregion Public Properties

	#region Public Methods

	/// <summary>
	/// Finds out, if the plate value suits this instance.
	/// </summary>
	/// <param name="plate">Plate to apply stencil on.</param>
	/// <returns>True if the stencil can be applied on the specified plate; otherwise, false.</returns>
	public override bool Validate(string plate)
	{
		if (Segments != null && plate != null)
        {
            // The plate must fill the layout exactly, with no character missing or left over.
            int plateLen = plate.Length;

            // Any length but eight: dash segments are skipped, so the plate is checked against the
            // letter and digit segments alone.
            if (plateLen != 8)
            { // no dash
                // Worked case with layout (1 X, 1 X, 4 '9'): the plate "AB1234" has length 6 and
                // takes this branch. A and B pass as letters and 1234 as digits, and the counter
                // ends at 6, equal to the length, so the result is true. "AB123" fails when the
                // counter reaches 5 inside the digit segment.
                int plateLenIteration = 0;
                foreach (PlateSegment segment in Segments)
                {
                    if (segment.Type != '-')
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            // The bounds check comes first, so a plate shorter than the layout
                            // returns false instead of indexing past its end.
                            if (plateLenIteration >= plate.Length || !MatchPosition(segment.Type, plate[plateLenIteration]))
                                return false;
                            plateLenIteration++;
                        }
                    }
                }
                // Catches a plate longer than the layout, whose extra characters the loop never
                // visits.
                if (plateLenIteration != plate.Length)
                    return false;
            }
            else
            { // with dash
                // At length eight every segment is matched, dash ones included, so a dash segment
                // expects a literal '-' at its position.
                int plateLenIndex = 0;
                foreach (PlateSegment segment in Segments)
                {
                    for (int i = 0; i < segment.Length; i++)
                    {
                        if (plateLenIndex >= plate.Length || !MatchPosition(segment.Type, plate[plateLenIndex]))
                            return false;
                        plateLenIndex++;
                    }
                }
                if (plateLenIndex != plate.Length)
                    return false;
            }
			return true;
		}

		return false;
	}

	#endregion Public Methods

	#region Protected Methods

	/// <summary>
	/// A '#' in the plate matches any segment type, even '-', because it is tested before the
	/// switch. Type '9' accepts what char.IsNumber reports as numeric, 'X' accepts char.IsLetter
	/// letters and '-' only a dash. Any other type code matches nothing.
	/// </summary>
	private static bool MatchPosition(char type, char plateSymbol)
	{
		if (plateSymbol == '#')
		{
			return true;
		}

		switch (type)
		{
			case '-':
				return plateSymbol == '-';
			case '9':
				return char.IsNumber(plateSymbol);
			case 'X':
				return char.IsLetter(plateSymbol);
			default:
				return false;
		}
	}

	/// <summary>
	/// Gets a sample plate for this stencil instance.
	/// </summary>
	/// <returns>The sample plate.</returns>
	private string GetSamplePlate()
	{
		if (Segments != null)
		{
			// Repeats each segment's type character Length times, so (2 X, 1 X, 3 '9') gives
			// "XXX999". A null layout yields an empty string instead.
			StringBuilder sb = new StringBuilder();
            foreach (PlateSegment segment in Segments)
            {
                for (int i = 0; i < segment.Length; i++)
                {
                    sb.Append(segment.Type);
                }
            }

            return sb.ToString();
		}

		return string.Empty;
	}

	/// <summary>
	/// Matches the three-segment layout to one of fourteen PlateType codes, then walks the
	/// segments. Each character gets a SymbolSize rectangle at y 5, with x equal to a multiplier
	/// times 19 plus 15 times the number of characters already placed. The multiplier depends on
	/// the segment index and the PlateType group, and sets the extra gap between segments.
	/// </summary>
	private RectangleF[] GetCharPositions()
	{
		if (Segments != null)
		{
			// symbolCount runs across all segments, so the 15-unit pitch carries on from one
			// segment to the next and only the partWidth term changes per segment.
			int symbolCount = 0;
			List<RectangleF> list = new List<RectangleF>();

			float partWidth = 19f;
			// iteration is the segment index. Only indexes 0, 1 and 2 get rectangles, so a fourth
			// segment would add none.
			int iteration = 0;

			// Each branch checks the count and all three segments with PlateSegment's == against a
			// new instance. If none matches, PlateType keeps its current value, which at
			// construction is 0. No block below handles 0, so the result is then an empty array.
			if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(1, 'X')
				&& Segments[1] == new PlateSegment(1, 'X')
				&& Segments[2] == new PlateSegment(4, '9'))
            {
                PlateType = 1;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(1, 'X')
				&& Segments[1] == new PlateSegment(2, 'X')
				&& Segments[2] == new PlateSegment(3, '9'))
            {
                PlateType = 2;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(1, 'X')
				&& Segments[1] == new PlateSegment(2, 'X')
				&& Segments[2] == new PlateSegment(4, '9'))
            {
                PlateType = 3;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(2, 'X')
				&& Segments[1] == new PlateSegment(1, 'X')
				&& Segments[2] == new PlateSegment(3, '9'))
            {
                PlateType = 4;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(2, 'X')
				&& Segments[1] == new PlateSegment(1, 'X')
				&& Segments[2] == new PlateSegment(4, '9'))
            {
                PlateType = 5;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(2, 'X')
				&& Segments[1] == new PlateSegment(2, 'X')
				&& Segments[2] == new PlateSegment(1, '9'))
            {
                PlateType = 6;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(2, 'X')
				&& Segments[1] == new PlateSegment(2, 'X')
				&& Segments[2] == new PlateSegment(2, '9'))
            {
                PlateType = 7;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(2, 'X')
				&& Segments[1] == new PlateSegment(2, 'X')
				&& Segments[2] == new PlateSegment(3, '9'))
            {
                PlateType = 8;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(2, 'X')
				&& Segments[1] == new PlateSegment(2, 'X')
				&& Segments[2] == new PlateSegment(4, '9'))
            {
                PlateType = 9;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(3, 'X')
				&& Segments[1] == new PlateSegment(1, 'X')
				&& Segments[2] == new PlateSegment(3, '9'))
            {
                PlateType = 10;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(3, 'X')
				&& Segments[1] == new PlateSegment(1, 'X')
				&& Segments[2] == new PlateSegment(4, '9'))
            {
                PlateType = 11;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(3, 'X')
				&& Segments[1] == new PlateSegment(2, 'X')
				&& Segments[2] == new PlateSegment(1, '9'))
            {
                PlateType = 12;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(3, 'X')
				&& Segments[1] == new PlateSegment(2, 'X')
				&& Segments[2] == new PlateSegment(2, '9'))
            {
                PlateType = 13;
            }
			else if (Segments.Count == 3
			    && Segments[0] == new PlateSegment(3, 'X')
				&& Segments[1] == new PlateSegment(2, 'X')
				&& Segments[2] == new PlateSegment(3, '9'))
            {
                PlateType = 14;
            }

            foreach (PlateSegment segment in Segments)
			{
				// Variation 01
				if (PlateType == 1 || PlateType == 2)
				{
					if (iteration == 0)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 1)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2 + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 2)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2.8f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                }

				// Variation 02
				if (PlateType == 3 || PlateType == 10)
				{
					if (iteration == 0)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 1)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2 + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 2)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2.25f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                }

				// Variation 03
				if (PlateType == 4)
				{
					if (iteration == 0)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 1)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2 + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 2)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2.75f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                }

				// Variation 04
				if (PlateType == 5 || PlateType == 13)
				{
					if (iteration == 0)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 1)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2 + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 2)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2.25f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                }

				// Variation 05
				if (PlateType == 6)
				{
					if (iteration == 0)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 1)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2 + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 2)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2.8f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                }

				// Variation 07, 12
				if (PlateType == 7 || PlateType == 12)
				{
					if (iteration == 0)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 1)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2 + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 2)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2.73f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                }

				// Variation 08
				if (PlateType == 8)
				{
					if (iteration == 0)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 1)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2 + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 2)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 2.35f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                }

				// Variation 09, 11, 14
				if (PlateType == 9 || PlateType == 11 || PlateType == 14)
				{
					if (iteration == 0)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 0.85f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 1)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 1.55f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                    else if (iteration == 2)
					{
						for (int i = 0; i < segment.Length; i++)
                        {
                            list.Add(new RectangleF(new PointF(partWidth * 1.6f + 15 * symbolCount, 5), SymbolSize));
                            symbolCount++;
                        }
                    }
                }

				// Incremented after every segment, so the iteration tests always refer to the
				// segment's position in Segments.
				iteration++;
            }

			return list.ToArray();
		}

		// A null layout gives an empty array rather than null.
		return Preallocated<RectangleF>.EmptyArray;
	}

	/// <summary>
	/// Paints the plate border background.
	/// </summary>
	/// <param name="gx">Graphics to paint with.</param>
	/// <param name="b">Brush to fill border with.</param>
	protected static void RenderBorderBackground(Graphics gx, Brush b)
	{
		FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
	}

	/// <summary>
	/// Paints the plate text part background.
	/// </summary>
	/// <param name="gx">Graphics to paint with.</param>
	/// <param name="b">Brush to fill border with.</param>
	protected static void RenderMainPartBackground(Graphics gx, Brush b)
	{
		// Inset by BorderSize on the left and top and drawn with the smaller inner radius. The
		// earlier full-size fill stays visible only as the border around it.
		FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
	}

	/// <summary>
	/// Paints a glyph.
	/// </summary>
	/// <param name="g">Graphics to paint with.</param>
	/// <param name="b">Brush to fill glyph with.</param>
	/// <param name="c">Plate character to render.</param>
	/// <param name="pos">Position to render at.</param>
	protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
	{
		// When GlyphFont returns no path, nothing is drawn for the character.
		GraphicsPath gGlyph = GlyphFont.GetGlyph(c);

		if (gGlyph != null)
		{
			SizeF glyphSize;

			// pos is a copy of the caller's struct, so shifting X by 3 moves only this dash and
			// not the stored slot in _charPositions.
			if (c == '-')
			{
				glyphSize = DashSize;
				pos.X += 3;
			}
			else
			{
				// Digits use the SymbolSize box and every other character uses LetterSize, even
				// though every slot rectangle is SymbolSize-sized.
				glyphSize = char.IsNumber(c) ? SymbolSize : LetterSize;
			}

			FillGlyph(g, b, gGlyph, glyphSize, pos);
		}
	}

    /// <summary>
    /// Renders the specified plate.
    /// </summary>
    /// <param name="gx">Graphics to draw at.</param>
    /// <param name="plate">Plate to apply stencil on.</param>
    protected void RenderPlate(Graphics gx, string plate)
    {
        // Separators are removed first, so only content characters are consumed; "AB-1234" becomes
        // "AB1234". Dash glyphs come from dash segments, not from the text.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        int plateIndex = 0;
        int charPosCounter = 0;

        // plateIndex reads the cleaned text and charPosCounter reads the slots. Both advance
        // together in letter and digit segments, while a dash segment advances only
        // charPosCounter.
        foreach (PlateSegment segment in Segments)
        {
            if (segment.Type == '-')
            {
                for (int i = 0; i < segment.Length; i++)
                {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[charPosCounter++]);
                }
                continue;
            }

            for (int i = 0; i < segment.Length; i++)
            {
                // A plate shorter than the layout leaves its trailing slots empty, and drawing
                // also stops once slots run out. Characters beyond the layout are never drawn.
                if (plateIndex < plate.Length && _charPositions.Length >= charPosCounter + 1)
                {
                    RenderGlyph(gx, ForegroundBrush, plate[plateIndex++], _charPositions[charPosCounter++]);
                }
            }
        }
    }

    #endregion Protected Methods

    #region Static Fields

    /// <summary>
    /// Static, so this brush and the flag paths below are shared by every stencil instance.
    /// </summary>
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

	/// <summary>
	/// Only element 0 is read, by RenderBackground, as the blue field of the flag at x 1.2 to 15.2.
	/// </summary>
	private static readonly GraphicsPath[] FlagRects =
	{
		GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14.0f, 29.6f), 1.5f, true, false, true, false),
	};

	/// <summary>
	/// Built once, when the type is initialized.
	/// </summary>
	private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

	#endregion Static Fields

	#region Static Methods

	/// <summary>
	/// Paints the background, the EU flag and the hologram.
	/// </summary>
	/// <param name="gx">Graphics to paint with.</param>
	private void RenderBackground(Graphics gx)
	{
		// With a border brush, the whole area gets the border fill and the main part gets the
		// background. Without one, the background covers everything and no border shows.
		if (BorderBrush != null)
		{
			RenderBorderBackground(gx, BorderBrush);
			RenderMainPartBackground(gx, BackgroundBrush);
		}
		else
		{
			RenderBorderBackground(gx, BackgroundBrush);
		}

		// The blue field is filled first and the white shapes go on top, since the later fill
		// covers the earlier one.
		if (IsEuFlagPresent)
		{
			gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
			gx.FillPath(Brushes.White, FlagForegroundPath);

			// Both bitmaps come from static Lazy values, so every stencil draws the same Bitmap
			// objects. The resolution set below is stored on those shared objects.
			var sampleImg1 = DeStencilResources.SvgDeHologram.Value;
			var sampleImg2 = DeStencilResources.SvgDeHologram1.Value;

			// DrawImage given only a point sizes the image from its resolution, so setting 550 DPI
			// fixes the drawn size. Each PlateType group moves the pair, and the second image
			// always sits 1.5 left of and 12 below the first.
			if (PlateType == 1 || PlateType == 2 || PlateType == 3)
			{
				sampleImg1.SetResolution(550, 550); 
				gx.DrawImage(sampleImg1, 37.2f, 4.2f);

				sampleImg2.SetResolution(550, 550);
				gx.DrawImage(sampleImg2, 35.7f, 16.2f);
			}
            else if (PlateType == 4 || PlateType == 5 || PlateType == 6 || PlateType == 7 || PlateType == 8)
            {
                sampleImg1.SetResolution(550, 550);
                gx.DrawImage(sampleImg1, 52.2f, 4.2f);

                sampleImg2.SetResolution(550, 550);
                gx.DrawImage(sampleImg2, 50.7f, 16.2f);
            }
            else if (PlateType == 9)
            {
                sampleImg1.SetResolution(550, 550);
                gx.DrawImage(sampleImg1, 46.7f, 4.2f);

                sampleImg2.SetResolution(550, 550);
                gx.DrawImage(sampleImg2, 45.2f, 16.2f);
            }
            else if (PlateType == 14 || PlateType == 11)
            {
                sampleImg1.SetResolution(550, 550);
                gx.DrawImage(sampleImg1, 61.2f, 4.2f);

                sampleImg2.SetResolution(550, 550);
                gx.DrawImage(sampleImg2, 59.7f, 16.2f);
            }
            else 
            {
                // Covers types 10, 12 and 13 and any value not listed above, including 0 for an
                // unmatched layout.
                sampleImg1.SetResolution(550, 550);
                gx.DrawImage(sampleImg1, 66.2f, 4.2f);

                sampleImg2.SetResolution(550, 550);
                gx.DrawImage(sampleImg2, 64.7f, 16.2f);
            }
        }
	}

    /// <summary>
    /// Paints the stencil using the specified Graphics instance.
    /// </summary>
    /// <param name="gx">Instance of <see cref="Graphics"/> to be used as drawing device</param>
    /// <param name="targetRect">Rectangle describing the drawing area.</param>
    /// <param name="plate">Plate to apply stencil on.</param>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
		// targetRect is passed by reference, so any adjustment made here is what SetScale then
		// scales to.
		FixPaintRect(ref targetRect);

		// The caller's transform is saved here and restored in finally, so the Graphics is
		// returned unchanged even if painting throws.
		Matrix oldMatrix = gx.Transform;

		gx.Transform = SetScale(targetRect);

		try
		{
			// The background is painted before the text, so glyphs land on top of the plate fill.
			RenderBackground(gx);

            // A null or empty plate draws only the blank plate.
            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
			{
				RenderPlate(gx, plate);
			}
		}
		finally
		{
			gx.Transform = oldMatrix;
		}
	}

    /// <summary>
    /// Creates a flag to paint.
    /// </summary>
    /// <returns>Path with ellipses.</returns>
    private static GraphicsPath GetFlagForeground()
    {
        GraphicsPath path = new GraphicsPath();

        // Adds twelve 1×1 dots spaced 30° apart on a circle of radius 4 around (7.7, 10). For
        // example, i = 0 gives centre (11.7, 10), and i = 3 gives (7.7, 14) because y grows
        // downward.
        for (int i = 0; i < 12; i++)
        {
            float x = (float)(7.7f + Math.Cos(2 * Math.PI * i / 12.0) * 4.0);
            float y = (float)(10.0 + Math.Sin(2 * Math.PI * i / 12.0) * 4.0);
            path.AddEllipse(x - 0.5f, y - 0.5f, 1.0f, 1.0f);
        }

        // The outer figure is a half-ellipse arc that starts at its bottom point and sweeps -180°
        // through its right side to the top. Straight edges along x 5.4 on the left then close it.
        path.AddArc(5.4f, 19.0f, 4.8f, 6.8f, 90, -180);
        path.AddLines(new[]
        {
			new PointF(7.2f, 19.0f),
			new PointF(5.4f, 19.0f),
			new PointF(5.4f, 25.8f),
			new PointF(7.2f, 25.8f),
		});
        path.CloseFigure();

        // This inner figure lies inside the outer one. With the path's default alternate fill mode
        // the overlap is left unfilled, so the pair fills as an outline.
        path.AddArc(6.6f, 20.2f, 2.4f, 4.4f, 90, -180);
        path.AddLines(new[]
        {
			new PointF(6, 20.2f),
			new PointF(6.6f, 20.2f),
			new PointF(6.6f, 24.6f),
			new PointF(6, 24.6f),
		});
        path.CloseFigure();

		return path;
	}

    #endregion Static Methods
}
