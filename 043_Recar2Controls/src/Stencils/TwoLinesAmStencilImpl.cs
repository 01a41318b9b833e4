/*
 * Draws a two-row AM plate and validates plate text against its segments. The constructor copies
 * the parameters, swaps a plain white background for a gradient and precomputes glyph rectangles.
 * Only the pattern 2 digits, 2 letters, 3 digits gets a layout, with the last segment's digits
 * moved to the second row. Draw scales the caller's Graphics to the 120 by 59 design space of
 * TwoLinesAmStencil and paints the border, main part and flag path. For AmNewHologram it adds flag
 * and hologram images, then draws the stripped text into the rectangles and restores the
 * transform.
 */
namespace Recar2.Controls.Stencils;

using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Framework;
using System.Text;


internal class TwoLinesAmStencilImpl : TwoLinesAmStencil
{
    /// <summary>
    /// One rectangle per slot, in segment order; empty unless the segments match the single
    /// supported layout.
    /// </summary>
    private readonly RectangleF[] _charPositions;


	/// <summary>
	/// Three closed polygons in design units spanning x 4 to 22.2 and y 30 to 40.2; the second lies
	/// within the first's extent, so the default alternate fill mode leaves it unfilled.
	/// </summary>
	static GraphicsPath GetFlagForeground()
	{
		GraphicsPath path = new();

		path.AddLines(new[]
		{
			new PointF(5.8f, 40.2f), new PointF(4f, 40.2f), new PointF(7f, 30f), new PointF(8.8f, 30f),
			new PointF(11.8f, 40.2f), new PointF(10.210001f, 40.2f), new PointF(9.700001f, 38.4f), new PointF(6.1000004f, 38.4f),
			new PointF(5.59f, 40.2f)
		});
		path.CloseFigure();
		path.AddLines(new[]
		{
			new PointF(6.7f, 36.6f), new PointF(7.6000004f, 33.3f), new PointF(8.200001f, 33.3f), new PointF(9.1f, 36.6f)
		});
		path.CloseFigure();
		path.AddLines(new[]
		{
			new PointF(15.6f, 40.2f), new PointF(13.8f, 40.2f), new PointF(13.8f, 30.000002f), new PointF(15.6f, 30.000002f),
			new PointF(18f, 33.300003f), new PointF(20.400002f, 30.000002f), new PointF(22.2f, 30.000002f), new PointF(22.2f, 40.2f),
			new PointF(20.400002f, 40.2f), new PointF(20.400002f, 32.7f), new PointF(18f, 36.426003f), new PointF(15.6f, 32.7f)
		});
		path.CloseFigure();

		return path;
	}

	readonly static GraphicsPath FlagForegroundPath = GetFlagForeground();


	public Brush? BackgroundBrush { get; set; }

	public Brush? ForegroundBrush { get; set; }

	public Brush? BorderBrush { get; set; }

	public Color ForegroundColor { get; set; }

	public bool IsTwoLinePlate { get; set; }

	public override string SamplePlate { get; }

	public IReadOnlyList<PlateSegment>? Segments { get; set; }

	public AmFlagType FlagType { get; set; }

	public TwoLinesAmStencilImpl(AmStencilParameters parameters)
	{
		Verify.Argument.IsNotNull(parameters, nameof(parameters));

		// Reference comparison: only the Brushes.White instance itself is replaced by the
		// gradient.
		if (parameters.BackgroundBrush == Brushes.White)
		{
			this.BackgroundBrush = new LinearGradientBrush(
				TwoLinesAmStencil.DefaultPaintRect,
				Color.FromArgb(251, 251, 251),
				Color.FromArgb(227, 227, 227),
				LinearGradientMode.ForwardDiagonal);
		}
		else
		{
			this.BackgroundBrush = parameters.BackgroundBrush;
		}

		this.ForegroundBrush = parameters.ForegroundBrush;
		this.BorderBrush = parameters.BorderBrush;
		this.ForegroundColor = parameters.ForegroundColor;
		this.Segments = parameters.Segments;

		// This layout does not read FlagType, so assigning it after GetCharPositions changes
		// nothing; Segments must already be set.
		_charPositions = GetCharPositions();
		this.SamplePlate = GetSamplePlate();
		this.FlagType = parameters.FlagType;
	}

	private static bool MatchPosition(char type, char plateSymbol)
	{
		if (plateSymbol == '#')
			return true;

		return type switch
		{
			'-' => plateSymbol == '-',
			'9' => char.IsNumber(plateSymbol),
			'X' => char.IsLetter(plateSymbol),
			_ => false,
		};
	}

	/// <summary>
	/// 6 characters skip dash segments; 7 or 8 characters must match all segments exactly.
	/// </summary>
	public override bool Validate(string plate)
	{
		if (this.Segments is not null
			&& plate is not null)
		{
			// For 2 digits, 2 letters, 3 digits (seven slots) a 6-character plate runs out at the
			// seventh slot and fails. The 6 branch has no leftover check, so a plate is accepted
			// once every non-dash slot has matched. Any length other than 6, 7 or 8 fails.
			switch (plate.Length)
			{
				case 6:
					{
						int position = 0;
						foreach (var segment in this.Segments)
						{
							if (segment.Type == '-') // Ignore the dash segment.
								continue;

							for (int j = 0; j < segment.Length; j++)
							{
								if (position >= plate.Length)
									return false;
								if (!MatchPosition(segment.Type, plate[position]))
									return false;
								position++;
							}
						}
					}
					break;

				case 7:
				case 8:
					{
						int position = 0;
						foreach (var segment in this.Segments)
						{
							for (int j = 0; j < segment.Length; j++)
							{
								if (position >= plate.Length)
									return false;
								if (!MatchPosition(segment.Type, plate[position]))
									return false;
								position++;
							}
						}
						// A 7-character plate such as "12AB345" fills the seven slots exactly and
						// passes; an 8-character plate leaves a character over and fails unless
						// the segments hold eight slots.
						if (position != plate.Length)
							return false;
					}
					break;

				default:
					return false;
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// Repeats each segment's type character Length times, e.g. "99XX999" for 2 digits, 2 letters,
	/// 3 digits.
	/// </summary>
	private string GetSamplePlate()
	{
		if (this.Segments is not null)
		{
			// Prepare the plate.
			StringBuilder sb = new();
			foreach (var segment in this.Segments)
			{
				for (int j = 0; j < segment.Length; j++)
				{
					sb.Append(segment.Type);
				}
			}

			return sb.ToString();
		}

		return string.Empty;
	}

	private RectangleF[] GetCharPositions()
	{
        if (this.Segments is not null)
		{
			// i continues across the first row's segments but resets to 0 for the second row.
			int i = 0;
			List<RectangleF> charPositions = new();
			float blockWidth = 35f;

            int flagType = 0;
			if (this.Segments.Count == 3)
			{
				if (this.Segments[0] == new PlateSegment(2, '9') &&
					this.Segments[1] == new PlateSegment(2, 'X') &&
					this.Segments[2] == new PlateSegment(3, '9'))
				{
					flagType = 6;
				}
			}

			int segmentIndex = 0;
            foreach (var segment in this.Segments)
			{
				switch (flagType)
				{
					case 6:
						{
							switch (segmentIndex)
							{
								case 0:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											// First row at y 3: the two digits land at x 35 and
											// 50.
											charPositions.Add(new(new PointF(blockWidth + 15f * i, 3), TwoLinesAmStencil.SymbolSize));
											i++;
										}
									}
									break;
								case 1:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											// Letters use 16 units of spacing from the base 35 *
											// 1.4 = 49; with i at 2 and 3 they land at x 81 and
											// 97.
											charPositions.Add(new(new PointF(blockWidth * 1.4f + 16f * i, 3), TwoLinesAmStencil.SymbolSize));
											i++;
										}
									}
									break;
								case 2:
									{
                                        // Second row at y 31; the base 35 * InnerRoundingRadius
                                        // (1.5) = 52.5 gives x 52.5, 67.5 and 82.5.
                                        i = 0;
                                        for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth * TwoLinesAmStencil.InnerRoundingRadius + 15f * i, 31), TwoLinesAmStencil.SymbolSize));
											i++;
										}
									}
									break;
							}
						}
						break;
				}

				segmentIndex++;
			}


            return charPositions.ToArray();
		}

		return Preallocated<RectangleF>.EmptyArray;
	}

	protected static void RenderBorderBackground(Graphics gx, Brush b)
	{
		FillRoundedRectangle(gx, b, TwoLinesAmStencil.DefaultPaintRectF, TwoLinesAmStencil.OuterRoundingRadius);
	}

	protected static void RenderMainPartBackground(Graphics gx, Brush b)
	{
		FillRoundedRectangle(
			gx,
			b,
			new(TwoLinesAmStencil.BorderSize, TwoLinesAmStencil.BorderSize, TwoLinesAmStencil.MainPartWidth, TwoLinesAmStencil.MainPartHeight),
			TwoLinesAmStencil.InnerRoundingRadius);
	}

	protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
	{
		GraphicsPath? path = GlyphFont.GetGlyph(c);
		if (path is not null)
		{
            // Dashes use DashSize, digits SymbolSize and every other character the fixed
            // LetterSize from TwoLinesAmStencil; the dash shift alters only the struct copy pos,
            // not _charPositions.
            var size = c == '-' ? TwoLinesAmStencil.DashSize : (char.IsNumber(c) ? TwoLinesAmStencil.SymbolSize : TwoLinesAmStencil.LetterSize);

            if (c == '-')
            {
                pos.X += 3;
            }

            FillGlyph(g, b, path, size, pos);
		}
	}

	/// <summary>
	/// Dashes, spaces and underscores are stripped so the text maps onto non-dash slots only; dash
	/// segments draw '-' themselves.
	/// </summary>
	protected void RenderPlate(Graphics gx, string plate)
	{
		// Remove unnecessary characters.
		plate = plate.Replace("-", "");
		plate = plate.Replace(" ", "");
		plate = plate.Replace("_", "");

		// Render the plate.
		int plateIndex = 0;
		int glyphIndex = 0;
		foreach (var segment in this.Segments!)
		{
			if (segment.Type == '-')
			{
				for (int j = 0; j < segment.Length; j++)
				{
					RenderGlyph(gx, this.ForegroundBrush!, '-', _charPositions[glyphIndex++]);
				}
			}
			else
			{
				for (int j = 0; j < segment.Length; j++)
				{
					// Skips slots beyond the text or beyond _charPositions; when _charPositions is
					// empty, no text glyph is drawn.
					if (plateIndex < plate.Length && _charPositions.Length >= glyphIndex + 1)
					{
						RenderGlyph(gx, this.ForegroundBrush!, plate[plateIndex++], _charPositions[glyphIndex++]);
					}
				}
			}
		}
	}

	/// <summary>
	/// With a border brush the flag path is always filled over the main part, and AmNewHologram
	/// adds the flag and hologram images; without one, only the background brush fills the plate.
	/// </summary>
	private void RenderBackground(Graphics gx)
	{
		// Render the background.
		if (this.BorderBrush is not null)
		{
			RenderBorderBackground(gx, this.BorderBrush);
			RenderMainPartBackground(gx, this.BackgroundBrush!);
			gx.FillPath(this.ForegroundBrush!, FlagForegroundPath);

			if (this.FlagType == AmFlagType.AmNewHologram)
			{
				var flag = TwoLinesAmStencil.SvgAmFlag.Value;
				// Unequal horizontal and vertical DPI make DrawImage scale the image differently
				// on each axis; it is set before each draw because the bitmap is shared.
				flag.SetResolution(510f, 600f);
				gx.DrawImage(flag, 3.8f, 19.2f);

				var newHolograms = TwoLinesAmStencil.SvgAmNewHologram.Value;
				newHolograms.SetResolution(500f, 310f);
				gx.DrawImage(newHolograms, 24.2f, 19f);
			}
		}
		else
		{
			RenderBorderBackground(gx, this.BackgroundBrush!);
		}
	}

	public override void Draw(Graphics gx, Rectangle targetRect, string plate)
	{
		TwoLinesAmStencil.FixPaintRect(ref targetRect);
		// Graphics.Transform returns a copy; restoring it in finally leaves the caller's transform
		// intact even if rendering throws.
		Matrix oldTransform = gx.Transform;
		gx.Transform = TwoLinesAmStencil.SetScale(targetRect);

		try
		{
			RenderBackground(gx);

			// Render the glyphs.
			if (!string.IsNullOrEmpty(plate) && _charPositions is not null)
			{
				RenderPlate(gx, plate);
			}
		}
		finally
		{
			gx.Transform = oldTransform;
		}
	}
}
