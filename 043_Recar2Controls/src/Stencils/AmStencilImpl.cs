/*
 * Draws a single-row AM plate from a list of plate segments and checks plate text against those
 * segments. The constructor copies the parameters and swaps a plain white background for a
 * gradient. It then precomputes one glyph rectangle per slot from the segment pattern and flag
 * type, so both must be set before GetCharPositions runs. Draw scales the caller's Graphics to the
 * stencil's design units and paints the border and main area. Depending on FlagType it adds
 * hologram images and the fixed flag path, then puts the text's glyphs into the precomputed
 * rectangles and restores the caller's transform. Validate and RenderPlate both walk Segments in
 * order, but RenderPlate reads the text with dashes, spaces and underscores stripped.
 */
namespace Recar2.Controls.Stencils;

using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Framework;
using System.Text;


internal class AmStencilImpl : BaseAmStencil
{
	/// <summary>
	/// One rectangle per glyph slot, in segment order, built once in the constructor; empty when
	/// Segments is null or its pattern matches none of the hard-coded layouts.
	/// </summary>
	private readonly RectangleF[] _charPositions;
	
	public Brush? BackgroundBrush { get; set; }
	public Brush? ForegroundBrush { get; set; }
	public Brush? BorderBrush { get; set; }
	public Color ForegroundColor { get; set; }
	public SizeF LetterSize { get; set; }
	public AmFlagType FlagType { get; set; }
	public override string SamplePlate { get; }
	public IReadOnlyList<PlateSegment>? Segments { get; set; }


	/// <summary>
	/// Builds three closed polygons in the stencil's unscaled design units, spanning x 4 to 18.5
	/// and y 19 to 27.5; the second lies within the first's extent, and under GraphicsPath's
	/// default alternate fill mode an area covered twice is left unfilled.
	/// </summary>
	private static GraphicsPath GetFlagForeground()
	{
		GraphicsPath path = new();

		path.AddLines(new[]
		{
			new PointF(5.5f, 27.5f), new PointF(4f, 27.5f), new PointF(6.5f, 19f), new PointF(8f, 19f),
			new PointF(10.5f, 27.5f), new PointF(9.175f, 27.5f), new PointF(8.75f, 26f), new PointF(5.75f, 26f),
			new PointF(5.325f, 27.5f)
		});
		path.CloseFigure();
		path.AddLines(new[]
		{
			new PointF(6.25f, 24.5f), new PointF(7f, 21.75f), new PointF(7.5f, 21.75f), new PointF(8.25f, 24.5f)
		});
		path.CloseFigure();
		path.AddLines(new[]
		{
			new PointF(13f, 27.5f), new PointF(11.5f, 27.5f), new PointF(11.5f, 19f), new PointF(13f, 19f),
			new PointF(15f, 21.75f), new PointF(17f, 19f), new PointF(18.5f, 19f), new PointF(18.5f, 27.5f),
			new PointF(17f, 27.5f), new PointF(17f, 21.25f), new PointF(15f, 24.355f), new PointF(13f, 21.25f)
		});
		path.CloseFigure();

		return path;
	}

	/// <summary>
	/// Built once per type and shared by every instance; it is filled under the Draw transform, so
	/// it scales with the plate.
	/// </summary>
	readonly static GraphicsPath FlagForegroundPath = GetFlagForeground();


	public AmStencilImpl(AmStencilParameters parameters)
	{
		Verify.Argument.IsNotNull(parameters, nameof(parameters));

		// Brush has no == overload, so this is a reference comparison: only the Brushes.White
		// instance itself is replaced by the light diagonal gradient over DefaultPaintRect, and
		// any other white brush is used as given.
		if (parameters.BackgroundBrush == Brushes.White)
		{
			this.BackgroundBrush = new LinearGradientBrush(
				BaseAmStencil.DefaultPaintRect,
				Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227),
				LinearGradientMode.ForwardDiagonal);
		}
		else
		{
			this.BackgroundBrush = parameters.BackgroundBrush;
		}

		this.ForegroundBrush = parameters.ForegroundBrush;
		this.BorderBrush = parameters.BorderBrush;
		this.LetterSize = parameters.LetterSize;
		this.FlagType = parameters.FlagType;
		this.Segments = parameters.Segments;

		// GetCharPositions reads Segments and FlagType, so both must be assigned before this call;
		// the sample plate likewise depends on Segments.
		_charPositions = GetCharPositions();
		this.SamplePlate = GetSamplePlate();
	}


	/// <summary>
	/// A '#' in the plate matches any segment type. Otherwise '-' needs a literal dash, '9' needs a
	/// character char.IsNumber accepts, which includes Unicode number characters beyond 0-9, and
	/// 'X' needs a letter; any other segment type matches nothing.
	/// </summary>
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
	/// At length 8, every segment, dashes included, must line up character for character; at any
	/// other length dash segments are skipped, so the text has no separators. Either way the text
	/// must fill the segments exactly, with no character missing or left over.
	/// </summary>
	public override bool Validate(string plate)
	{
		// A null plate or a null segment list fails validation outright.
		if (this.Segments is not null
			&& plate is not null)
		{
			switch (plate.Length)
			{
				default:
				{
					int position = 0;
					foreach (var segment in this.Segments)
					{
						if (segment.Type == '-') // Ignore the dash segment.
							continue;

						for (int j = 0; j < segment.Length; j++)
						{
							// Checks the index before reading, so text shorter than its slots
							// fails here instead of throwing.
							if (position >= plate.Length)
								return false;
							if (!MatchPosition(segment.Type, plate[position]))
								return false;
							position++;
						}
					}
					// Example with segments 3 digits, 2 letters, 2 digits: "123AB45" consumes all
					// seven characters and passes, while "123AB4567" stops at position 7 of 9 and
					// fails.
					if (position != plate.Length)
						return false;
				}
				break;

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
					// With the same seven-slot segments an 8-character plate can never pass here,
					// because position ends at 7 and differs from 8.
					if (position != plate.Length)
						return false;
				}
				break;
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// Repeats each segment's type character Length times, so segments 3 digits, 2 letters, 2
	/// digits give "999XX99"; dash segments put '-' characters into the sample.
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

		// No segments gives an empty sample rather than null.
		return string.Empty;
	}

	private RectangleF[] GetCharPositions()
	{
		if (this.Segments is not null)
		{
			// i counts slots across all segments, so each segment's x offset continues from the
			// previous segment's last slot instead of restarting.
			int i = 0;
			List<RectangleF> charPositions = new();
			float blockWidth = 23f;

			// Picks a hard-coded layout by comparing segments to PlateSegment values with ==.
			// Layouts 1 and 3 differ from 2 and 4 only in whether FlagType is AmNewHologram, and 0
			// means no layout, which adds no rectangles.
			int flagType = 0;
			if (this.Segments.Count == 3)
			{
				if (this.Segments[0] == new PlateSegment(3, '9') &&
				this.Segments[1] == new PlateSegment(2, 'X') &&
				this.Segments[2] == new PlateSegment(2, '9') && this.FlagType != AmFlagType.AmNewHologram)
				{
					flagType = 1;
				}
				else if (this.Segments[0] == new PlateSegment(3, '9') &&
				this.Segments[1] == new PlateSegment(2, 'X') &&
				this.Segments[2] == new PlateSegment(2, '9') && this.FlagType == AmFlagType.AmNewHologram)
				{
					flagType = 2;
				}
				else if (this.Segments[0] == new PlateSegment(2, '9') &&
					this.Segments[1] == new PlateSegment(2, 'X') &&
					this.Segments[2] == new PlateSegment(3, '9') && this.FlagType != AmFlagType.AmNewHologram)
				{
					flagType = 3;
				}
				else if (this.Segments[0] == new PlateSegment(2, '9') &&
					this.Segments[1] == new PlateSegment(2, 'X') &&
					this.Segments[2] == new PlateSegment(3, '9') && this.FlagType == AmFlagType.AmNewHologram)
				{
					flagType = 4;
				}
			}
			else if (this.Segments.Count == 4)
			{
				if (this.Segments[0] == new PlateSegment(2, '9') &&
					this.Segments[1] == new PlateSegment(1, 'X') &&
					this.Segments[2] == new PlateSegment(3, '9') &&
					this.Segments[3] == new PlateSegment(2, 'X'))
				{
					flagType = 5;
				}
			}

			int segmentIndex = 0;
			foreach (var segment in this.Segments)
			{
				// Layout 1 with 3 digits, 2 letters, 2 digits: i runs 0 to 2 in segment 0, giving
				// x 23, 38, 53; segment 2 continues at i 5 and 6, giving 39.1 + 75 = 114.1 and
				// 129.1.
				switch (flagType)
				{
					case 1:
					case 3:
						{
							switch (segmentIndex)
							{
								case 0:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth + 15f * i, 5), BaseAmStencil.SymbolSize));
											i++;
										}
									}
									break;
								// Letters sit lower (y 8 instead of 5) and use the small symbol
								// size; their x base is blockWidth times InnerRoundingRadius.
								case 1:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth * BaseAmStencil.InnerRoundingRadius + 15f * i, 8), BaseAmStencil.SymbolSmallSize));
											i++;
										}
									}
									break;
								case 2:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth * 1.7f + 15f * i, 5), BaseAmStencil.SymbolSize));
											i++;
										}
									}
									break;
							}
						}
						break;
					
					// Same as layouts 1 and 3 except the first segment starts 4 units further
					// right, used when FlagType is AmNewHologram.
					case 2:
					case 4:
						{
							switch (segmentIndex)
							{
								case 0:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth + 4 + 15f * i, 5), BaseAmStencil.SymbolSize));
											i++;
										}
									}
									break;
								case 1:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth * BaseAmStencil.InnerRoundingRadius + 15f * i, 8), BaseAmStencil.SymbolSmallSize));
											i++;
										}
									}
									break;
								case 2:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth * 1.7f + 15f * i, 5), BaseAmStencil.SymbolSize));
											i++;
										}
									}
									break;
							}
						}
						break;
					// Layout 5 (2 digits, 1 letter, 3 digits, 2 letters) gives x 6.9 and 21.9,
					// then 42.65, then 63.4, 78.4 and 93.4, then 113 and 128, all at y 5 with full
					// symbol size.
					case 5:
						{
							switch (segmentIndex)
							{
								case 0:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth * 0.3f + 15f * i, 5), BaseAmStencil.SymbolSize));
											i++;
										}
									}
									break;
								case 1:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth * 0.55f + 15f * i, 5), BaseAmStencil.SymbolSize));
											i++;
										}
									}
									break;
								case 2:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth * 0.8f + 15f * i, 5), BaseAmStencil.SymbolSize));
											i++;
										}
									}
									break;
								case 3:
									{
										for (int j = 0; j < segment.Length; j++)
										{
											charPositions.Add(new(new PointF(blockWidth + 15f * i, 5), BaseAmStencil.SymbolSize));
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

		// Shared empty array, so callers get an empty array rather than null.
		return Preallocated<RectangleF>.EmptyArray;
	}

	/// <summary>
	/// Fills the whole paint rectangle; when a border brush is used, the main part painted over it
	/// leaves this fill visible as the rim.
	/// </summary>
	protected static void RenderBorderBackground(Graphics gx, Brush b)
	{
		FillRoundedRectangle(gx, b, BaseAmStencil.DefaultPaintRectF, BaseAmStencil.OuterRoundingRadius);
	}

	/// <summary>
	/// Insets the fill by BorderSize from the top-left, so the border brush painted first stays
	/// visible around it.
	/// </summary>
	protected static void RenderMainPartBackground(Graphics gx, Brush b)
	{
		FillRoundedRectangle(
			gx,
			b,
			new(BaseAmStencil.BorderSize, BaseAmStencil.BorderSize, BaseAmStencil.MainPartWidth, BaseAmStencil.MainPartHeight),
			BaseAmStencil.InnerRoundingRadius);
	}

	/// <summary>
	/// Nothing is drawn when GlyphFont has no path for the character. Dashes use DashSize and shift
	/// 3 units right, digits use SymbolSize and every other character uses this instance's
	/// LetterSize; pos is a struct copy, so the shift leaves _charPositions unchanged.
	/// </summary>
	protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
	{
		GraphicsPath? path = GlyphFont.GetGlyph(c);
		if (path is not null)
		{
			var size = c == '-' ? BaseAmStencil.DashSize : (char.IsNumber(c) ? BaseAmStencil.SymbolSize : this.LetterSize);

			if(c == '-')
            {
				pos.X += 3;
            }
			FillGlyph(g, b, path, size, pos);
        }
	}

	/// <summary>
	/// Dash segments always draw '-' whatever the text says, so dashes, spaces and underscores are
	/// stripped first and the remaining characters fill only the non-dash slots, in order.
	/// </summary>
	protected void RenderPlate(Graphics gx, string plate)
	{
		// Remove unnecessary characters.
		plate = plate.Replace("-", "");
		plate = plate.Replace(" ", "");
		plate = plate.Replace("_", "");

		// Render the plate.
		int plateIndex = 0;
		// glyphIndex walks every slot including dash slots, while plateIndex walks only the
		// stripped text.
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
					// Text shorter than its slots leaves later slots blank and characters beyond
					// the slots are never drawn; slots missing from _charPositions are skipped
					// without consuming text.
					if (plateIndex < plate.Length && _charPositions.Length >= glyphIndex + 1)
					{
						RenderGlyph(gx, this.ForegroundBrush!, plate[plateIndex++], _charPositions[glyphIndex++]);
					}
				}
			}
		}
	}

	/// <summary>
	/// With a border brush, paints the border, then the main part, then for the old or new hologram
	/// flag types the images with the flag path on top. Without one, the background brush fills the
	/// whole plate and no flag or hologram is drawn.
	/// </summary>
	private void RenderBackground(Graphics gx)
	{
		// Render the background.
		if (this.BorderBrush is not null)
		{
			RenderBorderBackground(gx, this.BorderBrush);
			RenderMainPartBackground(gx, this.BackgroundBrush!);

			if (this.FlagType == AmFlagType.AmOldHologram)
			{
				var newHolograms = BaseAmStencil.SvgAmOldHologram.Value;
				// SetResolution changes the shared bitmap's DPI, and DrawImage at a point sizes
				// the image from that DPI, so it is set again before every draw to fix the drawn
				// size.
				newHolograms.SetResolution(300f, 300f);
				gx.DrawImage(newHolograms, 9.2f, 6.2f);

				// The flag path is filled after the image so it lies on top of it.
				gx.FillPath(this.ForegroundBrush!, FlagForegroundPath);
			}
			else if (this.FlagType == AmFlagType.AmNewHologram)
			{
				var flag = BaseAmStencil.SvgAmFlag.Value;
				flag.SetResolution(600f, 600f);
				gx.DrawImage(flag, 3f, 6.2f);

				var newHolograms = BaseAmStencil.SvgAmNewHologram.Value;
				newHolograms.SetResolution(500f, 310f);
				gx.DrawImage(newHolograms, 20.2f, 6.2f);

				gx.FillPath(this.ForegroundBrush!, FlagForegroundPath);
			}
		}
		else
		{
			RenderBorderBackground(gx, this.BackgroundBrush!);
		}
	}

	public override void Draw(Graphics gx, Rectangle targetRect, string plate)
	{
		// targetRect is adjusted in place before it drives the scale transform.
		FixPaintRect(ref targetRect);
		// Graphics.Transform returns a copy; restoring it in finally leaves the caller's transform
		// intact even if rendering throws.
		Matrix oldTransform = gx.Transform;
		gx.Transform = SetScale(targetRect);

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
