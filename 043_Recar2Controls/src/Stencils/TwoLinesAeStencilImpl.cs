/*
 * Draws and validates a two-line plate stencil built from AeStencilParameters. The constructor
 * copies the parameters. GetCharPositions then classifies the segment layout into a PlateType code
 * and computes one rectangle per character, and GetSamplePlate builds a pattern string; both
 * depend on Segments being set first. Draw installs a scaling transform and paints the border,
 * inner area, optional red band and flag images through RenderBackground. RenderPlate then places
 * the text glyphs into the precomputed rectangles, choosing per-character colours for some plate
 * types. Validate checks text against segment types independently of drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Verify;
using Button = System.Windows.Forms.Button;
using TextBox = System.Windows.Forms.TextBox;

namespace Recar2.Controls.Stencils
{
	/// <summary>
	/// Реализация избражения контрола для дубайских номерных знаков.
	/// </summary>
	internal class TwoLinesAeStencilImpl : TwoLinesAeStencil
	{
		#region Properties

		/// <summary>
		/// One rectangle per drawn character in segment order, computed once in the constructor.
		/// RenderPlate reads it with a running index, so its order must follow the order of
		/// Segments.
		/// </summary>
		private readonly RectangleF[] _charPositions;

		/// <summary>
		/// Фон.
		/// </summary>
		public Brush BackgroundBrush { get; set; }

		/// <summary>
		/// Предний план.
		/// </summary>
		public Brush ForegroundBrush { get; set; }

		/// <summary>
		/// Рамка.
		/// </summary>
		public Brush BorderBrush { get; set; }

		/// <summary>
		/// Символы переднего плана.
		/// </summary>
		public Color ForegroundColor { get; set; }

		/// <summary>
		/// Тип флага, определяющий отображаемые изображения.
		/// </summary>
		public AeFlagType FlagType { get; set; }

		/// <summary>
		/// Флаг. Используется ли красная полоса с надписями.
		/// </summary>
		public bool IsRegionLine { get; set; }

		/// <summary>
		/// Флаг. Используется ли TwoLinePlate.
		/// </summary>

		public bool IsTwoLinePlate { get; set; }

		/// <summary>
		/// Код типа заполнения номерного знака.
		/// </summary>
		public int PlateType { get; set; }

		/// <summary>
		/// Пример корректного номерного знака. Используется для отображения в форме со списком номерных знаков.
		/// </summary>
		public override string SamplePlate { get; }

		/// <summary>
		/// Список сегментов. Используется для отображения в форме со списком номерных знаков.
		/// </summary>
		public IReadOnlyList<PlateSegment> Segments { get; set; }

		#endregion

		#region Constructor

		public TwoLinesAeStencilImpl(AeStencilParameters parameters)
		{
			Argument.IsNotNull(parameters, nameof(parameters));
			// The reference comparison with Brushes.White swaps the plain white default for a
			// light diagonal gradient over the default paint rectangle; any other brush is used as
			// given.
			if (parameters.BackgroundBrush == Brushes.White)
			{
				BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227),
					LinearGradientMode.BackwardDiagonal);
			}
			else
			{
				BackgroundBrush = parameters.BackgroundBrush;
			}

			ForegroundBrush = parameters.ForegroundBrush;
			BorderBrush = parameters.BorderBrush;
			ForegroundColor = parameters.ForegroundColor;
			IsRegionLine = parameters.IsRegionLine;
			Segments = parameters.Segments;
			FlagType = parameters.FlagType;

			// Segments must be assigned before these calls, since both read it. GetCharPositions
			// also sets PlateType, which RenderPlate uses later.
			_charPositions = GetCharPositions();
			SamplePlate = GetSamplePlate();
		}

		#endregion

		#region Methods

		/// <summary>
		/// A '#' in the text matches any segment type. Otherwise '9' needs a digit, 'X' a letter
		/// and '-' a literal dash, and any other type character matches nothing.
		/// </summary>
		private static bool MatchPosition(char type, char plateSymbol)
		{
			if (plateSymbol == '#')
			{
				return true;
			}

			switch (type)
			{
				case '-':
					{
						return plateSymbol == '-';
					}

				case '9':
					{
						return char.IsNumber(plateSymbol);
					}

				case 'X':
					{
						return char.IsLetter(plateSymbol);
					}
			}

			return false;
		}

		/// <summary>
		/// For length 8 every segment, dashes included, must line up with the text; for any other
		/// length dash segments are skipped, so the text is expected without dashes. Either way the
		/// text must fill the segments exactly.
		/// </summary>
		public override bool Validate(string plate)
		{
			// Null segments or null text always fail. Example: segments (1 'X', 5 '9') with text
			// "A12345" take the default branch, which checks A as a letter and then five digits;
			// index ends at 6, equal to the length, so the result is true. With "A1234", index
			// reaches 5 inside the digit segment and the result is false.
			if (Segments != null && plate != null)
			{
				var length = plate.Length;
				switch (length)
				{
					default:
						{
							int index = 0;
							foreach (var segment in Segments)
							{
								if (segment.Type == '-')
								{
									continue;
								}

								for (int segIndex = 0; segIndex < segment.Length; segIndex++)
								{
									if (index >= plate.Length)
									{
										return false;
									}

									bool match = MatchPosition(segment.Type, plate[index]);
									if (!match)
									{
										return false;
									}

									index++;
								}
							}
							if (index != plate.Length)
							{
								return false;
							}
						}
						break;
					case 8:
						{
							int curIndex = 0;
							foreach (var segment in Segments)
							{
								for (int curSegIndex = 0; curSegIndex < segment.Length; curSegIndex++)
								{
									if (curIndex >= plate.Length)
									{
										return false;
									}

									bool match = MatchPosition(segment.Type, plate[curIndex]);
									if (!match)
									{
										return false;
									}

									curIndex++;
								}
							}
							if (curIndex != plate.Length)
							{
								return false;
							}
						}
						break;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Repeats each segment's type character Length times, so segments (1 'X', 5 '9') give
		/// "X99999". Null Segments give an empty string.
		/// </summary>
		private string GetSamplePlate()
		{
			if (Segments != null)
			{
				var sb = new StringBuilder();
				foreach (var segment in Segments)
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
			if (Segments != null)
			{
				var index = 0;
				var result = new List<RectangleF>();
				var charSpacing = 5.5f;
				int firstSegment = 0;

				// Only one- or two-segment layouts equal to one of these exact PlateSegment values
				// get a PlateType code. Any other layout leaves PlateType at 0, and the position
				// switch below then adds no rectangles for it.
				switch (Segments.Count)
				{
					case 1:
						if (Segments[0] == new PlateSegment(5, '9'))
						{
							PlateType = 12;
						}

						break;
					case 2:
						if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(5, '9'))
						{
							PlateType = 4;
						}
						else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9'))
						{
							PlateType = 5;
						}
						else if (Segments[0] == new PlateSegment(1, '9') && Segments[1] == new PlateSegment(5, '9'))
						{
							PlateType = 9;
						}
						else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(5, '9'))
						{
							PlateType = 10;
						}
						else if (Segments[0] == new PlateSegment(1, '9') && Segments[1] == new PlateSegment(4, '9'))
						{
							PlateType = 11;
						}

						break;
				}

				// firstSegment counts segments, so case 0 lays out the first segment and case 1
				// the second. Types 4 and 5 use a single row at y 3 and keep index running. For
				// type 4 the letter sits at 1.2 + 9 = 10.2, and the five digits start at 5.5·4 +
				// 15·1 = 37, then 52, 67, 82 and 97.
				foreach (var segment in Segments)
				{
					switch (PlateType)
					{
						case 4:
							switch (firstSegment)
							{
								case 0:
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(BorderSize + 16f * index + 9f, 3f), SymbolSize));
										index++;
									}

									break;
								case 1:
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(charSpacing * 4f + 15f * index, 3f), SymbolSize));
										index++;
									}

									break;
							}

							break;
						case 5:
							switch (firstSegment)
							{
								case 0:
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(BorderSize + 16f * index + 9f, 3f), SymbolSize));
										index++;
									}

									break;
								case 1:
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(charSpacing * 5.5f + 15f * index, 3f), SymbolSize));
										index++;

									}

									break;
							}

							break;
						// Types 9, 10 and 11 draw the first segment in small symbols near the top
						// (y 3 or 4). They reset index for the second segment, which forms the
						// lower row at y 29. For type 9 the lower digits sit at 24.75, 39.75,
						// 54.75 and so on.
						case 9:
							switch (firstSegment)
							{

								case 0:
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(charSpacing * 10f + 15f * index, 4f), SmallSymbolSize));
										index++;
									}

									break;
								case 1:
									index = 0;
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(charSpacing * 4.5f + 15f * index, 29f), SymbolSize));
										index++;
									}

									break;
							}

							break;
						case 10:
							switch (firstSegment)
							{
								case 0:
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(charSpacing * 8.5f + 15f * index, 4f), SmallSymbolSize));
										index++;
									}

									break;
								case 1:
									index = 0;
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(charSpacing * 4.5f + 15f * index, 29f), SymbolSize));
										index++;
									}

									break;
							}

							break;
						case 11:
							switch (firstSegment)
							{
								case 0:
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(charSpacing * 10f + 15f * index, 3f), SmallSymbolSize));
										index++;
									}

									break;
								case 1:
									index = 0;
									for (int i = 0; i < segment.Length; i++)
									{
										result.Add(new RectangleF(new PointF(charSpacing * 5.5f + 15f * index, 29f), SymbolSize));
										index++;
									}

									break;
							}

							break;
						// Type 12 is a single five-digit segment on one row, starting at 5.5·7 =
						// 38.5 with a step of 15.
						case 12:
							for (int i = 0; i < segment.Length; i++)
							{
								result.Add(new RectangleF(new PointF(charSpacing * 7f + 15f * index, 3f), SymbolSize));
								index++;
							}

							break;
					}

					firstSegment++;
				}

				return result.ToArray();
			}

			return Preallocated<RectangleF>.EmptyArray;
		}

		/// <summary>
		/// Fills the whole default paint rectangle with the outer radius. RenderMainPartBackground
		/// then covers it inset by BorderSize, leaving that margin as the visible border.
		/// </summary>
		protected static void RenderBorderBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
		}

		protected static void RenderMainPartBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
		}

		/// <summary>
		/// Characters with no outline in GlyphFont are skipped without drawing. A dash is drawn at
		/// DashSize and nudged 3 units right; digits use SymbolSize and every other character uses
		/// LetterSize.
		/// </summary>
		protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
		{
			var path = GlyphFont.GetGlyph(c);
			if (path == null)
			{
				return;
			}

			SizeF size;
			if (c == '-')
			{
				size = DashSize;
				pos.X += 3;
			}
			else
			{
				size = char.IsNumber(c) ? SymbolSize : LetterSize;
			}

			FillGlyph(g, b, path, size, pos);
		}

		protected void RenderPlate(Graphics gx, string plate)
		{
			// Separators are stripped so that text characters map one-to-one onto the non-dash
			// segments. Dash segments draw their own '-' glyphs and take positions but consume no
			// text.
			plate = plate.Replace("-", "");
			plate = plate.Replace(" ", "");
			plate = plate.Replace("_", "");

			var index = 0;
			var indexPosition = 0;
			foreach (var segment in Segments)
			{
				if (segment.Type == '-')
				{
					for (var i = 0; i < segment.Length; i++)
					{
						RenderGlyph(gx, ForegroundBrush, '-', _charPositions[indexPosition++]);
					}

					continue;
				}

				// index walks the stripped text and indexPosition walks _charPositions. The guards
				// stop drawing when either runs out, so short text leaves trailing positions empty
				// and extra text is ignored.
				switch (PlateType)
				{
					// Type 10 draws the first two characters with a white brush and the rest in
					// black by reassigning ForegroundBrush before each glyph. Types 9 and 11 do
					// the same for only the first character.
					case 10:
						for (var i = 0; i < segment.Length; i++)
						{
							if (index == 0 || index == 1)
							{
								if (index < plate.Length && _charPositions.Length >= indexPosition + 1)
								{
									ForegroundBrush = Brushes.White;
									RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[indexPosition++]);
								}
							}
							else
							{
								if (index < plate.Length && _charPositions.Length >= indexPosition + 1)
								{
									ForegroundBrush = Brushes.Black;
									RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[indexPosition++]);
								}
							}
						}

						break;
					case 9:
					case 11:
						for (var i = 0; i < segment.Length; i++)
						{
							if (index == 0)
							{
								if (index < plate.Length && _charPositions.Length >= indexPosition + 1)
								{
									ForegroundBrush = Brushes.White;
									RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[indexPosition++]);
								}
							}
							else
							{
								if (index < plate.Length && _charPositions.Length >= indexPosition + 1)
								{
									ForegroundBrush = Brushes.Black;
									RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[indexPosition++]);
								}
							}
						}

						break;
					default:
					{
						for (var i = 0; i < segment.Length; i++)
						{
							if (index < plate.Length && _charPositions.Length >= indexPosition + 1)
							{
								RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[indexPosition++]);
							}
						}
					}
						break;
				}
			}
		}

		/// <summary>
		/// Without a border brush, only the outer rounded shape is filled with the background.
		/// Otherwise the border and inner area are filled first, and then the optional top band and
		/// the images chosen by FlagType are drawn over them in that order.
		/// </summary>
		private void RenderBackground(Graphics gx)
		{
			if (BorderBrush != null)
			{
				RenderBorderBackground(gx, BorderBrush);
				RenderMainPartBackground(gx, BackgroundBrush);
				if (IsRegionLine)
				{
					gx.FillPath(Brushes.Black, Separator[0]);
					gx.FillPath(Brushes.Red, RedBackgroundRegion[0]);
					 
					var image = AeStencilResources.SvgForegroundWhiteSymbolAD.Value;
					// DrawImage at a point sizes the bitmap from its resolution, so setting 200 or
					// 300 dpi fixes how large each image appears in plate units.
					image.SetResolution(200, 200);
					gx.DrawImage(image, 7.2f, 2.7f);

					var image1 = AeStencilResources.ForegroundWhiteSymbolUAE.Value;
					image1.SetResolution(200, 200);
					gx.DrawImage(image1, 81.2f, 2.7f);
				}
			 
				if (FlagType == AeFlagType.IsForegroundBlackSymbol || FlagType == AeFlagType.IsForegroundBlackDubai)
				{
					var image = AeStencilResources.SvgForegroundBlackDubai.Value;
					image.SetResolution(300, 300);
					gx.DrawImage(image, 11.2f, 41.2f);

					var image1 = AeStencilResources.SvgForegroundBlackSymbol.Value;
					image1.SetResolution(300, 300);
					gx.DrawImage(image1, 66.2f, 41.2f);
				}

				if (FlagType == AeFlagType.IsExport)
				{
					var image1 = AeStencilResources.SvgExportSymbol.Value;
					image1.SetResolution(300, 300);
					gx.DrawImage(image1, 4.2f, 3.2f);

					var image = AeStencilResources.SvgForegroundWhiteDubai.Value;
					image.SetResolution(300, 300);
					gx.DrawImage(image, 11.2f, 41.2f);

					var image2 = AeStencilResources.SvgForegroundWhiteSymbol.Value;
					image2.SetResolution(300, 300);
					gx.DrawImage(image2, 66.2f, 41.2f);
				}
			}
			else
			{
				RenderBorderBackground(gx, BackgroundBrush);
			}
		}

		#endregion

		#region IPlateControl Members

		/// <summary>
		/// The caller's transform is saved and restored in finally, so this plate's scaling does
		/// not carry into later drawing, even if rendering throws. Text is drawn only when it is
		/// non-empty.
		/// </summary>
		public override void Draw(Graphics gx, Rectangle targetRect, string plate)
		{
			FixPaintRect(ref targetRect);
			var m = gx.Transform;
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
				gx.Transform = m;
			}
		}
		#endregion

		#region Common Images

		// Flag
		private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
		/// <summary>
		/// A strip 2 units tall at y 20, just below the red band, which spans y 2 to 20. Both paths
		/// are built once and shared by all instances.
		/// </summary>
		private static readonly GraphicsPath[] Separator = new[]
		{
			GetRoundedRectangle(new RectangleF(1.2f, 20f, 117.6f,2f), 1.5f, false, false, false, false)
		};

		private static readonly GraphicsPath[] RedBackgroundRegion = new[]
		{
			GetRoundedRectangle(new RectangleF(2f, 2f, 115.6f,18f), 1.5f, true, true, true, true)
		};
		#endregion
	}
}
