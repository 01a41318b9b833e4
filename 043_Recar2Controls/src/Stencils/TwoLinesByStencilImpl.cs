/*
 * Draws and validates a two-line plate whose text and colours come from a ByStencilParameters
 * object. The constructor copies the parameters, precomputes one rectangle per segment character
 * with GetCharPositions and builds SamplePlate. Draw then sets a scaling transform and paints the
 * border, background and optional flag through RenderBackground. It then places each input
 * character into the precomputed rectangles via RenderPlate and RenderGlyph. Validate checks a
 * plate string against the same segment list, separately from drawing. All coordinates are in the
 * 81.5 by 59 unit region of the base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
	internal class TwoLinesByStencilImpl : TwoLinesByStencil
	{
		private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
		/// <summary>
		/// Both flag outline paths are built once per type and shared by all instances; the bottom
		/// variant is the same outline about 29 units lower, with small horizontal differences.
		/// </summary>
		private static readonly GraphicsPath FlagForegroundPathTopAlign = GetFlagForegroundTopAlign();
		private static readonly GraphicsPath FlagForegroundPathBottomAlign = GetFlagForegroundBottomAlign();

		/// <summary>
		/// Filled once in the constructor from the Segments present at that time; RenderPlate walks
		/// the live Segments list against it by index, so both must describe the same layout.
		/// </summary>
		private readonly RectangleF[] _charPositions;

		private static GraphicsPath GetFlagForegroundBottomAlign()
		{
			var result = new GraphicsPath();
			result.AddArc(4.4f, 44.18f, 5.7f, 5.7f, 50f, -148f);
			result.AddLines([new PointF(8.0f, 44.18f), 
							new(zoneAcr, 44.18f), 
							new(zoneAcr, 54.2f), 
							new(8.0f, 54.2f)]);
			result.AddArc(5.3f, 48.5f, 5.4f, 5.7f, 87f, -148f);
			// Each CloseFigure starts a separate figure; with GraphicsPath's default alternate
			// fill mode, areas where figures overlap are left unfilled by FillPath.
			result.CloseFigure();
			result.AddLines([new PointF(7.1f, 45.5f), 
							new(5.0f, 45.5f), 
							new(5.0f, 48.2f), 
							new(7.1f, 48.2f)]);
			result.AddArc(6.2f, 45.5f, 2.4f, 2.7f, 180f - 90f, -180f);
			result.CloseFigure();
			result.AddLines([new PointF(6.5f, 49.7f), 
							new(5.0f, 49.7f), 
							new(5.0f, 52.7f), 
							new(7.1f, 52.7f)]);
			result.AddArc(6.8f, 49.7f, 2.4f, 3.0f, 180f - 90f, -180f);
			result.CloseFigure();
			result.AddLines([new PointF(11.0f, 44.3f), 
							new(11.0f, 44.0f), 
							new(12.2f, 44.0f), 
							new(14.3f, 47.9f),
							new(14.3f, 47.9f),
							new(14.3f, 48.2f), 
							new(16.4f, 44.0f), 
							new(17.6f, 44.0f), 
							new(17.6f, 44.3f), 
							new(15.2f, 49.7f),
							new(15.2f, 54.2f), 
							new(14.0f, 54.2f), 
							new(14.0f, 50.0f),
							new(11.0f, 44.3f)]);
			result.CloseFigure();

			return result;
		}

		private static GraphicsPath GetFlagForegroundTopAlign()
		{
			var result = new GraphicsPath();
			result.AddArc(4.7f, 15.18f, 5.7f, 5.7f, 50f, -148f);
			result.AddLines([new PointF(8.3f, 15.18f),
							new(3.8f, 15.18f),
							new(3.8f, 25.2f),
							new(8.3f, 25.2f)]);
			result.AddArc(5.6f, 19.5f, 5.4f, 5.7f, 87f, -148f);
			result.CloseFigure();
			result.AddLines([new PointF(7.4f, 16.5f),
							new(5.3f, 16.5f),
							new(5.3f, 19.2f),
							new(7.4f, 19.2f)]);
			result.AddArc(6.5f, 16.5f, 2.4f, 2.7f, 180f - 90f, -180f);
			result.CloseFigure();
			result.AddLines([new PointF(6.8f, 20.7f),
							new(5.3f, 20.7f),
							new(5.3f, 23.7f),
							new(7.4f, 23.7f)]);
			result.AddArc(7.1f, 20.7f, 2.4f, 3.0f, 180f - 90f, -180f);
			result.CloseFigure();
			result.AddLines([new PointF(10.5f, 15.3f),
							new(10.5f, 15.0f),
							new(11.7f, 15.0f),
							new(13.8f, 18.9f),
							new(13.8f, 18.9f),
							new(13.8f, 19.2f),
							new(15.9f, 15.0f),
							new(17.1f, 15.0f),
							new(17.1f, 15.3f),
							new(14.7f, 20.7f),
							new(14.7f, 25.2f),
							new(13.5f, 25.2f),
							new(13.5f, 21.0f),
							new(10.5f, 15.3f)]);
			result.CloseFigure();

			return result;
		}

		/// <summary>
		/// Фоновая кисть номерной детали.
		/// </summary>
		public Brush BackgroundBrush { get; set; }

		/// <summary>
		/// Кисть переднего плана номерной детали.
		/// </summary>
		public Brush ForegroundBrush { get; set; }

		/// <summary>
		/// Кисть рамки трафарета.
		/// </summary>
		public Brush BorderBrush { get; set; }

		public ByFlagType FlagType { get; set; }

		public TwoLineFlagDockStyle FlagDockStyle { get; set; }

		/// <summary>
		/// Является ли одной из двух строчек текста.
		/// </summary>
		public bool IsTwoLinePlate { get; set; }

		/// <summary>
		/// Семейство шрифта букв, выводимых на трафарет.
		/// </summary>
		public FontFamily FontLetter { get; set; }

		/// <summary>
		/// Размер букв, выводимых на трафарет.
		/// </summary>
		public SizeF LetterSize { get; set; }

		public Color ForegroundColor { get; set; }

		/// <inheritdoc />
		public override string SamplePlate { get; }

		/// <summary>
		/// Сегменты из которых состоит текст номер.
		/// </summary>
		public IReadOnlyList<PlateSegment> Segments { get; set; }

		/// <summary>
		/// Параметры трафарета.
		/// </summary>
		private ByStencilParameters Parameters { get; }

		public TwoLinesByStencilImpl(ByStencilParameters parameters)
		{
			Verify.Argument.IsNotNull(parameters, nameof(parameters));
			Parameters = parameters;
			// Equals compares against the stock white brush. Only that brush is swapped for a
			// vertical gradient from (251,251,251) to (227,227,227) across DefaultPaintRect; any
			// other brush, including null, is kept as given.
			if (Equals(parameters.BackgroundBrush, Brushes.White)) {
				// Определение по умолчанию для белого стиля отсутствует.
				BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
			}
			else {
				BackgroundBrush = parameters.BackgroundBrush;
			}
			ForegroundBrush = parameters.ForegroundBrush;
			BorderBrush = parameters.BorderBrush;
			ForegroundColor = parameters.ForegroundColor;
			FlagType = parameters.FlagType;
			FlagDockStyle = parameters.FlagDockStyle;
			LetterSize = parameters.LetterSize;
			Segments = parameters.Segments;
			// Segments must be assigned before these two calls, since both read it.
			_charPositions = GetCharPositions();
			SamplePlate = GetSamplePlate();
		}

		/// <summary>
		/// Example: type '9' with '5' matches, type 'X' with '5' does not, and '#' matches any
		/// type, even '-'. Char.IsNumber also accepts non-ASCII numeric characters.
		/// </summary>
		private static bool MatchPosition(char type, char plateSymbol)
		{
			if (plateSymbol == '#') {
				// Символ является заполнителем (#) - допускается любое значение.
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
		public override bool Validate(string plate)
		{
			// Only lengths 7 and 8 can pass; null plate or segments and any other length give
			// false.
			if (Segments != null && plate != null) {
				var plateTrim = plate;
				// Seven characters means the plate carries no dashes, so dash segments are skipped.
				if (plateTrim.Length == 7) {
					// Example with segments 4×'9', 2×'X', '-', '9': "1234AB5" passes, while
					// "12345B5" fails at the fifth character, where a letter is required.
					var pos = 0;
					foreach (var segment in Segments) {
						if (segment.Type != '-') {
							for (var i = 0; i < segment.Length; i++) {
								if (pos >= plateTrim.Length) {
									return false;
								}
								if (!MatchPosition(segment.Type, plateTrim[pos])) {
									return false;
								}
								pos++;
							}
						}
					}
					return true;
				}
				if (plateTrim.Length == 8) {
					// Every segment, dash included, must match in order.
					var pos = 0;
					foreach (var segment in Segments) {
						for (var i = 0; i < segment.Length; i++) {
							if (pos >= plate.Length) {
								return false;
							}
							if (!MatchPosition(segment.Type, plate[pos])) {
								return false;
							}
							pos++;
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Получить трафарет без разделителей.
		/// </summary>
		/// <returns>Очищенный от разделителей трафарет.</returns>
		private string GetSamplePlate()
		{
			// Each segment adds its Type character Length times, dash segments included; segments
			// 4×'9' and 2×'X' give "9999XX".
			if (Segments != null) {
				var builder = new StringBuilder();
				foreach (var segment in Segments) {
					for (var i = 0; i < segment.Length; i++) {
						builder.Append(segment.Type);
					}
				}
				return builder.ToString();
			}
			return String.Empty;
		}

		/// <summary>
		/// Получить позиции всех символов трафарета.
		/// </summary>
		/// <returns>Позиции всех символов трафарета.</returns>
		private RectangleF[] GetCharPositions()
		{
			if (Segments != null) {
				var pos = 0;
				var list = new List<RectangleF>();
				var startOfSymbols = 5.5f;
				if (FlagType == ByFlagType.IsByFlag) {
					startOfSymbols = 14;
				}

				// Segments[0] to [3] are read without a count check, so the list needs at least
				// four entries. Only the two layouts tested here get rectangles; any other order
				// produces none.
				var currentSemanticPos = 0;
				var number = 0;
				if (Segments[0] == new PlateSegment(4, '9') &&
					Segments[1] == new PlateSegment(2, 'X') &&
					Segments[2] == new PlateSegment('-') &&
					Segments[3] == new PlateSegment(1, '9')) {
					number = 7;
				}
				else if (Segments[0] == new PlateSegment(2, 'X') &&
						 Segments[1] == new PlateSegment('-') &&
						 Segments[2] == new PlateSegment(1, '9') &&
						 Segments[3] == new PlateSegment(4, '9')) {
					number = 10;
				}
				// Example for layout 7 with start 5.5: the four digits sit at x = 5.5, 20.5, 35.5
				// and 50.5 on y = 5. The counter then resets, and the letters sit at 5.5 × 1.5 =
				// 8.25 and 23.25 on y = 33, so the plate splits after the first segment.
				foreach (var segment in Segments) {
					if (number == 7) {
						if (currentSemanticPos == 0) {
							for (var i = 0; i < segment.Length; i++) {
								list.Add(new RectangleF(new PointF(startOfSymbols + MainTextNumberSpacing * pos, MainTextTopAlign), SymbolSize));
								++pos;
							}
						}
						else if (currentSemanticPos == 1) {
							pos = 0;
							for (var i = 0; i < segment.Length; i++) {
								list.Add(new RectangleF(new PointF(startOfSymbols * 1.5f + MainTextNumberSpacing * pos, SecondLineTopAlign), SymbolSize));
								++pos;
							}
						}
						else if (currentSemanticPos == 2) {
							// The dash and the final digit keep counting on from the letters, each
							// segment with its own start multiplier.
							for (var i = 0; i < segment.Length; i++) {
								list.Add(new RectangleF(new PointF(startOfSymbols * 1.55f + MainTextNumberSpacing * pos, SecondLineTopAlign), SymbolSize));
								++pos;
							}
						}
						else if (currentSemanticPos == 3) {
							for (var i = 0; i < segment.Length; i++) {
								list.Add(new RectangleF(new PointF(startOfSymbols * 1.35f + MainTextNumberSpacing  * pos, SecondLineTopAlign), SymbolSize));
								++pos;
							}
						}
					}
					else if (number == 10) {
						// Layout 10 keeps the letters, dash and first digit on the top line at y =
						// 5, with the letters at 8.25 and 23.25. It then resets the counter for
						// the four digits at 5.5 × 1.2 = 6.6, 21.6, 36.6 and 51.6 on y = 33.
						if (currentSemanticPos == 0) {
							for (var i = 0; i < segment.Length; i++) {
								list.Add(new RectangleF(new PointF(startOfSymbols * 1.5f + MainTextNumberSpacing * pos, MainTextTopAlign), SymbolSize));
								++pos;
							}
						}
						else if (currentSemanticPos == 1) {
							for (var i = 0; i < segment.Length; i++) {
								list.Add(new RectangleF(new PointF(startOfSymbols * 1.5f + MainTextNumberSpacing * pos, MainTextTopAlign), SymbolSize));
								++pos;
							}
						}
						else if (currentSemanticPos == 2) {
							for (var i = 0; i < segment.Length; i++) {
								list.Add(new RectangleF(new PointF(startOfSymbols * 1.3f + MainTextNumberSpacing * pos, MainTextTopAlign), SymbolSize));

								++pos;
							}
						}
						else if (currentSemanticPos == 3) {
							pos = 0;
							for (var i = 0; i < segment.Length; i++) {
								list.Add(new RectangleF(new PointF(startOfSymbols * 1.2f + MainTextNumberSpacing * pos, SecondLineTopAlign), SymbolSize));
								++pos;
							}
						}
					}
					// Advances once per segment, so currentSemanticPos is the segment index the
					// branches above test.
					currentSemanticPos++;
				}
				return list.ToArray();
			}
			return Preallocated<RectangleF>.EmptyArray;
		}

		protected static void RenderBorderBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
		}

		protected static void RenderMainPartBackground(Graphics gx, Brush b)
		{
			// Inset by BorderSize on each side, so a differently coloured outer fill shows as a
			// 1.2-unit border.
			FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
		}

		protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidthWithRegion, MainPartHeight), InnerRoundingRadius);
		}

		protected static void RenderRegionBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, RegionWidth, MainPartHeight), InnerRoundingRadius);
		}

		protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
		{
			var glyph = GlyphFont.GetGlyph(c);
			// A character without a glyph is skipped and its rectangle stays empty.
			if (glyph != null) {
				SizeF size;
				// Dashes use the wider DashSize and shift 3 units right inside their slot; digits
				// use SymbolSize, and every other character uses the LetterSize from the
				// parameters.
				if (c == '-') {
					size = DashSize;
					pos.X += 3f;
				}
				else {
					size = Char.IsNumber(c) ? SymbolSize : LetterSize;
				}
				FillGlyph(g, b, glyph, size, pos);
			}
		}

		protected void RenderPlate(Graphics gx, string plate)
		{
			// Separators typed by the user are dropped, because dash slots are drawn from the
			// segment list, not from the input; "1234 AB-5" becomes "1234AB5".
			plate = plate.Replace("-", "");
			plate = plate.Replace(" ", "");
			plate = plate.Replace("_", "");

			var pos = 0;
			var symbol = 0;
			foreach (var segment in Segments) {
				if (segment.Type == '-') {
					for (int i = 0; i < segment.Length; i++) {
						RenderGlyph(gx, ForegroundBrush, '-', _charPositions[symbol++]);
					}
				}
				else {
					for (int i = 0; i < segment.Length; i++) {
						// If the input runs short, the remaining slots stay blank, but symbol
						// still advances so later dash slots keep their positions.
						if (pos < plate.Length && _charPositions.Length >= symbol + 1) {
							RenderGlyph(gx, ForegroundBrush, plate[pos++], _charPositions[symbol]);
						}
						symbol++;
					}
				}
			}
		}

		private void RenderBackground(Graphics gx)
		{
			// With a border brush, the outer shape becomes the border and the background is drawn
			// inset; without one, the background fills the whole outer shape.
			if (BorderBrush != null) {
				RenderBorderBackground(gx, BorderBrush);
				RenderMainPartBackground(gx, BackgroundBrush);
			}
			else {
				RenderBorderBackground(gx, BackgroundBrush);
			}
			if (FlagType == ByFlagType.IsByFlag) {
				var sBFbit = ByStencilResources.SvgByFlag.Value;
				// DrawImage with only a position sizes the image from its DPI, so this resolution
				// sets how large the flag image appears in region units.
				sBFbit.SetResolution(1300f, 1300f);
				// Dock styles other than Top and Bottom draw no flag.
				switch (Parameters.FlagDockStyle) {
					case TwoLineFlagDockStyle.Top:
						gx.FillPath(ForegroundBrush, FlagForegroundPathTopAlign);
						gx.DrawImage(sBFbit, 2.2f, 5.7f);
						break;
					case TwoLineFlagDockStyle.Bottom:
						gx.FillPath(ForegroundBrush, FlagForegroundPathBottomAlign);
						gx.DrawImage(sBFbit, 2.2f, 33.2f);
						break;
				}
			}
		}

		/// <inheritdoc />
		public override void Draw(Graphics gx, Rectangle targetRect, string plate)
		{
			// Passes this region's width-to-height ratio, 81.5 / 59 ≈ 1.38, to the base
			// adjustment, and the scale is then taken from the adjusted rectangle.
			FixPaintRect(ref targetRect);
			var matrix = gx.Transform;
			// The caller's transform is replaced, not combined, and is restored in finally even if
			// rendering throws.
			gx.Transform = SetScale(targetRect);
			try {
				RenderBackground(gx);
				if (!String.IsNullOrEmpty(plate) && _charPositions != null) {
					RenderPlate(gx, plate);
				}
			}
			finally {
				gx.Transform = matrix;
			}
		}
	}
}
