/*
 * Draws a single-line plate from a list of segments. The constructor copies the brushes and flags,
 * precomputes a rectangle for each glyph and builds a sample string. Draw fixes the target
 * rectangle and swaps in the scaling matrix. It paints the border, the main area, an optional flag
 * strip and the logo, then the plate's characters, and restores the caller's transform in a
 * finally block. Validate checks a string against the same segments that drive layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

internal class BaseMeStencilImpl : BaseMeStencil
{
	/// <summary>
	/// Adds twelve 1-unit circles, 30 degrees apart on a radius-4 ring centred at (7.7, 10). For
	/// example, i = 0 gives (11.7, 10) and i = 3 gives (7.7, 14). Below the ring, between y 20 and
	/// 26.8, it adds three closed outlines.
	/// </summary>
	private static GraphicsPath GetFlagForeground()
	{
		var path = new GraphicsPath();

		const float radiusCenterX = 7.7f;
		const float radiusCenterY = 10f;
		const float radius = 4f;
		const int dotsCount = 12;

		for (var i = 0; i < dotsCount; i++)
		{
			float contourX = (float)(radiusCenterX + Math.Cos(2 * Math.PI * i / dotsCount) * radius);
			float contourY = (float)(radiusCenterY + Math.Sin(2 * Math.PI * i / dotsCount) * radius);
			const float contourSize = 1;
			path.AddEllipse(contourX - contourSize / 2, contourY - contourSize / 2, contourSize, contourSize);
		}

		path.AddLines(new[]
		{
			new PointF(2.7f, 26.8f),
			new PointF(1.9f, 26.8f),
			new PointF(1.9f, 20f),
			new PointF(2.7f, 20f),
			new PointF(3.5f, 24.6f),
			new PointF(4.3f, 20f),
			new PointF(5.1f, 20f),
			new PointF(5.1f, 26.8f),
			new PointF(4.3f, 26.8f),
			new PointF(4.3f, 23.2f),
			new PointF(3.7f, 26f),
			new PointF(3.3f, 26f),
			new PointF(2.7f, 23.2f),
		});
		path.CloseFigure();

		path.AddLines(new[]
		{
			new PointF(6f, 20f),
			new PointF(6.8f, 20f),
			new PointF(8.4f, 24.4f),
			new PointF(8.4f, 20f),
			new PointF(9.2f, 20f),
			new PointF(9.2f, 26.8f),
			new PointF(8.4f, 26.8f),
			new PointF(6.8f, 22.4f),
			new PointF(6.8f, 26.8f),
			new PointF(6f, 26.8f),
		});
		path.CloseFigure();

		path.AddLines(new[]
		{
			new PointF(13.2f, 20f),
			new PointF(10f, 20f),
			new PointF(10f, 26.8f),
			new PointF(13.2f, 26.8f),
			new PointF(13.2f, 26f),
			new PointF(10.8f, 26f),
			new PointF(10.8f, 23.92f),
			new PointF(12f, 23.92f),
			new PointF(12f, 22.92f),
			new PointF(10.8f, 22.92f),
			new PointF(10.8f, 20.8f),
			new PointF(13.2f, 20.8f),
			new PointF(13.2f, 20f),
		});
		path.CloseFigure();

		return path;
	}

	private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
	/// <summary>
	/// A 14-unit strip inside the left border, as tall as the main area and rounded on the corners
	/// chosen by the flags.
	/// </summary>
	private static readonly GraphicsPath[] FlagRects = new[]
		{
			GetRoundedRectangle(new RectangleF(BorderSize, BorderSize, 14f, MainPartHeight), InnerRoundingRadius, true, false, true, false),
		};
	private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

	/// <summary>
	/// Built once in the constructor, then read in order by RenderPlate. It holds one rectangle per
	/// drawn position.
	/// </summary>
	private readonly RectangleF[] _charPositions;

	public Brush BackgroundBrush { get; set; }
	public Brush ForegroundBrush { get; set; }
	public Brush BorderBrush { get; set; }

	public Color ForegroundColor { get; set; }

	public bool IsEuFlagPresent { get; set; }

	public int PlateType { get; set; }

	protected IReadOnlyList<PlateSegment> Segments { get; }

	public override string SamplePlate { get; }

	public BaseMeStencilImpl(MeStencilParameters parameters)
	{
		Verify.Argument.IsNotNull(parameters);

		// The check compares references, so only the shared Brushes.White instance triggers the
		// substitute. That instance is the default in MeStencilParameters. Any other white brush
		// is used as given. The gradient runs top to bottom over the 152 by 32 rectangle, from
		// gray 251 to gray 227.
		if (parameters.BackgroundBrush == Brushes.White)
		{
			BackgroundBrush = new LinearGradientBrush(
				DefaultPaintRect,
				Color.FromArgb(251, 251, 251),
				Color.FromArgb(227, 227, 227),
				LinearGradientMode.Vertical);
		}
		else
		{
			BackgroundBrush = parameters.BackgroundBrush;
		}

		ForegroundBrush = parameters.ForegroundBrush;
		BorderBrush = parameters.BorderBrush;

		IsEuFlagPresent = parameters.IsEuFlagPresent;

		Segments = parameters.Segments;

		_charPositions = GetCharPositions();

		SamplePlate = GetSamplePlate();
	}

	private static bool MatchPosition(char type, char plateSymbol)
	{
		// A '#' in the plate is a wildcard that fits any segment type.
		if (plateSymbol == '#')
		{
			return true;
		}

		switch (type)
		{
			case '-': return plateSymbol == '-';
			case '9': return char.IsNumber(plateSymbol);
			case 'X': return char.IsLetter(plateSymbol);
			// Segment types other than '-', '9' and 'X' reject every character except '#'.
			default: return false;
		}
	}

	/// <summary>
	/// Only plates of 6, 7 or 8 characters with no character left over can pass; every other
	/// length, a null plate or null segments gives false.
	/// </summary>
	public override bool Validate(string plate)
	{
		if (Segments != null && plate != null)
		{
			switch (plate.Length)
			{
				// Six-character plates skip dash segments, so dashes take up no characters. With
				// segments 2X, 2X, 3'9' the plate runs out before the seventh position, and the
				// method returns false.
				case 6:
					int platePosition = 0;
					foreach (PlateSegment segment in Segments)
					{
						if (segment.Type == '-')
						{
							continue;
						}

						for (var i = 0; i < segment.Length; i++)
						{
							// Returns false when the segments need more characters than the plate
							// has.
							if (platePosition >= plate.Length)
							{
								return false;
							}

							if (!MatchPosition(segment.Type, plate[platePosition]))
							{
								return false;
							}

							platePosition++;
						}
					}

					// Characters left over after the last segment also fail.
					return platePosition == plate.Length;

				// Here dash segments do take up characters, and each of those must be '-' or '#'.
				// With 2X, 2X, 3'9', "ABCD123" ends at position 7 and passes.
				case 7:
				case 8:
					var position = 0;
					foreach (PlateSegment segment in Segments)
					{
						for (var i = 0; i < segment.Length; i++)
						{
							if (position >= plate.Length)
							{
								return false;
							}

							if (!MatchPosition(segment.Type, plate[position]))
							{
								return false;
							}

							position++;
						}
					}

					return position == plate.Length;
			}
		}

		return false;
	}

	/// <summary>
	/// Repeats each segment's type character Length times. With 2X, 2X, 3'9' the result is
	/// "XXXX999". Null segments give an empty string.
	/// </summary>
	private string GetSamplePlate()
	{
		if (Segments != null)
		{
			var str = new StringBuilder();
			foreach (PlateSegment segment in Segments)
			{
				for (var i = 0; i < segment.Length; i++)
				{
					str.Append(segment.Type);
				}
			}

			return str.ToString();
		}

		return string.Empty;
	}

	private RectangleF[] GetCharPositions()
	{
		if (Segments != null)
		{
			var charNumber = 0;
			var list = new List<RectangleF>();
			const float start = 17;
			var index = 0;

			// Only this exact three-segment layout sets PlateType to 1. Every other layout adds no
			// rectangles, so RenderPlate draws no characters for it.
			if (Segments.Count == 3 && Segments[0] == new PlateSegment(2, 'X') &&
				Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(3, '9'))
			{
				PlateType = 1;
			}

			foreach (PlateSegment segment in Segments)
			{
				if (PlateType == 1)
				{
					switch (index)
					{
						// First two letters
						case 0:
							for (var i = 0; i < segment.Length; i++)
							{
								// X is 17 + 16n, so the first two letters start at x 17 and 33.
								list.Add(new RectangleF(new PointF(start + 16 * charNumber, MainTextTopAlign), SymbolSize));
								charNumber++;
							}

							break;
						// Second two letters
						case 1:
							for (var i = 0; i < segment.Length; i++)
							{
								// charNumber keeps counting from 2, so X is 42.5 + 15n and these
								// letters land at 72.5 and 87.5. The space left between x 33 and
								// 72.5 is where the logo is drawn at x 53.2.
								list.Add(new RectangleF(new PointF(start * 2.5f + 15 * charNumber, MainTextTopAlign), SymbolSize));
								charNumber++;
							}

							break;
						// Regional numbers
						case 2:
							for (var i = 0; i < segment.Length; i++)
							{
								// The digits continue from n = 4 and land at 102.5, 117.5 and
								// 132.5.
								list.Add(new RectangleF(new PointF(start * 2.5f + 15 * charNumber, MainTextTopAlign), SymbolSize));
								charNumber++;
							}

							break;
					}
				}

				index++;
			}

			return list.ToArray();
		}

		return Preallocated<RectangleF>.EmptyArray;
	}

	protected static void RenderBorderBackground(Graphics gx, Brush b)
		=> FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
	protected static void RenderMainPartBackground(Graphics gx, Brush b)
		=> FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);

	protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
	{
		// A character with no glyph is skipped, and its position is not shifted.
		GraphicsPath glyph = GlyphFont.GetGlyph(c);
		if (glyph != null)
		{
			SizeF size;
			if (c == '-')
			{
				// A dash gets the wider 21 by 17 box and moves 3 units right. Digits get 13 by 21,
				// and every other character gets 14 by 17.
				size = DashSize;
				pos.X += 3;
			}
			else
			{
				size = char.IsNumber(c) ? SymbolSize : LetterSize;
			}

			FillGlyph(g, b, glyph, size, pos);
		}
	}

	protected void RenderPlate(Graphics gx, string plate)
	{
		// Removes dashes, spaces and underscores so that only the plate's characters remain. Dash
		// segments draw their own dashes. For example, "AB-CD 123" becomes "ABCD123".
		plate = plate.Replace("-", "");
		plate = plate.Replace(" ", "");
		plate = plate.Replace("_", "");

		var plateCharNumber = 0;
		var posNumber = 0;

		foreach (PlateSegment segment in Segments)
		{
			if (segment.Type == '-')
			{
				for (var i = 0; i < segment.Length; i++)
				{
					RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posNumber++]);
				}
			}
			else
			{
				for (var i = 0; i < segment.Length; i++)
				{
					// A short plate leaves its trailing positions empty. The check below stops
					// once the precomputed positions run out.
					if (plateCharNumber < plate.Length)
					{
						int requiredChars = posNumber + 1;
						if (_charPositions.Length >= requiredChars)
						{
							RenderGlyph(gx, ForegroundBrush, plate[plateCharNumber++], _charPositions[posNumber++]);
						}
					}
				}
			}
		}
	}

	private void RenderBackground(Graphics gx)
	{
		// With a border brush, the whole plate is filled first and the inner area is painted over
		// it, which leaves a 1.2-unit edge. Without one, the background fills everything.
		if (BorderBrush != null)
		{
			RenderBorderBackground(gx, BorderBrush);
			RenderMainPartBackground(gx, BackgroundBrush);
		}
		else
		{
			RenderBorderBackground(gx, BackgroundBrush);
		}

		if (IsEuFlagPresent)
		{
			// Edges around Flag Background
			gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
			// Flag foreground
			gx.FillPath(Brushes.White, FlagForegroundPath);
		}

		Bitmap logo = MeStencilResources.SvgMeSymbol.Value;
		// This changes the shared lazily loaded bitmap on every draw. DrawImage at a point sizes
		// the image by its resolution, so 700 DPI draws it small in drawing units.
		logo.SetResolution(700, 700);
		gx.DrawImage(logo, 53.2f, 10.2f);

	}

	public override void Draw(Graphics gx, Rectangle targetRect, string plate)
	{
		FixPaintRect(ref targetRect);

		// Assigning a new matrix replaces the caller's transform for the duration of drawing. The
		// saved copy is put back in the finally block, even if rendering throws.
		Matrix transform = gx.Transform;
		gx.Transform = SetScale(targetRect);

		try
		{
			RenderBackground(gx);

			// A null or empty plate draws only the background.
			if (!string.IsNullOrEmpty(plate) && _charPositions != null)
			{
				RenderPlate(gx, plate);
			}
		}
		finally
		{
			gx.Transform = transform;
		}
	}
}
