/*
 * Builds and draws a plate stencil described by a list of PlateSegment entries. The constructor
 * copies brushes and segments from HuStencilParameters. From the segments it works out, once, the
 * glyph slot rectangles and the sample template string. Draw applies a scaling transform, paints
 * the background and the optional flag, then places plate characters into the stored slots by
 * walking the segments again, so slot order and segment order must stay in step. Validate checks a
 * plate string position by position against the segment types, and accepts '#' at any position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;

using Dalledor;
using Dalledor.Framework;

using Recar2.Controls.Stencils;

namespace Recar2.Controls.Stencils;

internal class BaseHuStencilImpl : BaseHuStencil
{
	/// <summary>
	/// Built once and shared by every instance: a ring of small dots plus a polygon, filled in
	/// white over the flag panel.
	/// </summary>
	private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

	private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

	/// <summary>
	/// The flag's filled panel, a rounded rectangle at the left edge that starts at the same 1.2
	/// offset as the main part.
	/// </summary>
	private static readonly GraphicsPath[] FlagRects = new GraphicsPath[1]
	{
		GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.5f), 1.5f, true, false, true, false)
	};

	/// <summary>
	/// One slot rectangle per segment position, dash slots included, in segment order; empty when
	/// the segments match neither layout that GetCharPositions knows.
	/// </summary>
	private readonly RectangleF[] _charPositions;

	public Brush? BackgroundBrush { get; set; }

	public Brush? ForegroundBrush { get; set; }

	public Brush? BorderBrush { get; set; }

	public Color ForegroundColor { get; set; }

	public bool IsEuFlagPresent { get; set; }

	protected IReadOnlyList<PlateSegment>? Segments { get; }

	public override string SamplePlate { get; }

	public BaseHuStencilImpl(HuStencilParameters parameters)
	{
		Verify.Argument.IsNotNull(parameters, "parameters");
		// This is a reference comparison: only the exact Brushes.White instance, which
		// HuStencilParameters supplies by default, is swapped for a light vertical gradient, and
		// any other brush is used as given.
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
		// Segments must be set before the two calls below, because both read it.
		Segments = parameters.Segments;
		_charPositions = GetCharPositions();
		SamplePlate = GetSamplePlate();
	}

	/// <summary>
	/// A '#' in the plate matches any type; otherwise a '-' type needs a literal dash, '9' a number
	/// and 'X' a letter, and any other type never matches.
	/// </summary>
	private static bool MatchPosition(char type, char plateSymbol)
	{
		if (plateSymbol == '#')
		{
			return true;
		}
		return type switch
		{
			'-' => plateSymbol == '-', 
			'9' => char.IsNumber(plateSymbol), 
			'X' => char.IsLetter(plateSymbol), 
			_ => false, 
		};
	}

	/// <summary>
	/// A 6-character plate is checked with dash segments skipped; a 7-character plate is checked
	/// against every segment, dashes included. Any other length, or missing segments or plate,
	/// fails.
	/// </summary>
	public override bool Validate(string plate)
	{
		if (Segments == null || plate == null)
		{
			return false;
		}
		switch (plate.Length)
		{
		case 6:
		{
			// The 6-character form leaves out dash segments, so with segments (3,'X'), '-',
			// (3,'9') the plate ABC123 passes: A to C are checked as letters and 1 to 3 as digits.
			int plateIndex = 0;
			{
				foreach (PlateSegment segment in Segments)
				{
					if (segment.Type == '-')
					{
						continue;
					}
					for (int k = 0; k < segment.Length; k++)
					{
						if (plateIndex >= plate.Length)
						{
							return false;
						}
						if (!MatchPosition(segment.Type, plate[plateIndex]))
						{
							return false;
						}
						plateIndex++;
					}
				}
				break;
			}
		}
		case 7:
		{
			// Here dashes count as positions, so a dash segment must meet a literal '-' or '#' in
			// the plate.
			int plateIndex = 0;
			foreach (PlateSegment segment in Segments)
			{
				for (int j = 0; j < segment.Length; j++)
				{
					if (plateIndex >= plate.Length)
					{
						return false;
					}
					if (!MatchPosition(segment.Type, plate[plateIndex]))
					{
						return false;
					}
					plateIndex++;
				}
			}
			break;
		}
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Repeats each segment's type character Length times, so (3,'X') followed by (3,'9') gives
	/// XXX999, with any dash segment's characters placed between them; with no segments the result
	/// is empty.
	/// </summary>
	private string GetSamplePlate()
	{
		if (Segments != null)
		{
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

	private RectangleF[] GetCharPositions()
	{
		if (Segments == null)
		{
			return Preallocated<RectangleF>.EmptyArray;
		}
		// k is the running slot index across all segments, dash slots included; each slot is 15
		// units right of the previous one, plus a start offset for each segment that is derived
		// from baseX.
		int k = 0;
		List<RectangleF> positions = new List<RectangleF>();
		float baseX = 24f;
		int type = 0;
		int i = 0;
		// Only these two exact layouts get positions; for any other list, type stays 0, the loop
		// adds nothing and the result is empty, so RenderPlate draws no plate characters.
		if (Segments.Count == 3 && (Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment('-')) && Segments[2] == new PlateSegment(3, '9'))
		{
			type = 1;
		}
		else if (Segments.Count == 4 && (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment('-')) && Segments[3] == new PlateSegment(2, '9'))
		{
			type = 2;
		}
		foreach (PlateSegment segment in Segments)
		{
			if (type == 1)
			{
				if (i == 0)
				{
					for (int j = 0; j < segment.Length; j++)
					{
						// Worked values: slots k=0,1,2 land at x=24, 39, 54.
						positions.Add(new RectangleF(new PointF(baseX + 15f * (float)k, MainTextTopAlign), SymbolSize));
						k++;
					}
				}
				else if (i == 1)
				{
					for (int l = 0; l < segment.Length; l++)
					{
						// This group starts from 24*1.25=30, so at k=3 its slot is at 30+45=75,
						// which is 6 units further right than the plain 15-unit step (69).
						positions.Add(new RectangleF(new PointF(baseX * 1.25f + 15f * (float)k, MainTextTopAlign), SymbolSize));
						k++;
					}
				}
				else if (i == 2)
				{
					for (int m = 0; m < segment.Length; m++)
					{
						// The third group's start is baseX scaled by the inherited
						// InnerRoundingRadius constant instead of 1.25.
						positions.Add(new RectangleF(new PointF(baseX * InnerRoundingRadius + 15f * (float)k, MainTextTopAlign), SymbolSize));
						k++;
					}
				}
			}
			else
			{
				if (type != 2)
				{
					continue;
				}
				if (i == 0)
				{
					for (int n = 0; n < segment.Length; n++)
					{
						// In the second layout the first two groups share one start, so letters
						// and the first digits run on without a gap: x=24, 39, 54, 69 for k=0 to
						// 3.
						positions.Add(new RectangleF(new PointF(baseX + 15f * (float)k, MainTextTopAlign), SymbolSize));
						k++;
					}
				}
				else if (i == 1)
				{
					for (int num = 0; num < segment.Length; num++)
					{
						positions.Add(new RectangleF(new PointF(baseX + 15f * (float)k, MainTextTopAlign), SymbolSize));
						k++;
					}
				}
				else if (i == 2)
				{
					for (int num2 = 0; num2 < segment.Length; num2++)
					{
						// The dash group's start is baseX scaled by the inherited BorderSize; the
						// last group uses InnerRoundingRadius.
						positions.Add(new RectangleF(new PointF(baseX * BorderSize + 15f * (float)k, MainTextTopAlign), SymbolSize));
						k++;
					}
				}
				else if (i == 3)
				{
					for (int num3 = 0; num3 < segment.Length; num3++)
					{
						positions.Add(new RectangleF(new PointF(baseX * InnerRoundingRadius + 15f * (float)k, MainTextTopAlign), SymbolSize));
						k++;
					}
				}
			}
			i++;
		}
		return positions.ToArray();
	}

	private static GraphicsPath GetFlagForeground()
	{
		GraphicsPath m = new GraphicsPath();
		for (int i = 0; i < 12; i++)
		{
			// The dots sit on a circle of radius 4 around (7.7, 10), one every 30 degrees, and
			// each is a 1x1 ellipse centred on its point.
			float x = (float)(7.699999809265137 + Math.Cos(Math.PI * 2d * (double)i / 12.0) * 4.0);
			float y = (float)(10.0 + Math.Sin(Math.PI * 2d * (double)i / 12.0) * 4.0);
			m.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
		}
		// The last point repeats the first, which closes the outline.
		m.AddPolygon(new PointF[13]
		{
			new PointF(5f, 19f),
			new PointF(6.35f, 19f),
			new PointF(6.35f, 22.15f),
			new PointF(9.049999f, 22.15f),
			new PointF(9.049999f, 19f),
			new PointF(10.4f, 19f),
			new PointF(10.4f, 26.65f),
			new PointF(9.049999f, 26.65f),
			new PointF(9.049999f, 23.5f),
			new PointF(6.35f, 23.5f),
			new PointF(6.35f, 26.65f),
			new PointF(5f, 26.65f),
			new PointF(5f, 19f)
		});
		return m;
	}

	protected static void RenderBorderBackground(Graphics gx, Brush b)
	{
		FillRoundedRectangle(gx, b, DefaultPaintRectF, 2.5f);
	}

	protected static void RenderMainPartBackground(Graphics gx, Brush b)
	{
		// Starts 1.2 units in from the top-left, so that margin of whatever was filled before
		// stays visible around it.
		FillRoundedRectangle(gx, b, new RectangleF(1.2f, 1.2f, 149.6f, 29.6f), 1.5f);
	}

	protected static void RenderGlyph(Graphics g, Brush? b, char c, RectangleF pos)
	{
		// A character with no glyph is skipped. A dash is shifted 3 units right and drawn at
		// DashSize; digits use SymbolSize and all other characters use LetterSize.
		GraphicsPath? glyph = GlyphFont.GetGlyph(c);
		if (glyph != null)
		{
			SizeF size;
			if (c == '-')
			{
				size = DashSize;
				pos.X += 3f;
			}
			else
			{
				size = (char.IsNumber(c) ? SymbolSize : LetterSize);
			}
			FillGlyph(g, b, glyph, size, pos);
		}
	}

	protected void RenderPlate(Graphics gx, string plate)
	{
		// Separators are stripped, so plate characters fill only non-dash slots; for example
		// ABC-123 becomes ABC123 before placement, and dash slots draw their own '-' glyph.
		plate = plate.Replace("-", "");
		plate = plate.Replace(" ", "");
		plate = plate.Replace("_", "");
		int j = 0;
		int k = 0;
		{
			foreach (PlateSegment segment in Segments)
			{
				if (segment.Type == '-')
				{
					for (int num = 0; num < segment.Length; num++)
					{
						RenderGlyph(gx, ForegroundBrush, '-', _charPositions[k++]);
					}
					continue;
				}
				// k advances for every slot, even a skipped one, which keeps slot indices in line
				// with _charPositions.
				for (int i = 0; i < segment.Length; i++, k++)
				{
					// Skips the slot on a short plate, or when positions run out, rather than
					// indexing past either array.
					if (j >= plate.Length || _charPositions.Length < k + 1)
					{
						continue;
					}
					RenderGlyph(gx, ForegroundBrush, plate[j++], _charPositions[k]);
				}
			}
			return;
		}
	}

	private void RenderBackground(Graphics gx)
	{
		// With a border brush, the whole plate is filled with it and the background covers the
		// inset main part, leaving a visible border ring; without one, the background fills the
		// whole plate.
		if (BorderBrush != null)
		{
			RenderBorderBackground(gx, BorderBrush);
			RenderMainPartBackground(gx, BackgroundBrush);
		}
		else
		{
			RenderBorderBackground(gx, BackgroundBrush);
		}
		// The flag is painted after the background so that it lies on top: first its panel, then
		// the white shapes.
		if (IsEuFlagPresent)
		{
			gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
			gx.FillPath(Brushes.White, FlagForegroundPath);
		}
	}

	public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
	{
		// The rectangle is adjusted before the scale is taken from its width, so the scale fits
		// the corrected area.
		FixPaintRect(ref targetRect);
		// The caller's transform is saved here and restored in finally, so the Graphics object is
		// left as it was even if rendering throws.
		Matrix oldMatrix = gx.Transform;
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
			gx.Transform = oldMatrix;
		}
	}
}
