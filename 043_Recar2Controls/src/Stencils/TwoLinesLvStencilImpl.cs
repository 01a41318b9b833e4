/*
 * Draws a two-row plate stencil that can paint a flag strip at its left edge. The constructor
 * copies brushes, the flag switch and segments, then precomputes glyph positions and a sample
 * string. Validate takes an 8-character plate only with dash segments in place and other lengths
 * only without them. Draw fits and scales the target, paints the background and optional flag,
 * then RenderPlate steps through segments and positions together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils {
	internal class TwoLinesLvStencilImpl: TwoLinesLvStencil {

		private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
		/// <summary>
		/// A single path: a 14×29.6 rectangle with radius 1.5 starting at the 1.2 border inset,
		/// rounded on the corners the flags select.
		/// </summary>
		private static readonly GraphicsPath[] FlagRects = new[] {
			BasePlateControlStencil.GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false, true, false),
		};
		private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

		private readonly RectangleF[] _charPositions;
		/// <summary>
		/// Twelve dots of diameter 1, 30° apart on a circle of radius 4 around (7.7, 10), so i = 3
		/// centres at (7.7, 14); two closed outlines between y 19 and 26.65 complete the figure.
		/// </summary>
		private static GraphicsPath GetFlagForeground() {
			var path = new GraphicsPath();
			for (var i = 0; i < 12; i++) {
				var cx = (float)(7.7f + Math.Cos(2 * Math.PI * i / 12) * 4);
				var cy = (float)(10 + Math.Sin(2 * Math.PI * i / 12) * 4);
				path.AddEllipse(cx - .5f, cy - .5f, 1, 1);
			}

			path.AddLines(new PointF[] {
				new(4.1499996f, 19),
				new(2.8f, 19),
				new(2.8f, 26.65f),
				new(7.3f, 26.65f),
				new(7.3f, 25.3f),
				new(4.1499996f, 25.3f),
				new(4.1499996f, 19),
			});
			// Closing each figure keeps the two outlines as separate subpaths.
			path.CloseFigure();
			path.AddLines(new PointF[] {
				new(7.85f, 19),
				new(9.2f, 19),
				new(10.325f, 24.195454f),
				new(11.45f, 19),
				new(12.799999f, 19),
				new(11, 26.65f),
				new(9.875f, 26.65f),
			});
			path.CloseFigure();
			return path;
		}

		public Brush BackgroundBrush { get; set; }
		public Brush ForegroundBrush { get; set; }
		public Brush BorderBrush { get; set; }

		public Color ForegroundColor { get; set; }

		public bool IsEuFlagPresent { get; set; }

		protected IReadOnlyList<PlateSegment> Segments { get; }
		public override string SamplePlate { get; }

		public TwoLinesLvStencilImpl(LvStencilParameters parameters) {
			Verify.Argument.IsNotNull(parameters, nameof(parameters));
			BackgroundBrush = parameters.BackgroundBrush;
			ForegroundBrush = parameters.ForegroundBrush;
			BorderBrush = parameters.BorderBrush;
			IsEuFlagPresent = parameters.IsEuFlagPresent;
			Segments = parameters.Segments;
			_charPositions = GetCharPositions();
			SamplePlate = GetSamplePlate();
		}

		private static bool MatchPosition(char type, char plateSymbol) {
			// '#' is type independed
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
			default:
				return false;
			}
		}

		// Verifies if a plate is compatible with the stencil
		public override bool Validate(string plate) {
			if (Segments != null && plate != null) {
				var location = 0;
				// A plate of any length but 8 is checked without the dash segments, an 8-character
				// one with them. No character may be left over.
				if (plate.Length != 8) {
					foreach (var segment in Segments) {
						// Dash segments take no characters from such a plate.
						if (segment.Type == '-') continue;
						for (var i = 0; i < segment.Length; i++) {
							if (location >= plate.Length) return false;
							if (!MatchPosition(segment.Type, plate[location])) return false;
							location++;
						}
					}
					return location == plate.Length;

				} else {
					location = 0;
					foreach (var segment in Segments) {
						for (var i = 0; i < segment.Length; i++) {
							if (location >= plate.Length) return false;
							if (!MatchPosition(segment.Type, plate[location])) return false;
							location++;
						}
					}
					return location == plate.Length;
				}
			}
			return false;
		}

		private string GetSamplePlate() {
			if (Segments != null) {
				var sb = new StringBuilder();
				foreach (var segment in Segments) {
					for (var i = 0; i < segment.Length; i++) {
						sb.Append(segment.Type);
					}
				}
				return sb.ToString();
			} else return string.Empty;
		}

		/// <summary>
		/// Only exactly two segments equal, by PlateSegment's ==, to 2×'X' and 2×'9' set align 5;
		/// any other layout adds no rectangle. With align 5 location runs across both segments,
		/// giving x 18, 33, 48 and 63, all at MainTextTopAlign.
		/// </summary>
		private RectangleF[] GetCharPositions() {
			if (Segments != null) {
				var location = 0;
				var r = new List<RectangleF>();
				var size = 18f;
				var align = 0;
				var lineIndex = 0;
				if(Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, '9')) {
					align = 5;
				}
				foreach (var item in Segments) {
					if (align == 5) {
						if (lineIndex == 0) {
							for (var i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size + 15 * location, MainTextTopAlign), SymbolSize));
								location++;
							}
						} else if (lineIndex == 1) {
							for (int i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size + 15 * location, MainTextTopAlign), SymbolSize));
								location++;
							}
						}
					}
					lineIndex++;
				}
				return r.ToArray();
			} else return Preallocated<RectangleF>.EmptyArray;
		}



		protected static void RenderBorderBackground(Graphics gx, Brush b) {
			BasePlateControlStencil.FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
		}

		protected static void RenderMainPartBackground(Graphics gx, Brush b) {
			BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
		}


		/// <summary>
		/// Missing glyphs are skipped; dashes get DashSize moved 3 units right, digits SymbolSize
		/// and other characters LetterSize.
		/// </summary>
		protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
			var glyph = GlyphFont.GetGlyph(c);
			if (glyph != null) {
				SizeF s;
				if (c == '-') {
					s = DashSize;
					pos.X += 3;
				} else {
					s = char.IsNumber(c) ? SymbolSize : LetterSize;
				}
				BasePlateControlStencil.FillGlyph(g, b, glyph, s, pos);
			}
		}

		/// <summary>
		/// Dash segments draw without consuming plate characters; every other segment draws the
		/// next plate character as is, with no letter check or side bars, and stops once plate or
		/// positions run out, so an empty position array draws no plate character.
		/// </summary>
		protected void RenderPlate(Graphics gx, string plate) {
			plate = plate.Replace("-", "");
			plate = plate.Replace(" ", "");
			plate = plate.Replace("_", "");
			var plateLocation = 0;
			var stencilLocation = 0;
			foreach (var segment in Segments) {
				if (segment.Type == '-') {
					// Fill region with the segment type char
					for (int i = 0; i < segment.Length; i++) {
						RenderGlyph(gx, ForegroundBrush, '-', _charPositions[stencilLocation++]);
					}
				} else {
					// Fill region with the plate chars
					for (var i = 0; i < segment.Length; i++) {
						if (plateLocation < plate.Length && _charPositions.Length >= stencilLocation + 1) {
							RenderGlyph(gx, ForegroundBrush, plate[plateLocation++], _charPositions[stencilLocation++]);
						}
					}
				}
			}
		}
		

		/// <summary>
		/// The flag is painted last, over the border and inner part, covering x 1.2 to 15.2 with
		/// its white figure on top.
		/// </summary>
		private void RenderBackground(Graphics gx) {
			if (BorderBrush != null) {
				RenderBorderBackground(gx, BorderBrush);
				RenderMainPartBackground(gx, BackgroundBrush);
			} else {
				RenderBorderBackground(gx, BackgroundBrush);
			}
			if (IsEuFlagPresent) {
				gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
				gx.FillPath(Brushes.White, FlagForegroundPath);
			}
		}

		/// <summary>
		/// Fit first so width-based scaling keeps the aspect ratio; finally restores the previous
		/// transform even when painting throws.
		/// </summary>
		public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
			FixPaintRect(ref targetRect);
			var prevTransform = gx.Transform;
			gx.Transform = SetScale(targetRect);
			try {
				RenderBackground(gx);
				if (!string.IsNullOrEmpty(plate)) {
					if (_charPositions != null) {
						RenderPlate(gx, plate);
					}
				}
			} finally {
				gx.Transform = prevTransform;
			}
		}
	}
}
