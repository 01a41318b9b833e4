/*
 * Draws two-line plates on a 100 by 61.8 unit layout. The constructor copies the brushes, the flag
 * setting and the segment list from the parameters. It then derives PlateType and a fixed array of
 * character boxes from the exact segment pattern. Draw scales the graphics to the target, paints
 * the border, inner panel, optional flag strip and, for types 18 and 19, a hologram image. It then
 * walks the segments again to drop each plate character into its precomputed box. Validate and
 * SamplePlate read the same segments, so one list drives checking, sample text and layout.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
	// Общий класс для двух строчных голландских трафаретов
	internal abstract class BaseTwoLinesNlStencil : BasePlateControlStencil
	{
		/// <summary>
		/// A 1.2 border plus the 97.6 main part plus a 1.2 border gives 100 wide, and 1.2 + 59.4 +
		/// 1.2 gives 61.8 high. The top text row sits at y 5.5 and the bottom row at 34.5.
		/// </summary>
		protected const float DrawRegionWidth = 100.0f;
		protected const float DrawRegionHeight = 61.8f;
		protected const float OuterRoundingRadius = 2.5f;
		protected const float InnerRoundingRadius = 1.5f;
		protected const float BorderSize = 1.2f;
		protected const float MainPartWidth = 97.6f;
		protected const float MainPartHeight = 59.4f;
		protected const float MainTextTopAlign = 5.5f;
		protected const float MainTextSpacing = 15.0f;
		protected const float SecondLineTopAlign = 34.5f;
		
		/// <summary>
		/// The height is rounded (61.8 + 0.5 becomes 62) rather than truncated to 61, so the
		/// integer rect covers the full design height.
		/// </summary>
		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)(DrawRegionHeight + 0.5f));
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

		protected static readonly SizeF LetterSize = new SizeF(12.0f, 17.0f);
		protected static readonly SizeF SymbolSize = new SizeF(13.0f, 21.0f);
		protected static readonly SizeF DashSize = new SizeF(24.0f, 17.0f);

		protected BaseTwoLinesNlStencil() { }

		/// <summary>
		/// Works like the single-row helper but against a 100-unit width, so a 50-wide target gives
		/// scale 0.5.
		/// </summary>
		protected static Matrix SetScale(Rectangle rect)
		{
			float scale = rect.Width / DrawRegionWidth;
			Matrix m = new Matrix();
			if(rect.X != 0 || rect.Y != 0)
				m.Translate(rect.X, rect.Y);
			if(scale != 1.0f)
				m.Scale(scale, scale);
			return m;
		}

		/// <summary>
		/// Passes the design aspect 100 / 61.8, about 1.618, to the base overload, which receives
		/// targetRect by reference.
		/// </summary>
		protected static void FixPaintRect(ref Rectangle targetRect)
		{
			FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
		}
	}

	// Класс для рисования двострочных голландских трафаретов
	internal class TwoLinesNlStencil : BaseTwoLinesNlStencil
	{
		public Brush BackgroundBrush { get; set; }
		public Brush ForegroundBrush { get; set; }
		public Brush BorderBrush { get; set; }

		public Color ForegroundColor { get; set; }

		protected bool IsEuFlagPresent { get; }
		protected IReadOnlyList<PlateSegment> Segments { get; }

		public override string SamplePlate { get; }

		public int PlateType { get; set; }

		/// <summary>
		/// Segments must be assigned before GetCharPositions runs, because it reads them and sets
		/// PlateType. RenderBackground later relies on that PlateType as well.
		/// </summary>
		public TwoLinesNlStencil(NlStencilParameters parameters)
		{
			Verify.Argument.IsNotNull(parameters, nameof(parameters));

			// This is a reference comparison. Only the shared Brushes.White instance is swapped
			// for a vertical gradient from (251,251,251) to (227,227,227) over the 100 by 62 paint
			// rect. Any other white brush is used as given.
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
			Segments = parameters.Segments;

			_charPositions = GetCharPositions();
			SamplePlate = GetSamplePlate();
		}

		private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
		/// <summary>
		/// The flag strip is 14 wide and 29.6 tall, inset by the border and rounded on one corner
		/// only. It spans y 1.2 to 30.8, which is the upper half of the panel.
		/// </summary>
		private static readonly GraphicsPath[] FlagRects = new[] { GetRoundedRectangle(new RectangleF(BorderSize, BorderSize, 14, 29.6f), InnerRoundingRadius, true, false, false, false) };
		private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

		/// <summary>
		/// Builds the white figure drawn on the strip. It places twelve 1-unit dots 30 degrees
		/// apart on a radius-4 circle centred at (7.7, 10), then two closed polygons between y 19
		/// and 26.65. Each CloseFigure keeps the next polygon from joining the previous one.
		/// </summary>
		private static GraphicsPath GetFlagForeground()
		{
			GraphicsPath path = new GraphicsPath();

			const int vertexCount = 12;
			for(int i = 0; i < vertexCount; i++)
			{
				float xpoint = 7.7f + (float)(Math.Cos(2 * Math.PI * i / vertexCount) * 4.0);
				float ypoint = 10 + (float)(Math.Sin(2 * Math.PI * i / vertexCount) * 4.0);
				path.AddEllipse(xpoint - 0.5f, ypoint - 0.5f, 1f, 1f);
			}

			path.AddLines(new[]
			{
				new PointF(2.34f, 19.0f), new PointF(3.69f, 19.0f), new PointF(6.39f, 23.95f), new PointF(6.39f, 19.0f),
				new PointF(7.74f, 19.0f), new PointF(7.74f, 26.65f), new PointF(6.39f, 26.65f), new PointF(3.69f, 21.7f),
				new PointF(3.69f, 26.65f), new PointF(2.34f, 26.65f),
			});
			path.CloseFigure();

			path.AddLines(new[]
			{
				new PointF(10.05f, 19.0f), new PointF(8.7f, 19.0f), new PointF(8.7f, 26.65f),
				new PointF(13.2f, 26.65f), new PointF(13.2f, 25.3f), new PointF(10.05f, 25.3f), new PointF(10.05f, 19.0f)
			});
			path.CloseFigure();

			return path;
		}

		/// <summary>
		/// A '#' in the plate matches any slot. Otherwise '-' must be literal, '9' accepts any
		/// Unicode digit via char.IsNumber, and 'X' accepts any Unicode letter. Any other segment
		/// type rejects every character.
		/// </summary>
		private static bool MatchPosition(char type, char plateSymbol)
		{
			if(plateSymbol == '#') return true;
			switch(type)
			{
				case '-':
					return plateSymbol == '-';
				case '9':
					return char.IsNumber(plateSymbol);
				case 'X':
					return char.IsLetter(plateSymbol);
				default:
					return false; // здесь сюда попадать не должно, по идее
			}
		}

		/// <summary>
		/// Returns false when the segments or the plate are null. Example with segments XX, XX,
		/// dash, 99: "ABCD12" passes the 6-character branch, and "ABCD-12" passes the 7-character
		/// branch if the dash segment has length 1.
		/// </summary>
		public override bool Validate(string plate)
		{
			if(Segments != null && plate != null)
			{
				// A 6-character plate is compared with dash segments skipped; a 7-character plate
				// must carry the dash at its own position; any other length, or a character left
				// over, fails.
				int platelen = plate.Length;
				if(platelen == 6)
				{
					int curpos = 0;
					foreach(PlateSegment s in Segments)
						if(s.Type != '-')
							for(int i = 0; i < s.Length; i++)
							{
								if(curpos >= plate.Length)
									return false;
								if(!MatchPosition(s.Type, plate[curpos]))
									return false;
								curpos++;
							}
					// Fails when the segments offer fewer non-dash slots than the plate has
					// characters.
					if(curpos != plate.Length)
						return false;
				}
				else if(platelen == 7)
				{
					int curpos = 0;
					foreach(PlateSegment s in Segments)
						for(int i = 0; i < s.Length; i++)
						{
							if(curpos >= plate.Length)
								return false;
							if(!MatchPosition(s.Type, plate[curpos]))
								return false;
							curpos++;
						}
					if(curpos != plate.Length)
						return false;
				}
				else return false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Repeats each segment's type character Length times, so a 2-'X' segment contributes "XX".
		/// With no segments the sample is empty.
		/// </summary>
		private string GetSamplePlate()
		{
			if(Segments != null)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				foreach(PlateSegment segment in Segments)
					for(int i = 0; i < segment.Length; i++)
						sb.Append(segment.Type);
				return sb.ToString();
			}
			return string.Empty;
		}

		private readonly RectangleF[] _charPositions;

		/// <summary>
		/// Chooses PlateType from the exact segment pattern, then adds one box per slot. Any
		/// pattern other than the known ones leaves PlateType unchanged, so no branch adds boxes.
		/// The result is then empty and RenderPlate draws no characters.
		/// </summary>
		private RectangleF[] GetCharPositions()
		{
			if(Segments != null)
			{

				int count = 0;
				List<RectangleF> result = new List<RectangleF>();
				// This 12.5-unit base offset is shared by every column formula below.
				float txtspace = MainTextSpacing - 2.5f;
				int curPosition = 0;


				if(Segments.Count == 4 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment('-') && Segments[3] == new PlateSegment(2, '9'))
				{
					PlateType = 11;
				}
				// The first type-11 check is independent of this chain. When it matches, every
				// test here fails, so 11 survives.
				if(Segments.Count == 4 && Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment('-') && Segments[3] == new PlateSegment(2, 'X'))
				{
					PlateType = 11;
				}
				else if(Segments.Count == 4 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment('-') && Segments[3] == new PlateSegment(2, 'X'))
				{
					PlateType = 12;
				}
				else if(Segments.Count == 4 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(1, '9') && Segments[2] == new PlateSegment(2, '9') && Segments[3] == new PlateSegment(1, 'X'))
				{
					PlateType = 18;
				}
				else if(Segments.Count == 4 && Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment(2, 'X') && Segments[3] == new PlateSegment(1, '9'))
				{
					PlateType = 19;
				}



				foreach(PlateSegment segment in Segments)
				{
					// Types 11 and 12 put the first segment on the top row from x 12.5 × 2.85 =
					// 35.625, giving 35.625 and 50.625. The count restarts at the second segment,
					// so the remaining segments fill the bottom row from x 12.5 in 15-unit steps
					// (12.5, 27.5, 42.5 and on).
					if(PlateType == 11 || PlateType == 12)
					{
						if(curPosition == 0)
						{
							for(int i = 0; i < segment.Length; i++)
							{

								result.Add(new RectangleF(new PointF((txtspace * 2.85f) + (MainTextSpacing * count), MainTextTopAlign), SymbolSize));
								count++;
							}
						}
						else if(curPosition == 1)
						{
							count = 0;
							for(int i = 0; i < segment.Length; i++)
							{

								result.Add(new RectangleF(new PointF(txtspace + (MainTextSpacing * count), SecondLineTopAlign), SymbolSize));
								count++;
							}
						}
						else if(curPosition == 2)
						{
							for(int i = 0; i < segment.Length; i++)
							{

								result.Add(new RectangleF(new PointF(txtspace + (MainTextSpacing * count), SecondLineTopAlign), SymbolSize));
								count++;
							}
						}
						else if(curPosition == 3)
						{
							for(int i = 0; i < segment.Length; i++)
							{

								result.Add(new RectangleF(new PointF(txtspace + (MainTextSpacing * count), SecondLineTopAlign), SymbolSize));
								count++;
							}
						}
					}
					// Types 18 and 19 put the first two segments on the top row from x 12.5 × 3.2
					// = 40, giving 40, 55 and 70. The count restarts at the third segment, so the
					// last two fill the bottom row from the same x, again 40, 55 and 70.
					if(PlateType == 18 || PlateType == 19)
					{
						if(curPosition == 0)
						{
							for(int i = 0; i < segment.Length; i++)
							{

								result.Add(new RectangleF(new PointF((txtspace * 3.2f) + (MainTextSpacing * count), MainTextTopAlign), SymbolSize));
								count++;
							}
						}
						else if(curPosition == 1)
						{
							for(int i = 0; i < segment.Length; i++)
							{

								result.Add(new RectangleF(new PointF((txtspace * 3.2f) + (MainTextSpacing * count), MainTextTopAlign), SymbolSize));
								count++;
							}
						}
						else if(curPosition == 2)
						{
							count = 0;
							for(int i = 0; i < segment.Length; i++)
							{

								result.Add(new RectangleF(new PointF((txtspace * 3.2f) + (MainTextSpacing * count), SecondLineTopAlign), SymbolSize));
								count++;
							}
						}
						else if(curPosition == 3)
						{
							for(int i = 0; i < segment.Length; i++)
							{

								result.Add(new RectangleF(new PointF((txtspace * 3.2f) + (MainTextSpacing * count), SecondLineTopAlign), SymbolSize));
								count++;
							}
						}
					}
					curPosition++;
				}
				return result.ToArray();
			}
			return Preallocated<RectangleF>.EmptyArray;
		}

		protected static void RenderBorderBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
		}

		protected static void RenderMainPartBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
		}

		/// <summary>
		/// A dash uses DashSize nudged 3 units right, a digit uses SymbolSize, and any other
		/// character the smaller LetterSize. A character with no glyph is skipped without drawing.
		/// </summary>
		protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
		{
			GraphicsPath glyph = GlyphFont.GetGlyph(c);
			if(glyph != null)
			{
				SizeF s;
				if(c == '-')
				{
					s = DashSize;
					pos.X += 3;
				}
				else
					s = char.IsNumber(c) ? SymbolSize : LetterSize;
				FillGlyph(g, b, glyph, s, pos);
			}
		}

		// нарисовать номера
		protected void RenderPlate(Graphics gx, String plate)
		{
			// Separators are stripped so only slot characters remain. Dash segments draw their own
			// '-' glyph instead of consuming plate text.
			plate = plate.Replace("-", "");
			plate = plate.Replace(" ", "");
			plate = plate.Replace("_", "");
			int curPlateIndex = 0;
			int curPositionIndex = 0;
			foreach(PlateSegment segment in Segments)
			{
				if(segment.Type == '-')
				{
					for(int i = 0; i < segment.Length; i++)
					{
						// The position index advances only while a box exists for it.
						if(_charPositions.Length > curPositionIndex)
							RenderGlyph(gx, ForegroundBrush, '-', _charPositions[curPositionIndex++]);
					}
				}
				else
				{
					for(int i = 0; i < segment.Length; i++)
					{
						// A slot always consumes its box, even when the plate has run out, so
						// later slots stay aligned. Plate characters beyond the last slot are
						// ignored.
						if(curPlateIndex < plate.Length && _charPositions.Length >= curPositionIndex + 1)
							RenderGlyph(gx, ForegroundBrush, plate[curPlateIndex++], _charPositions[curPositionIndex]);
						curPositionIndex++;
					}
				}
			}
		}

		/// <summary>
		/// With no border brush, the background brush fills the whole rounded rect and neither the
		/// flag nor the hologram is drawn. Otherwise the border brush fills the outer rect and the
		/// background fills the inner one inset by 1.2, which leaves a visible border ring.
		/// </summary>
		private void RenderBackground(Graphics gx)
		{
			if(BorderBrush != null)
			{
				RenderBorderBackground(gx, BorderBrush);
				RenderMainPartBackground(gx, BackgroundBrush);
				if(IsEuFlagPresent)
				{
					gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
					gx.FillPath(Brushes.White, FlagForegroundPath);
				}
				if(PlateType == 18 || PlateType == 19)
				{
					Bitmap hologram = NlStencilResources.SvgNlHologram.Value;
					// DrawImage at a point sizes the bitmap from its resolution, so 600 dpi fixes
					// the drawn size. This call changes the resolution on the bitmap obtained from
					// the resources.
					hologram.SetResolution(600, 600);
					gx.DrawImage(hologram, 26.2f, 41.2f);
				}
			}
			else
				RenderBorderBackground(gx, BackgroundBrush);
		}

		/// <summary>
		/// The caller's transform is saved and restored in finally, so it comes back even if
		/// rendering throws. The background is painted even for a null or empty plate.
		/// </summary>
		public override void Draw(Graphics gx, Rectangle targetRect, string plate)
		{
			FixPaintRect(ref targetRect);
			Matrix m = gx.Transform;
			gx.Transform = SetScale(targetRect);
			try
			{
				RenderBackground(gx);
				if(!String.IsNullOrEmpty(plate) && _charPositions != null)
					RenderPlate(gx, plate);
			}
			finally
			{
				gx.Transform = m;
			}
		}
	}
}
