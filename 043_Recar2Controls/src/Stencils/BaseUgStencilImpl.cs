/*
 * Draws and checks one plate layout described by a list of segments. The constructor settles the
 * brushes, then precomputes a glyph box per character and a sample string from the segments. Draw
 * paints the background and a flag image in design units under a scaling transform, then places
 * the plate's characters into those boxes. Validate works from the same segments but is
 * independent of drawing. Boxes are produced only for the layout of three letters, three digits
 * and one letter, so plate characters are drawn only for that layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;
using Recar2.Controls.Stencils;

namespace Recar2.Controls.Stencils; 

internal class BaseUgStencilImpl : BaseUgStencil {
	private readonly RectangleF[] _charPositions;

	public Brush BackgroundBrush { get; set; }

	public Brush ForegroundBrush { get; set; }
	public Brush BorderBrush { get; set; }
	public Color ForegroundColor { get; set; }
	public SizeF LetterSize { get; set; }
	public override string SamplePlate { get; }
	
	public IReadOnlyList<PlateSegment> Segments { get; set; }

	public BaseUgStencilImpl(UgStencilParameters parameters) {
		Verify.Argument.IsNotNull(parameters);

		// Only the shared Brushes.White instance, compared by reference, is replaced by a
		// horizontal gradient over the design rectangle; any other brush, even another white one,
		// is used as given.
		BackgroundBrush = parameters.BackgroundBrush == Brushes.White ? 
			new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(0xfb, 0xfb, 0xfb), Color.FromArgb(0xe3, 0xe3, 0xe3), LinearGradientMode.Horizontal) : parameters.BackgroundBrush;
		ForegroundBrush = parameters.ForegroundBrush;
		BorderBrush = parameters.BorderBrush;
		LetterSize = parameters.LetterSize;
		Segments = parameters.Segments;
		// Both are built once here from the segments given at construction.
		_charPositions = GetCharPositions();
		SamplePlate = GetSamplePlate();
	}

	/// <summary>
	/// A '#' in the plate matches any segment type. Otherwise '-' needs a dash, '9' a character for
	/// which Char.IsNumber holds, and 'X' a letter; any other segment type matches nothing.
	/// </summary>
	private static bool MatchPosition(char type, char plateSymbol) {
		if (plateSymbol == '#') {
			return true;
		}
		
		return type switch {
			'-' => plateSymbol == '-',
			'9' => Char.IsNumber(plateSymbol),
			'X' => Char.IsLetter(plateSymbol),
			_ => false,
		};
	}

	/// <summary>
	/// Only lengths 7 and 8 are accepted. At 7, dash segments are skipped and the plate is matched
	/// in order against the remaining positions. At 8, every segment position, dashes included,
	/// must match and the whole plate must be consumed. For segments of 3 letters, 3 digits and 1
	/// letter, "ABC123D" passes at length 7.
	/// </summary>
	public override bool Validate(string plate) {
		if (Segments != null && plate != null) {
			switch (plate.Length) {
				case 7:
					int j = 0;
				
					foreach (var segment in Segments) {
						if (segment.Type == '-') {
							continue;
						}

						for (int i = 0; i < segment.Length; i++) {
							if (j >= plate.Length) {
								return false;
							}

							if (!MatchPosition(segment.Type, plate[j])) {
								return false;
							}

							j++;
						}
					}

					break;
				case 8:
					int k = 0;
				foreach (var segment in Segments) {
					for (int i = 0; i < segment.Length; i++) {
						if (k >= plate.Length) {
							return false;
						}

						if (!MatchPosition(segment.Type, plate[k])) {
							return false;
						}

						k++;
					}
				}

				if (k != plate.Length) {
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
	/// Repeats each segment's type character Length times; for example (3,'X'), (3,'9'), (1,'X')
	/// gives "XXX999X".
	/// </summary>
	private string GetSamplePlate() {
		if (Segments == null) {
			return string.Empty;
		}

		var sb = new StringBuilder();

		foreach (var segment in Segments) {
			for (int i = 0; i < segment.Length; i++) {
				sb.Append(segment.Type);
			}
		}

		return sb.ToString();
	}

	#region Methods
	
	private RectangleF[] GetCharPositions() {
		if (Segments == null) {
			return Preallocated<RectangleF>.EmptyArray;
		}
		
		int numberIndex = 0;
		var list = new List<RectangleF>();
		float spacingX = 23.0f;
		
		// The layout test uses PlateSegment's == operator; for any other segment list every branch
		// below is skipped and the result is empty.
		int flagUg = 0;
		if (Segments.Count == 3
		    && Segments[0] == new PlateSegment(3, 'X')
		    && Segments[1] == new PlateSegment(3, '9')
		    && Segments[2] == new PlateSegment(1, 'X')) {
			flagUg = 1;
		}
		
		for (var i = 0; i < Segments.Count; i++) {
			var seg = Segments[i];

			// Letters sit at x = 23 + 16n for n = 0..2, giving 23, 39 and 55. Digits sit at 36.8 +
			// 15n for n = 3..5, giving 81.8, 96.8 and 111.8. The last letter sits at 32.2 + 16·6 =
			// 128.2. All boxes are at y 5.
			if (flagUg == 1) {
				if (i == 0) {
					for (int j = 0; j < seg.Length; j++) {
						list.Add(new RectangleF(new PointF(spacingX + 16.0f * numberIndex, 5.0f), SymbolSize));
						numberIndex++;
					}
				}
				else if (i == 1) {
					for (int j = 0; j < seg.Length; j++) {
						list.Add(new RectangleF(new PointF(spacingX * 1.6f + 15.0f * numberIndex, 5.0f), SymbolSize));
						numberIndex++;
					}
				}
				else if (i == 2) {
					for (int j = 0; j < seg.Length; j++) {
						list.Add(new RectangleF(new PointF(spacingX * 1.4f + 16.0f * numberIndex, 5.0f), SymbolSize));
						numberIndex++;
					}
				}
			}
		}

		return list.ToArray();
	}

	protected static void RenderBorderBackground(Graphics gx, Brush b) => 
		FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
	
	protected static void RenderMainPartBackground(Graphics gx, Brush b) => 
		FillRoundedRectangle(gx, 
			b, 
			new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), 
			InnerRoundingRadius 
		);

	/// <summary>
	/// When GetGlyph returns null nothing is drawn. Dashes use DashSize and shift 3 units right,
	/// digits use SymbolSize, and every other character uses LetterSize.
	/// </summary>
	protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) { 
		var glyph = GlyphFont.GetGlyph(c);

		if (glyph != null) {
			SizeF glyphSize;
			if (c == '-') {
				glyphSize = DashSize;
				pos.X += 3.0f;
			} else {
				glyphSize = Char.IsNumber(c) ? SymbolSize : LetterSize;
			}

			FillGlyph(g, b, glyph, glyphSize, pos);
		}
	}

	/// <summary>
	/// Separators are stripped so the plate's characters line up with the non-dash slots, while
	/// dash segments draw a fixed dash. In non-dash segments pos advances only when a glyph is
	/// drawn; the bounds check stops drawing once the boxes run out.
	/// </summary>
	protected void RenderPlate(Graphics gx, string plate) {
		plate = plate.Replace("-", "");
		plate = plate.Replace(" ", "");
		plate = plate.Replace("_", "");
		var index = 0;
		var pos = 0;
		
		foreach (var segment in Segments) {
			if (segment.Type == '-') {
				for (int j = 0; j < segment.Length; j++) {
					RenderGlyph(gx, ForegroundBrush, '-', _charPositions[pos++]);
				}
			}
			else {
				for (int j = 0; j < segment.Length; j++) {
					if (index < plate.Length && _charPositions.Length >= pos + 1) {
						RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[pos++]);
					}
				}
			}
		}
	}
	#endregion

	private void RenderBackground(Graphics gx) {
		// With a border brush, the outer rounded shape takes the border brush and the inset main
		// part takes the background, leaving a 1.2-unit frame; without one, the background fills
		// the whole shape.
		if (BorderBrush != null) {
			RenderBorderBackground(gx, BorderBrush);
			RenderMainPartBackground(gx, BackgroundBrush);
		}
		else {
			RenderBorderBackground(gx, BackgroundBrush);
		}
		
		// DrawImage given only a location sizes the image from its resolution, so the resolution
		// set here governs how large the flag appears in design units.
		var ua = UgStencilResources.SvgUgFlag.Value;
		ua.SetResolution(450, 450);
		gx.DrawImage(ua, 3.2f, 2.2f);
	}
	
	public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
		FixPaintRect(ref targetRect);

		// The caller's transform is restored in finally, so the scaling does not leak out even if
		// rendering throws.
		var saveMatrix = gx.Transform;
		gx.Transform = SetScale(targetRect);

		try {
			RenderBackground(gx);

			if (!string.IsNullOrEmpty(plate) && _charPositions != null) {
				RenderPlate(gx, plate);
			}
		}
		finally {
			gx.Transform = saveMatrix;
		}
	}
}
