/*
 * Draws two-line KG plates in a 91.5 by 59 design space. The abstract base holds the layout
 * constants and maps that space onto a caller's rectangle. The implementation copies its settings
 * from KgStencilParameters and, once in the constructor, turns the segment list into glyph
 * rectangles and a sample pattern; Validate checks text against the same segments through
 * MatchPosition. Draw swaps in the scaling transform, paints background, border, region split and
 * flag, then places the plate characters one by one into the precomputed rectangles and restores
 * the caller's transform.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System;
using Dalledor.Framework;
using System.Text;

namespace Recar2.Controls.Stencils
{
   internal abstract class TwoLinesKgStencil : BasePlateControlStencil
   {
      protected const float DrawRegionWidth = 91.5f;
      protected const float DrawRegionHeight = 59f;
      protected const float OuterRoundingRadius = 2.5f;
      protected const float InnerRoundingRadius = 1.5f;
      protected const float BorderSize = 1.2f;
      protected const float MainPartWidth = 89.1f;
      protected const float MainPartWidthRegion = 27.45f;
      protected const float MainPartHeight = 56.6f;
      protected const float MainTextTopAlign = 5f;
      protected const float SmallTextTopAlign = 9f;
      protected const float MainTextNumberSpacing = 15f;
      protected const float MainTextSmallNumberSpacing = 12f;
      protected const float MainTextSymbolSpacing = 16f;
      protected const float RegionLeftOffset = 28.85f;
      protected const float SecondLineTopAlign = 32f;
      protected const float FlagLeftOffset = 8.2f;
      protected const float RegionHeight = 28.866f;
      protected const float RegionWidth = 61.479f;
      protected const float RegionTopOffset = 28.866f;

      /// <summary>
      /// 92 is the design width 91.5 rounded up to whole pixels; the constructor's gradient spans
      /// this rectangle.
      /// </summary>
      protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 92, 59);
      protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
      protected static readonly SizeF SymbolSize = new SizeF(13, 21);
      protected static readonly SizeF SymbolSmallSize = new SizeF(10, 14);
      protected static readonly SizeF DashSize = new SizeF(21, 17);

      protected TwoLinesKgStencil()
      {

      }

      /// <summary>
      /// This is the same mapping as the single-line base, but divided by 91.5: a rect 183 wide
      /// gives s = 2, so the design width 91.5 fills 183 pixels. rect.Height is not used.
      /// </summary>
      protected static Matrix SetScale(Rectangle rect)
      {
         float scale = rect.Width/DrawRegionWidth;
         Matrix result = new Matrix();

         if(rect.X != 0 || rect.Y != 0)
         {
            result.Translate(rect.X, rect.Y);
         }
         if(scale != 1) { result.Scale(scale, scale); }
         return result;
      }

      protected static void FixPaintRect(ref Rectangle targetRect)
      {
         FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
      }
   }

   internal class TwoLinesKgStencilImpl : TwoLinesKgStencil
   {
      public Brush BackgroundBrush { get; set; }
      public Brush ForegroundBrush { get; set; }
      public Brush BorderBrush { get; set; }
      public Color ForegroundColor { get; set; }
      public KgFlagType FlagType { get; set; }
      public bool IsRegionLine { get; set; }
      public bool IsRegionLineWithSeparator { get; set; }
      public SizeF LetterSize { get; set; }
      public bool IsTwoLinePlate { get; set; }
      public override string SamplePlate { get; }
      public IReadOnlyList<PlateSegment> Segments { get; set; }

      public TwoLinesKgStencilImpl(KgStencilParameters parameters)
      {
         Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));

         // == on Brush is a reference comparison, so only the Brushes.White object itself is
         // swapped for a vertical gradient, grey 251 at the top to 227 at the bottom over the
         // 59-unit height. Any other white brush is used as given.
         if (parameters.BackgroundBrush == Brushes.White)
         {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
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
         ForegroundColor = parameters.ForegroundColor;
         FlagType = parameters.FlagType;
         IsRegionLine = parameters.IsRegionLine;
         LetterSize = parameters.LetterSize;
         IsRegionLineWithSeparator = parameters.IsRegionLineWithSeparator;
         Segments = parameters.Segments;

         // Both calls read Segments and FlagType, so they must stay after the assignments above.
         // Their results are computed only here, so changing Segments or FlagType later through
         // the setters moves no glyphs and leaves SamplePlate as it was.
         _charPositions = GetCharPositions();
         SamplePlate = GetSamplePlate();
      }

      /// <summary>
      /// Builds two closed figures in design coordinates, about x 10 to 20 and y 48 to 54.5, below
      /// the big flag bitmap. RenderBackground fills this path with the foreground brush only when
      /// a region line is set. The path is built once into a static field and shared by all
      /// instances.
      /// </summary>
      private static GraphicsPath GetFlagForeground()
      {
         GraphicsPath gpFlagForeground = new GraphicsPath();

         gpFlagForeground.AddLines(new[]
         {
         new PointF(10f,48f),
         new PointF(11.14f,48f),
         new PointF(11.14f,50.28f),
         new PointF(11.33f,50.28f),
         new PointF(13.42f,48),
         new PointF(14.56f,48),
         new PointF(14.56f,48.19f),
         new PointF(12.356f,50.736f),
         new PointF(14.56f,54.27f),
         new PointF(14.56f,54.46f),
         new PointF(13.42f,54.46f),
         new PointF(11.558f,51.496f),
         new PointF(11.14f,51.99f),
         new PointF(11.14f,54.46f),
         new PointF(10f,54.46f),
         new PointF(10f,48f)
         });
         gpFlagForeground.CloseFigure();

         gpFlagForeground.AddArc(14.5f, 48f, 5.32f, 6.46f, -50f, -260f);
         gpFlagForeground.AddLines(new[]
         {
         new PointF(19.06f,50.23f),
         new PointF(17.16f,50.23f),
         new PointF(17.16f,51.37f),
         new PointF(18.11f, 51.37f)
         });
         gpFlagForeground.AddArc(15.45f, 49.14f, 3.42f, 4.18f, 65f, 245f);
         gpFlagForeground.CloseFigure();

         return gpFlagForeground;
      }

      private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
      private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

      private readonly RectangleF[] _charPositions;

      /// <summary>
      /// A '#' in the plate matches any segment type. Otherwise '9' accepts any Unicode numeric
      /// character via char.IsNumber, 'X' any Unicode letter and '-' only a dash, and an unknown
      /// type rejects everything.
      /// </summary>
      private static bool MatchPosition(char type, char plateSymbol)
      {
         if (plateSymbol == '#')
            return true;

         switch (type)
         {
            case '-':
               return plateSymbol == '-';

            case '9': //число
               return char.IsNumber(plateSymbol);

            case 'X': //буква
               return char.IsLetter(plateSymbol);

            default:
               return false;
         }
      }

      /// <summary>
      /// Accepts only plate text of length 6, 7 or 8; null text or null Segments also fail. With
      /// length 6, '-' segments are skipped and use no characters. With length 7 or 8, every
      /// segment is matched, dashes included. The result is true once every segment position has
      /// matched and no characters are left past the last segment.
      /// </summary>
      public override bool Validate(string plate)
      {
         if (Segments != null && plate != null)
         {
            // Example with segments (4,'9'),(3,'X'): "1234ABC" has length 7, every position
            // matches and i ends at 7, so the result is true. "1234AB" has length 6; i reaches 6
            // before the third letter, so false. "1234ABCD" has length 8 but i stops at 7, so
            // false.
            switch (plate.Length)
            {
               case 6:
                  {
                     int i = 0;
                     foreach (PlateSegment segment in Segments)
                     {
                        // Dash segments take no characters here, so six-character text matches a
                        // dashed layout written without its dashes.
                        if (segment.Type == '-')
                           continue;

                        for (int j = 0; j < segment.Length; j++)
                        {
                           if (i >= plate.Length)
                              return false;

                           if (!MatchPosition(segment.Type, plate[i]))
                              return false;

                           i++;
                        }
                     }

                     if (i != plate.Length)
                        return false;
                  }
                  return true;

               case 7:
               case 8:
                  {
                     int i = 0;
                     foreach (PlateSegment segment in Segments)
                     {
                        for (int j = 0; j < segment.Length; j++)
                        {
                           if (i >= plate.Length)
                              return false;

                           if (!MatchPosition(segment.Type, plate[i]))
                              return false;

                           i++;
                        }
                     }

                     if (i != plate.Length)
                        return false;
                  }
                  return true;

               default:
                  return false;
            }
         }

         return false;
      }

      //Перепись регистрационного знака (proper string) в трафарет для его воспроизведения
      private string GetSamplePlate()
      {
         // Each segment contributes its Type repeated Length times, so (4,'9'),(3,'X') gives
         // "9999XXX"; a null segment list gives an empty string.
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
      // *************КОНЕЦ. Перепись регистрационного знака в трафарет***************
      private RectangleF[] GetCharPositions()
      {
         if (Segments != null)
         {
            int number = 0;
            List<RectangleF> list = new List<RectangleF>();

            // This is the glyph start x when no small flag is set; with IsKgSmallFlag it becomes
            // 32.5. The layouts below use the offset both as a direct start and as a factor for
            // the second-line start, e.g. 5.5 * 6 = 33.
            const float RUS_KG_FLAG_WIDTH = 5.5f; //без флага н.з. старт=5.5

            float offset = RUS_KG_FLAG_WIDTH;
            if (FlagType == KgFlagType.IsKgSmallFlag)
            {
               offset = 32.5f;
            }

            int layout = 0;

            // The layout is picked by exact segment sequence. Any other count or sequence leaves
            // layout 0; the loop then adds nothing and an empty array is returned.
            switch (Segments.Count)
            {
               case 2:
                  if (Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(3, 'X'))
                  {
                     layout = 3;
                  }
                  else if (Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(2, 'X'))
                  {
                     layout = 4;
                  }
                  else if (Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(4, 'X'))
                  {
                     layout = 16;
                  }
                  break;

               case 3:
                  if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(2, 'X'))
                  {
                     layout = 11;
                  }
                  else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(3, 'X'))
                  {
                     layout = 17;
                  }
                  break;

               default:
                  break;
            }

            // a counts segments and picks which group of the layout the current segment fills.
            // Rectangles are appended in segment order, the order RenderPlate reads them.
            int a = 0;
            foreach (PlateSegment segment in Segments)
            {
               switch (layout)
               {
                  case 3:
                     switch (a)
                     {
                        case 0:
                           for (int k = 0; k < segment.Length; k++)
                           {
                              // Layout 3 (4 digits over 3 letters): the first line x = 6 + 9 + 15n
                              // gives 15, 30, 45, 60 at y 5. The second line at y 32 starts at 5.5
                              // * 6 = 33 and steps 16, giving 33, 49, 65.
                              list.Add(new RectangleF(new PointF(6f + 15f * number + 9f, 5f), SymbolSize));
                              number++;
                           }
                           break;
                        case 1:
                           number = 0;
                           for (int k = 0; k < segment.Length; k++)
                           {
                              list.Add(new RectangleF(new PointF(offset * 6f + 16f * number, 32f), SymbolSize));
                              number++;
                           }
                           break;
                        default:
                           break;
                     };
                     break;
                  case 4:
                     switch (a)
                     {
                        case 0:
                           for (int k = 0; k < segment.Length; k++)
                           {
                              list.Add(new RectangleF(new PointF(6f + 15f * number + 9f, 5f), SymbolSize));
                              number++;
                           }
                           break;
                        case 1:
                           number = 0;
                           for (int k = 0; k < segment.Length; k++)
                           {
                              // Layout 4 puts its two letters at 5.5 * 7.5 = 41.25 and 57.25; its
                              // digit line matches layout 3.
                              list.Add(new RectangleF(new PointF(offset * 7.5f + 16f * number, 32f), SymbolSize));
                              number++;
                           }
                           break;
                     }
                     break;
                  case 11:
                     switch (a)
                     {
                        case 0:
                           for (int k = 0; k < segment.Length; k++)
                           {
                              // Layout 11: the first two digits get the smaller 10 by 14 box at x
                              // 3.5 and 15.5.
                              list.Add(new RectangleF(new PointF(3.5f + 12f * number, 5f), SymbolSmallSize));
                              number++;
                           }
                           break;
                        case 1:
                           for (int k = 0; k < segment.Length; k++)
                           {
                              // number is not reset after the small pair, so with offset 5.5 the
                              // next three digits start at 5.5 + 15 * 2 = 35.5, then 50.5 and
                              // 65.5. The letters below start at 5.5 * 8 = 44, then 60.
                              list.Add(new RectangleF(new PointF(offset + 15f * number, 5f), SymbolSize));
                              number++;
                           }
                           break;
                        case 2:
                           number = 0;
                           for (int k = 0; k < segment.Length; k++)
                           {
                              list.Add(new RectangleF(new PointF(offset * 8f + 16f * number, 32f), SymbolSize));
                              number++;
                           }
                           break;
                     };
                     break;
                  case 16:
                     switch (a)
                     {
                        case 0:
                           for (int k = 0; k < segment.Length; k++)
                           {
                              // Layout 16: the digits sit at 16.2, 31.2, 46.2 and 61.2, and the
                              // four letters start at 5.5 * 2.5 = 13.75 and step 16 up to 61.75.
                              list.Add(new RectangleF(new PointF(7.2f + 15f * number + 9f, 5f), SymbolSize));
                              number++;
                           }
                           break;
                        case 1:
                           number = 0;
                           for (int k = 0; k < segment.Length; k++)
                           {
                              list.Add(new RectangleF(new PointF(offset * 2.5f + 16f * number, 32f), SymbolSize));
                              number++;
                           }
                           break;
                     };
                     break;
                  case 17:
                     switch (a)
                     {
                        case 0:
                           for (int k = 0; k < segment.Length; k++)
                           {
                              // Layout 17 follows layout 11 but puts the small pair at y 8 and x
                              // offset - 2 = 3.5 and 15.5. Its three letters start at 5.5 * 6.25 =
                              // 34.375.
                              list.Add(new RectangleF(new PointF(offset - 2f + 12f * number, 8f), SymbolSmallSize));
                              number++;
                           }
                           break;
                        case 1:
                           for (int k = 0; k < segment.Length; k++)
                           {
                              list.Add(new RectangleF(new PointF(offset + 15f * number, 5f), SymbolSize));
                              number++;
                           }
                           break;
                        case 2:
                           number = 0;
                           for (int k = 0; k < segment.Length; k++)
                           {
                              list.Add(new RectangleF(new PointF(offset * 6.25f + 16f * number, 32f), SymbolSize));
                              number++;
                           }
                           break;
                     };
                     break;
                  default:
                     break;
               }
               ++a;
            }
            return list.ToArray();
         }
         return Preallocated<RectangleF>.EmptyArray;
      }
      //***********КОНЕЦ. Расчёт отступов каждого glyph'а (символа) от начала н.з.************

      //Фон и рамка трафарета
      protected static void RenderBorderBackground(Graphics gx, Brush b)
      {
         //Рендер фона (рамки) трафарета
         FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius); //r=2.5f
      }

      //Рендер ВНУТР. основной (БЕЗ ЗОНЫ Р.) части н.з. страндартного фона (белого _или_ сплошного)
      protected static void RenderMainPartBackground(Graphics gx, Brush b)
      {
         // The inner area is inset by the 1.2 border on every side: 1.2 + 89.1 + 1.2 = 91.5 wide
         // and 1.2 + 56.6 + 1.2 = 59 high.
         FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
      }

      protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
      {
         // This is the left part of a split plate, from x 1.2 to 28.65.
         FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidthRegion, MainPartHeight), InnerRoundingRadius);
      }

      protected static void RenderRegionBackground(Graphics gx, Brush b)
      {
         // The region part starts at 28.85, leaving a 0.2-wide strip of border fill between the
         // parts. It ends at 28.85 + 61.479 = 90.329, inside the right border.
         FillRoundedRectangle(gx, b, new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight), InnerRoundingRadius);
      }

      protected void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
      {
         RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
      }

      //формирование Н.З. с простой рамкой и разделённым полем
      protected void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
      {
         // Order matters: each fill paints over the previous one, so the border goes first and
         // shows only around and between the two inner parts.
         RenderBorderBackground(gx, borderBrush);
         RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
         RenderRegionBackground(gx, regionBackgroundBrush);
      }

      protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
      {
         // When GlyphFont returns no path for the character, nothing is drawn and the position
         // stays empty.
         GraphicsPath gp = GlyphFont.GetGlyph(c);

         if (gp != null)
         {
            SizeF size;

            // Dashes use the wider 21 by 17 box and move 3 units right; digits use the fixed 13 by
            // 21 SymbolSize, and letters use the LetterSize taken from the parameters.
            if (c == '-')
            {
               size = DashSize;
               pos.X += 3;
            }
            else
            {
               size = char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, gp, size, pos);
         }
      }

      protected void RenderPlate(Graphics gx, string plate)
      {
         // Separators are stripped first, so "1234 ABC" and "1234-ABC" both become "1234ABC". k
         // walks this stripped text while n walks _charPositions.
         plate = plate.Replace("-", "");
         plate = plate.Replace(" ", "");
         plate = plate.Replace("_", "");

         int k = 0;
         int n = 0;

         foreach (PlateSegment segment in Segments)
         {
            if (segment.Type == '-')
            {
               for (int i = 0; i < segment.Length; i++)
               {
                  // Dash segments draw their own dash glyphs; they use up positions but no text
                  // characters.
                  RenderGlyph(gx, ForegroundBrush, '-', _charPositions[n++]);
               }
            }
            else
            {
               for (int i = 0; i < segment.Length; i++)
               {
                  // Short text leaves the trailing positions empty, and characters past the last
                  // position are ignored.
                  if ((k < plate.Length) && (_charPositions.Length >= n + 1))
                  {
                     RenderGlyph(gx, ForegroundBrush, plate[k++], _charPositions[n++]);
                  }
               }
            }
         }
      }

      private void RenderBackground(Graphics gx)
      {
         // With a border brush, the whole shape is filled with it first and the inner parts are
         // drawn over it. Without one, the background brush fills the whole rounded shape and no
         // border shows.
         if (BorderBrush != null)
         {
            RenderBorderBackground(gx, BorderBrush);

            if (IsRegionLine)
            {
               RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
            }
            else
            {
               RenderMainPartBackground(gx, BackgroundBrush);
            }
         }
         else
         {
            RenderBorderBackground(gx, BackgroundBrush);
         }

         //рендер флага н.з. (в 2 строки) 
         if (FlagType == KgFlagType.IsKgBigFlag)
         {
            Bitmap flagBackground = KgStencilResources.SvgKgBigFlag.Value;

            // With a region line, the flag foreground path is filled and the bitmap is drawn at
            // 690 by 650 dpi; otherwise it is drawn at 490 by 450 dpi. DrawImage(image, x, y)
            // sizes the image by its resolution, so the higher setting draws it smaller.
            // SetResolution changes the bitmap object returned by SvgKgBigFlag.Value and is set
            // again on every draw before use.
            if (IsRegionLine || IsRegionLineWithSeparator)
            {
               gx.FillPath(ForegroundBrush, FlagForegroundPath);
               flagBackground.SetResolution(690, 650);
               gx.DrawImage(flagBackground, 5.2f, 33.6f);
            }
            else
            {
               flagBackground.SetResolution(490, 450);
               gx.DrawImage(flagBackground, 4.2f, 33.6f);
            }
         }
      }

      // метод рисующий трафарет
      public override void Draw(Graphics gx, Rectangle targetRect, string plate)
      {
         // FixPaintRect gets the 91.5 / 59 ratio before SetScale derives the scale from
         // targetRect's width.
         FixPaintRect(ref targetRect);

         Matrix m = gx.Transform;
         // The caller's transform is replaced rather than combined, and it is restored in finally
         // even if rendering throws.
         gx.Transform = SetScale(targetRect);
         try
         {
            RenderBackground(gx);

            // Null or empty plate text draws the background only.
            if (!string.IsNullOrEmpty(plate) && (_charPositions != null))
            {
               RenderPlate(gx, plate); //регистрац. знак рисуем
            }
         }
         finally
         {
            gx.Transform = m;
         }
      }
   }
}
