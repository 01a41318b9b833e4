/*
 * Draws and validates single-line plates described by segments, each a run of one type character:
 * '9' digit, 'X' letter, '-' dash. The constructor copies brushes and segments, then computes once
 * a position rectangle per segment character and a sample string. Draw fits and scales the target,
 * paints the background, and RenderPlate walks the segments and the precomputed positions in the
 * same order, so the two must stay in step.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils {
	internal class BaseMarStencilImpl: BaseMarStencil {

		private readonly RectangleF[] _charPositions;
		
		public Brush BackgroundBrush { get; set; }
		public Brush ForegroundBrush { get; set; }
		public Brush BorderBrush { get; set; }

		public Color ForegroundColor { get; set; }

		protected IReadOnlyList<PlateSegment> Segments { get; }
		public override string SamplePlate { get; }

		public BaseMarStencilImpl(MarStencilParameters parameters) {
			Verify.Argument.IsNotNull(parameters, nameof(parameters));
			// This compares references, so only the Brushes.White object itself is replaced by a
			// light vertical gradient over the 152×32 area; any other brush, even another white
			// one, is used unchanged.
			if (parameters.BackgroundBrush == Brushes.White) {
					BackgroundBrush =
					new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251),
						Color.FromArgb(227, 227, 227),
						LinearGradientMode.Vertical);
			} else {
				
				BackgroundBrush = parameters.BackgroundBrush;
			}
			ForegroundBrush = parameters.ForegroundBrush;
			BorderBrush = parameters.BorderBrush;
			Segments = parameters.Segments;
			// Segments must be assigned first because both GetCharPositions and GetSamplePlate
			// read it.
			_charPositions = GetCharPositions();
			SamplePlate = GetSamplePlate();
		}

		/// <summary>
		/// A '#' in the plate fits any segment type; otherwise '9' needs a digit, 'X' a letter and
		/// '-' a dash, and an unknown type matches nothing.
		/// </summary>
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
			// Each segment character consumes one plate character and none may be left over: with
			// 5×'9', 1×'X', 1×'9', "12345A6" passes, "12345A" runs out inside the loop and
			// "12345A67" fails the final length check.
			if (Segments != null && plate != null) {
				var location = 0;
				foreach (var segment in Segments) {
					for (var i = 0; i < segment.Length; i++) {
						if (location >= plate.Length) return false;
						if (!MatchPosition(segment.Type, plate[location])) return false;
						location++;
					}
				}
				return location == plate.Length;
			}
			return false;
		}

		/// <summary>
		/// Each type character is repeated by its segment length, so 5×'9', 1×'X', 1×'9' gives
		/// "99999X9".
		/// </summary>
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
		/// Two 1-unit black bars, 3 units taller than the symbol box, start InnerRoundingRadius
		/// below its top; for a 14-wide box at x 90 they sit at 85 and 90 + 14 + 8 = 112.
		/// </summary>
		private static void RenderVerticalLines(Graphics gx, RectangleF symbolPos) {
			var brush = new SolidBrush(Color.Black);
			var leftVert = symbolPos.X -5;
			var vertTop = symbolPos.Y + InnerRoundingRadius;
			var lnWidth = 1;
			var lnHeight = symbolPos.Height + 3;
			var rightVert = symbolPos.X + symbolPos.Width + lnWidth + 7;
			RenderLine(gx, brush, new RectangleF(leftVert, vertTop, lnWidth, lnHeight));
			RenderLine(gx, brush, new RectangleF(rightVert, vertTop, lnWidth, lnHeight));
		}

		private static void RenderLine(Graphics gx, Brush b, RectangleF rect) {
			var verticalPath = new GraphicsPath();
			verticalPath.AddRectangle(rect);
			gx.FillPath(b, verticalPath);
		}

		/// <summary>
		/// Positions follow segment index, and location counts characters across all segments;
		/// segments after the third get none. For 5×'9', 1×'X', 1×'9' (align 1) digits land at x 5,
		/// 20, 35, 50, 65, the letter, raised to y 2.5, at 20 + 14·5 = 90, and the last digit at 35
		/// + 14·6 = 119.
		/// </summary>
		private RectangleF[] GetCharPositions() {
			if (Segments != null) {
				var location = 0;
				var r = new List<RectangleF>();
				var size = 5f;
				var align = 0;
				var lineIndex = 0;

				var firstSegment = Segments[0];
				if (firstSegment != null) {
					// A leading digit run of 3, 4 or 5 picks align 3, 2 or 1, putting the letter
					// at x 77, 83.5 or 90; any other first segment keeps align 0, laid out like
					// align 1.
					switch (firstSegment.Length) {
					case 3:
						if (firstSegment.Type == '9') {
							align = 3;
						}
						break;
					case 4:
						if (firstSegment.Type == '9') {
							align = 2;
						}
						break;
					case 5:
						if (firstSegment.Type == '9') {
							align = 1;
						}
						break;
					}
				}
	
				foreach (var item in Segments) {
					switch (align) {
					case 0:
					case 1:
						if (lineIndex == 0) {
							for (var i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size * 1 + 15 * location, MainTextTopAlign), SymbolSize));
								location++;
							}
						} else if (lineIndex == 1) {
							for (int i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size * 4 + 14 * location, OuterRoundingRadius), ArabicSymbolSize));
								location++;
							}
						} else if (lineIndex == 2) {
							for (int i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size * 7 + 14 * location, MainTextTopAlign), SymbolSize));
								location++;
							}
						}
						break;
					case 2:
						if (lineIndex == 0) {
							for (var i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size * 1 + 15 * location, MainTextTopAlign), SymbolSize));
								location++;
							}
						} else if (lineIndex == 1) {
							for (int i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size * 5.5f + 14 * location, OuterRoundingRadius), ArabicSymbolSize));
								location++;
							}
						} else if (lineIndex == 2) {
							for (int i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size * 9 + 14 * location, MainTextTopAlign), SymbolSize));
								location++;
							}
						}
						break;
					case 3:
						if (lineIndex == 0) {
							for (int i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size * 1 + 15 * location, MainTextTopAlign), SymbolSize));
								location++;
							}
						} else if (lineIndex == 1) {
							for (int i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size * 7 + 14 * location, OuterRoundingRadius), ArabicSymbolSize));
								location++;
							}
						} else if (lineIndex == 2) {
							for (int i = 0; i < item.Length; i++) {
								r.Add(new RectangleF(new PointF(size * 12 + 14 * location, MainTextTopAlign), SymbolSize));
								location++;
							}
						}
						break;
					}
					lineIndex++;
				}

				return r.ToArray();
			} else return Preallocated<RectangleF>.EmptyArray;
		}



		protected static void RenderBorderBackground(Graphics gx, Brush b) {
			FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
		}

		protected static void RenderMainPartBackground(Graphics gx, Brush b) {
			FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
		}


		/// <summary>
		/// Characters without a glyph are skipped; dashes use DashSize moved 3 units right, digits
		/// SymbolSize and everything else LetterSize, whatever the position box size.
		/// </summary>
		protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
			var glyph = GlyphFont.GetGlyph(c);
			if (glyph != null) {
				SizeF s;
				if (c == '-') {
					s = DashSize;
					pos.X += 3;
				} else {
					s = char.IsNumber(c) ? SymbolSize : LetterSize;
				}
				FillGlyph(g, b, glyph, s, pos);
			}
		}

		/// <summary>
		/// Stripping separators turns "12345-A-6" into "12345A6". Dash segments draw without
		/// consuming plate characters, and other segments stop once the plate or the positions run
		/// out, leaving the remaining positions blank.
		/// </summary>
		protected void RenderPlate(Graphics gx, string plate) {
			plate = plate.Replace("-", "");
			plate = plate.Replace(" ", "");
			plate = plate.Replace("_", "");
			var plateLocation = 0;
			var stencilLocation = 0;
			foreach (var segment in Segments) {
				switch (segment.Type) {
				case '-':
					// Fill region with the segment type char
					for (int i = 0; i < segment.Length; i++) {
						RenderGlyph(gx, ForegroundBrush, '-', _charPositions[stencilLocation++]);
					}
					break;
				case 'X':
					// Fill region with the plate chars
					for(var i = 0; i < segment.Length; i++) {
						// A non-letter here still uses up its plate character and position but
						// draws nothing.
						if(plateLocation < plate.Length && _charPositions.Length >= stencilLocation+1) {
							var item = plate[plateLocation++];
							var symbolPosition = _charPositions[stencilLocation++];
							if(char.IsLetter(item)) {
								RenderGlyph(gx, ForegroundBrush, item, symbolPosition);
								RenderVerticalLines(gx, symbolPosition);
							}
						}
					}
					break;
				default:
					for (var i = 0; i < segment.Length; i++) {
						if (plateLocation < plate.Length && _charPositions.Length >= stencilLocation + 1) {
							RenderGlyph(gx, ForegroundBrush, plate[plateLocation++], _charPositions[stencilLocation++]);
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// With a border brush the whole area takes the border colour and the inner part, inset by
		/// 1.2 (1.2 + 149.6 + 1.2 = 152), takes the background, leaving a 1.2-unit frame.
		/// </summary>
		private void RenderBackground(Graphics gx) {
			if (BorderBrush != null) {
				RenderBorderBackground(gx, BorderBrush);
				RenderMainPartBackground(gx, BackgroundBrush);
			} else {
				RenderBorderBackground(gx, BackgroundBrush);
			}
		}

		/// <summary>
		/// Fitting before SetScale keeps the aspect ratio under width-based scaling; finally
		/// restores the caller's transform even if painting throws, and a null or empty plate shows
		/// only the background.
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
