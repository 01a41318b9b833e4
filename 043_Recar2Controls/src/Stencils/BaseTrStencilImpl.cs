/*
 * Draws a plate built from typed segments. The constructor copies brushes, the flag setting and
 * the segments from TrStencilParameters, then precomputes one glyph rectangle per character
 * position and a sample string. Validate checks text against the segment types. Draw installs the
 * scaling transform, paints the border, main part and optional flag, then puts the cleaned plate
 * text into the precomputed rectangles, restoring the caller's transform afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;

namespace Recar2.Controls.Stencils
{
	internal class BaseTrStencilImpl : BaseTrStencil
	{
		private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
		private static readonly GraphicsPath[] FlagRects =
		{
			GetRoundedRectangle(new RectangleF(BorderSize, BorderSize, 12f + 2f, MainPartHeight), InnerRoundingRadius, true, false, true, false),
		};
		private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

		/// <summary>
		/// Design-space rectangles in display order, one per position; empty when the segments are
		/// not one of the recognised layouts.
		/// </summary>
		private readonly RectangleF[] _charPositions;

		/// <summary>
		/// Twelve dots spaced 30° apart on a radius-4 circle centred at (7.7, 10); m = 0 gives a
		/// dot centred at (11.7, 10). Three closed outlines below the ring are then built from
		/// lines and arcs.
		/// </summary>
		private static GraphicsPath GetFlagForeground()
		{
			var path = new GraphicsPath();
			for (var m = 0; m < 12; m++)
			{
				var p0x = (float)(7.7f + Math.Cos(2 * Math.PI * m / 12) * 4); // circle with 12 vertices
				var p0y = (float)(10f + Math.Sin(2 * Math.PI * m / 12) * 4); // circle with 12 vertices
				path.AddEllipse(p0x - 0.5f, p0y - 0.5f, 1f, 1f);
			}
			path.AddLines(new[]
			{
				new PointF(2.5f, 19f),
				new PointF(7.23f, 19f),
				new PointF(7.23f, 20.29f),
				new PointF(5.51f, 20.29f),

				new PointF(5.51f, 26.31f),
				new PointF(4.2200003f, 26.31f),
				new PointF(4.2200003f, 20.29f),

				new PointF(2.5f, 20.29f),
				new PointF(2.5f, 19f)
			});
			// Closing here makes the following arc start a new figure instead of joining the
			// previous outline.
			path.CloseFigure();
			path.AddArc(8.55f, 19f, 4.3f, 4.3f, 90, -180);
			path.AddLines(new[]
			{
				new PointF(8.12f, 19f),
				new PointF(8.12f, 26.31f),
				new PointF(9.41f, 26.31f),
				new PointF(9.41f, 23.30f),
				new PointF(10.055f, 23.30f),
				new PointF(11.56f, 26.31f),
				new PointF(12.85f, 26.31f),
				new PointF(11.345f, 23.30f)
			});
			path.CloseFigure();
			path.AddArc(9.84f, 20.29f, 1.7200003f, 1.7200003f, 90, -180);
			path.AddLines(new[]
			{
				new PointF(9.41f, 20.29f),
				new PointF(9.41f, 22.009998f)
			});
			path.CloseFigure();

			return path;
		}

		protected Brush BackgroundBrush { get; set; }
		protected Brush ForegroundBrush { get; set; }
		protected Brush BorderBrush { get; set; }
		protected Boolean IsEuFlagPresent { get; set; }
		protected IReadOnlyList<PlateSegment> Segments { get; set; }

		public override string SamplePlate { get; }

		public BaseTrStencilImpl(TrStencilParameters parameters)
		{
			Argument.IsNotNull(parameters, nameof(parameters));

			// This compares by reference, so only the shared Brushes.White instance, which is the
			// parameters default, is swapped for a light vertical gradient; any other white brush
			// keeps a flat fill.
			if (parameters.BackgroundBrush == Brushes.White)
			{
				BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, 
					Color.FromArgb(251, 251, 251), 
					Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
			}
			else
			{
				BackgroundBrush = parameters.BackgroundBrush;
			}

			ForegroundBrush = parameters.ForegroundBrush;

			BorderBrush = parameters.BorderBrush;

			IsEuFlagPresent = parameters.IsEuFlagPresent;

			Segments = parameters.Segments;

			// Segments must already be assigned, because both calls below read it.
			_charPositions = GetCharPositions();

			SamplePlate = GetSamplePlate();
		}

		/// <summary>
		/// A '#' in the plate matches any segment type; an unknown type character matches nothing.
		/// </summary>
		private static Boolean MatchPosition(Char type, Char plateSymbol)
		{
			if (plateSymbol == '#') return true;
			switch (type)
			{
				case '-': return plateSymbol == '-';
				case '9': return Char.IsNumber(plateSymbol);
				case 'X': return Char.IsLetter(plateSymbol);
				default: return false;
			}
		}

		/// <summary>
		/// Only lengths 7 and 8 are accepted. A 7-character plate is checked against the non-dash
		/// segments only. An 8-character plate is checked against every segment, dashes included.
		/// Null segments or null text return false.
		/// </summary>
		public override Boolean Validate(String plate)
		{
			if (Segments != null)
			{
				if (plate != null)
				{
					var plateLength = plate.Length;
					switch (plateLength)
					{
						// Example: with segments 2×'9', 2×'X', 3×'9', "34AB123" walks seven
						// positions that all match and returns true.
						case 7:
							{
								var pos = 0;
								foreach (var curSegment in Segments.Where(ps => ps.Type != '-'))
								{
									for (var j = 0; j < curSegment.Length; ++j)
									{
										if (pos >= plate.Length) return false;
										if (!MatchPosition(curSegment.Type, plate[pos]))
											return false;
										++pos;
									}
								}
							}
							break;
						case 8:
							{
								var pos = 0;
								foreach (var curSegment in Segments)
								{
									for (var j = 0; j < curSegment.Length; ++j)
									{
										if (pos >= plate.Length) return false;
										if (!MatchPosition(curSegment.Type, plate[pos]))
											return false;
										++pos;
									}
								}
								// With those same segments the total is 7, so an 8-character plate
								// ends with pos = 7 and is rejected here.
								if (pos != plate.Length) return false;
							}
							break;
						default: return false;
					}
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Repeats each segment's type character Length times, so 2×'9', 2×'X', 3×'9' gives
		/// "99XX999"; null segments give an empty string.
		/// </summary>
		private String GetSamplePlate()
		{
			if (Segments != null)
			{
				var builder = new StringBuilder();
				foreach (var curSegment in Segments)
				{
					for (var j = 0; j < curSegment.Length; ++j)
					{
						builder.Append(curSegment.Type);
					}
				}
				return builder.ToString();
			}
			return String.Empty;
		}

		/// <summary>
		/// Picks per-segment start factors by matching the exact segment list; for any other list
		/// no factors are set, no rectangles are added and the result is empty.
		/// </summary>
		private RectangleF[] GetCharPositions()
		{
			if (Segments != null)
			{
				var nextCharNum = 0;
				var resultList = new List<RectangleF>();
				const float colFirstChar = 17f;
				
				var currPlateNum = 0;

				var curSegmentNum = 0;

				if (Segments.Count == 3 &&
					Segments[0] == new PlateSegment(2, '9') &&
					Segments[1] == new PlateSegment(2, 'X') &&
					Segments[2] == new PlateSegment(3, '9'))
				{
					currPlateNum = 1;
				}
				else
					if (Segments.Count == 3 &&
					Segments[0] == new PlateSegment(2, '9') &&
					Segments[1] == new PlateSegment(3, 'X') &&
					Segments[2] == new PlateSegment(2, '9'))
				{
					currPlateNum = 2;
				}
				else
					if (Segments.Count == 3 &&
					Segments[0] == new PlateSegment(2, '9') &&
					Segments[1] == new PlateSegment(3, 'X') &&
					Segments[2] == new PlateSegment(2, '9'))
				{
					currPlateNum = 3;
				}
				else
					if (Segments.Count == 3 &&
					Segments[0] == new PlateSegment(2, '9') &&
					Segments[1] == new PlateSegment(2, 'X') &&
					Segments[2] == new PlateSegment(4, '9'))
				{
					currPlateNum = 4;
				}
				else
					if (Segments.Count == 3 &&
					Segments[0] == new PlateSegment(2, '9') &&
					Segments[1] == new PlateSegment(1, 'X') &&
					Segments[2] == new PlateSegment(4, '9'))
				{
					currPlateNum = 5;
				}

				// segment start multipliers of the first char column
				float[] segmentFactors = null;
				if (currPlateNum == 1 || currPlateNum == 2 || currPlateNum == 3 || currPlateNum == 5)
				{
					segmentFactors = new[] { 1f, 1.5f, 2.3f };
				}
				else if (currPlateNum == 4)
				{
					segmentFactors = new[] { 1f, 1.3f, 1.7f };
				}

				foreach (var curSegment in Segments)
				{
					if (segmentFactors != null && curSegmentNum < segmentFactors.Length)
					{
						// The x coordinate is the segment start plus 15 × a count that runs across
						// all segments. With factors 1, 1.5, 2.3 the starts are 17, 25.5 and 39.1,
						// giving x = 17, 32 | 55.5, 70.5 | 99.1, 114.1, 129.1.
						var segmentStart = colFirstChar * segmentFactors[curSegmentNum];
						for (var j = 0; j < curSegment.Length; ++j)
						{
							resultList.Add(new RectangleF(new PointF(segmentStart + MainTextNumberSpacing * nextCharNum, MainTextTopAlign), SymbolSize));
							++nextCharNum;
						}
					}

					++curSegmentNum;
				}
				return resultList.ToArray();
			}
			return Preallocated<RectangleF>.EmptyArray;
		}

		protected static void RenderBorderBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
		}

		protected static void RenderMainPartBackground(Graphics gx, Brush b)
		{
			FillRoundedRectangle(gx, b, 
				new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), 
				InnerRoundingRadius);
		}

		/// <summary>
		/// A character with no glyph draws nothing. Dashes use the wider DashSize and move 3 to the
		/// right; pos is a struct copy, so the stored rectangle is not changed. Digits use
		/// SymbolSize and everything else uses LetterSize.
		/// </summary>
		protected static void RenderGlyph(Graphics g, Brush b, Char c, RectangleF pos)
		{
			var glyph = GlyphFont.GetGlyph(c);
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
					size = Char.IsNumber(c) ? SymbolSize : LetterSize;
				}

				FillGlyph(g, b, glyph, size, pos);
			}
		}

		/// <summary>
		/// Dash segments always draw '-' and use up a position without reading the text. Other
		/// segments take text characters in order while both text and positions remain, and any
		/// extra text is ignored.
		/// </summary>
		protected void RenderPlate(Graphics gx, String plate)
		{
			// выделяем наиболее значимые символы из полного набора
			plate = plate.Replace("-", "");
			plate = plate.Replace(" ", "");
			plate = plate.Replace("_", "");

			var plateCharNum = 0;
			var positionIndex = 0;
			foreach (var curSegment in Segments)
			{
				if (curSegment.Type == '-')
				{
					for (var j = 0; j < curSegment.Length; ++j)
					{
						RenderGlyph(gx, ForegroundBrush, '-', _charPositions[positionIndex++]);
					}
				}
				else
				{
					for (var j = 0; j < curSegment.Length; ++j)
					{
						if (plateCharNum < plate.Length && _charPositions.Length >= (positionIndex + 1))
						{
							RenderGlyph(gx, ForegroundBrush, plate[plateCharNum++], _charPositions[positionIndex++]);
						}
					}
				}
			}
		}

		/// <summary>
		/// With no border brush, the background fills the whole outer rectangle and no border ring
		/// appears.
		/// </summary>
		private void RenderBackground(Graphics gx)
		{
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
				gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
				gx.FillPath(Brushes.White, FlagForegroundPath);
			}
		}

		public override void Draw(Graphics gx, Rectangle targetRect, String plate)
		{
			FixPaintRect(ref targetRect);

			// The old transform is restored in finally, so the caller's Graphics is left as it was
			// even if rendering throws.
			var oldTx = gx.Transform;
			gx.Transform = SetScale(targetRect);

			try
			{
				RenderBackground(gx);

				if (!String.IsNullOrEmpty(plate) && _charPositions != null)
				{
					RenderPlate(gx, plate);
				}
			}
			finally
			{
				gx.Transform = oldTx;
			}
		}
	}
}
