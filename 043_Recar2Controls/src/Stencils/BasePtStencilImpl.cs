/*
 * Single-line plate stencil that checks and draws plates from a list of segments. The constructor
 * copies brushes and segments from the parameters, then precomputes one position box per segment
 * character (classifying the layout into PlateType along the way) and a sample pattern string.
 * Draw adjusts the target rectangle, swaps in a scaling transform and paints the border and
 * background, the optional flag, and the glyphs from RenderPlate. It restores the caller's
 * transform in a finally block. Validate, MatchPosition and the render helpers read the same
 * Segments list, so all of them agree on character order.
 */
namespace Recar2.Controls.Stencils;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Framework;
using Dalledor.Verify;

internal class BasePtStencilImpl : BasePtStencil
{
	private readonly RectangleF[] _charPositions;

	/// <summary>
	/// Builds the flag's white foreground in stencil units: twelve dots of diameter 1 spaced every
	/// 30 degrees on a radius-4 circle centred at (7.7, 10), plus two closed arc-and-line figures
	/// below the circle.
	/// </summary>
	private static GraphicsPath GetFlagForeground() {
		var gp = new GraphicsPath();

		for(var i = 0; i < 12; i++) {
			var x = (float)(7.7f + Math.Cos(2 * Math.PI * i / 12) * 4);
			var y = (float)(10 + Math.Sin(2 * Math.PI * i / 12) * 4);

			gp.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
		}

		gp.AddArc(6.8f, 18, 4, 4, 90, -180);
		gp.AddLines(new[] { new PointF(6, 18), new PointF(6, 24.8f), new PointF(7.2f, 24.8f), new PointF(7.2f, 22) });
		gp.CloseFigure();

		gp.AddArc(8, 19.2f, 1.6f, 1.6f, 90, -180);
		gp.AddLines(new[] { new PointF(7.2f, 19.2f), new PointF(7.2f, 20.8f) });
		gp.CloseFigure();

		return gp;
	}

	private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
	/// <summary>
	/// Same top, left and height as the inner main part (1.2 inset, 29.6 high) and 14 units wide,
	/// with the inner rounding radius.
	/// </summary>
	private static readonly GraphicsPath[] FlagRects = new[] {
		GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, true, false)
	};

	private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

	public Brush? BackgroundBrush { get; set; }
	public Brush? ForegroundBrush { get; set; }
	public Brush? BorderBrush { get; set; }
	public Color ForegroundColor { get; set; }
	public bool IsEuFlagPresent { get; set; }
	public int PlateType { get; set; }
	protected IReadOnlyList<PlateSegment> Segments { get; }
	public override string SamplePlate { get; }

	public BasePtStencilImpl(PtStencilParameters parameters) {
		Argument.IsNotNull(parameters, nameof(parameters));

		// Reference comparison, so only the shared Brushes.White instance (the parameters'
		// default) is swapped for a vertical off-white to light-gray gradient spanning
		// DefaultPaintRect. Any other white brush is used as given.
		if(parameters.BackgroundBrush == Brushes.White) {
			this.BackgroundBrush = new LinearGradientBrush(
				DefaultPaintRect,
				Color.FromArgb(251, 251, 251),
				Color.FromArgb(227, 227, 227),
				LinearGradientMode.Vertical
			);
		} else {
			this.BackgroundBrush = parameters.BackgroundBrush;
		}

		this.ForegroundBrush = parameters.ForegroundBrush;
		this.BorderBrush = parameters.BorderBrush;
		this.IsEuFlagPresent = parameters.IsEuFlagPresent;
		// Segments may still be null here. Validate, GetSamplePlate and GetCharPositions each test
		// for null before using it.
		this.Segments = parameters.Segments!;

		// Must run after Segments is assigned. It also sets PlateType, which decides how the boxes
		// are laid out.
		_charPositions = this.GetCharPositions();
		this.SamplePlate = this.GetSamplePlate();
	}

	private static bool MatchPosition(char type, char plateSymbol) {

		// A '#' in the input acts as a wildcard for any segment type. '9' accepts anything
		// char.IsNumber accepts, 'X' any letter, and unknown segment types match nothing.
		if(plateSymbol == '#') {
			return true;
		}

		switch(type) {
			case '-': {
				return plateSymbol == '-';
			}
			case '9': {
				return Char.IsNumber(plateSymbol);
			}
			case 'X': {
				return Char.IsLetter(plateSymbol);
			}
			default: {
				return false;
			}
		}
	}

	/// <summary>
	/// Only lengths 8, 7 and 6 are accepted. Length 8 checks dash positions as well, while lengths 6
	/// and 7 skip the dash segments. Every segment must be filled and no character may be left over.
	/// </summary>
	public override bool Validate(string? plate) {
		if(this.Segments != null && plate != null) {
			var plateLength = plate.Length;

			switch(plateLength) {
				// Every segment, dashes included, must consume input, so the segment lengths must
				// add up to exactly 8 for this branch to succeed.
				case 8: {
					var plateIndex = 0;
					foreach(var segment in this.Segments)
						for(var j = 0; j < segment.Length; j++) {
							if(plateIndex >= plate.Length) return false;

							if(!MatchPosition(segment.Type, plate[plateIndex]))
								return false;

							plateIndex++;
						}

					if(plateIndex != plate.Length) return false;
					break;
				}
				case 6:
				// Dash segments are skipped, so a 6- or 7-character plate passes only when the
				// non-dash lengths sum to its length. For example, 1 'X' plus 6 '9' accepts
				// "A123456".
				case 7: {
					var plateIndex = 0;
					foreach(var segment in this.Segments) {
						if(segment.Type == '-')
							continue;

						for(var j = 0; j < segment.Length; j++) {
							if(plateIndex >= plate.Length) return false;

							if(!MatchPosition(segment.Type, plate[plateIndex]))
								return false;

							plateIndex++;
						}
					}

					if(plateIndex != plate.Length) return false;
					break;
				}
				default: {
					return false;
				}
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Repeats each segment's type character Length times. Segments (2,'9') and (2,'X') would give
	/// "99XX".
	/// </summary>
	private string GetSamplePlate() {
		if(this.Segments != null) {
			var plateBuilder = new System.Text.StringBuilder();

			foreach(var segment in this.Segments)
				for(var j = 0; j < segment.Length; j++)
					plateBuilder.Append(segment.Type);

			return plateBuilder.ToString();
		}

		return String.Empty;
	}

	private RectangleF[] GetCharPositions() {
		if(Segments != null) {
			var i = 0;
			var c = new List<RectangleF>();
			// Base x offset in stencil units. Later segments start from 21 * 1.2 = 25.2 (type 4)
			// or 21 * 1.1 = 23.1 (types 1-3).
			float magnifier = 21;
			var plateSegmentSize = 0;

			// Each branch compares against one exact layout through PlateSegment equality.
			// Segments that match none of the four add no boxes, so the returned array is empty.
			if(Segments.Count == 5 && Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(2, '9') && Segments[3] == new PlateSegment('-') && Segments[4] == new PlateSegment(2, 'X')) {
				PlateType = 1;
			}
			else if(
			 	Segments.Count == 5 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(2, '9') &&
			 	Segments[3] == new PlateSegment('-') && Segments[4] == new PlateSegment(2, '9')
			) {
				PlateType = 2;
			}
			else if(
				Segments.Count == 5 && Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(2, 'X') &&
				Segments[3] == new PlateSegment('-') && Segments[4] == new PlateSegment(2, '9')
			) {
				PlateType = 3;
			}
			else if(Segments.Count == 3 && Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(6, '9')) {
				PlateType = 4;
			}

			// plateSegmentSize is really the segment index. i counts characters across all
			// segments, so each box steps 15 units right: the first two sit at x = 21 and 36.
			foreach(var segment in Segments) {
				if(PlateType == 4) {
					if(plateSegmentSize == 0) {
						for(var j = 0; j < segment.Length; j++) {
							c.Add(new RectangleF(new PointF(magnifier + MainTextNumberSpacing * i, MainTextTopAlign), SymbolSize));
							i++;
						}
					}
					else if(plateSegmentSize == 1) {
						for(var j = 0; j < segment.Length; j++) {
							// Type 4 draws its dash segment (index 1) in the narrower 8x24 box at
							// top 3.5, and its digits at index 2 from the 25.2 base.
							c.Add(new RectangleF(new PointF(magnifier * BorderSize + MainTextNumberSpacing * i, SmallTextTopAlign), SmallSymbolSize));
							i++;
						}
					}
					else if(plateSegmentSize == 2) {
						for(var j = 0; j < segment.Length; j++) {
							c.Add(new RectangleF(new PointF(magnifier * BorderSize + MainTextNumberSpacing * i, MainTextTopAlign), SymbolSize));
							i++;
						}
					}
				}
				else if(PlateType == 2 || PlateType == 3 || PlateType == 1) {
					// For types 1-3, indices 1 and 3 are the dash segments and get the small box
					// at SmallTextTopAlign. Indices 0, 2 and 4 hold characters in the 13x21 box at
					// top 5.5.
					if(plateSegmentSize == 0) {
						for(var j = 0; j < segment.Length; j++) {
							c.Add(new RectangleF(new PointF(magnifier + MainTextNumberSpacing * i, MainTextTopAlign), SymbolSize));
							i++;
						}
					}
					else if(plateSegmentSize == 1) {
						for(var j = 0; j < segment.Length; j++) {
							c.Add(new RectangleF(new PointF(magnifier * 1.1f + MainTextNumberSpacing * i, SmallTextTopAlign), SmallSymbolSize));
							i++;
						}
					}
					else if(plateSegmentSize == 2) {
						for(var j = 0; j < segment.Length; j++) {
							c.Add(new RectangleF(new PointF(magnifier * 1.1f + MainTextNumberSpacing * i, MainTextTopAlign), SymbolSize));
							i++;
						}
					}
					else if(plateSegmentSize == 3) {
						for(var j = 0; j < segment.Length; j++) {
							c.Add(new RectangleF(new PointF(magnifier * 1.1f + MainTextNumberSpacing * i, SmallTextTopAlign), SmallSymbolSize));
							i++;
						}
					}
					else if(plateSegmentSize == 4) {
						for(var j = 0; j < segment.Length; j++) {
							c.Add(new RectangleF(new PointF(magnifier * 1.1f + MainTextNumberSpacing * i, MainTextTopAlign), SymbolSize));
							i++;
						}
					}
				}

				plateSegmentSize++;
			}

			return c.ToArray();
		}

		return Preallocated<RectangleF>.EmptyArray;
	}

	protected static void RenderBorderBackground(Graphics gx, Brush b) {
		FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
	}

	protected static void RenderMainPartBackground(Graphics gx, Brush b) {
		FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
	}

	protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
		// When GlyphFont has no glyph for c, nothing is drawn.
		var gp = GlyphFont.GetGlyph(c);

		if(gp != null) {
			SizeF size;
			// pos is a copy of the struct, so the 3-unit shift for the wider 21x17 dash box does
			// not move the stored position.
			if(c == '-') {
				size = DashSize;
				pos.X += 3f;
			}
			else {
				size = (char.IsNumber(c)) ? SymbolSize : LetterSize;
			}

			FillGlyph(g, b, gp, size, pos);
		}
	}

	protected void RenderPlate(Graphics gx, string plate) {
		// Stripping separators makes "12-34-AB" and "1234AB" render alike. Dashes are drawn from
		// the stencil's own dash segments, not from the input.
		plate = plate.Replace("-", "");
		plate = plate.Replace(" ", "");
		plate = plate.Replace("_", "");

		var n = 0;
		var k = 0;

		// k walks every box, dash boxes included. n walks only the stripped input, so surplus
		// input characters are ignored and short input leaves trailing boxes empty.
		foreach(var s in this.Segments)
			if(s.Type == '-') {
				for(var j = 0; j < s.Length; j++)
					RenderGlyph(gx, ForegroundBrush!, '-', _charPositions[k++]);
			}
			else {
				for(var j = 0; j < s.Length; j++, k++)
					if(n < plate.Length && _charPositions.Length >= k + 1)
						RenderGlyph(gx, ForegroundBrush!, plate[n++], _charPositions[k]);
			}
	}

	private void RenderBackground(Graphics gx) {
		// With a border brush, the full rounded rectangle is filled with the border colour and the
		// main part is inset 1.2 units over it. Without one, the background fills the whole
		// region.
		if(this.BorderBrush != null) {
			RenderBorderBackground(gx, this.BorderBrush);
			RenderMainPartBackground(gx, this.BackgroundBrush!);
		}
		else {
			RenderBorderBackground(gx, this.BackgroundBrush!);
		}

		// Painted after the background so the flag sits on top of the left edge.
		if(this.IsEuFlagPresent) {
			gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
			gx.FillPath(System.Drawing.Brushes.White, FlagForegroundPath);
		}
	}

	public override void Draw(Graphics gx, Rectangle targetRect, string? plate) {
		FixPaintRect(ref targetRect);

		// Saved before the transform is replaced rather than combined. The finally block restores
		// it even if rendering throws.
		var matrix = gx.Transform;

		gx.Transform = SetScale(targetRect)!;

		try {
			RenderBackground(gx);

			if(!String.IsNullOrEmpty(plate) && _charPositions != null) {
				RenderPlate(gx, plate);
			}
		}
		finally {
			gx.Transform = matrix;
		}
	}
}
