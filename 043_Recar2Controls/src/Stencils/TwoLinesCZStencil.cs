/*
 * Draws a two-line plate layout and checks plate text against a list of segments, each a type char
 * ('-', '9' for a digit, 'X' for a letter) repeated Length times. The constructor copies brushes
 * and flags from the parameters and then derives the glyph rectangles and a sample pattern from
 * the segments; both stay fixed afterwards. Draw maps the 152×32 design space onto the target and
 * paints the border, the inner background and the optional EU flag. It then walks the segments,
 * placing each character of the stripped plate text into the next precomputed rectangle, and
 * restores the caller's transform.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils {
   internal class TwoLinesCzStencil : BaseTwoLinesCzStencil {
      private readonly RectangleF[] _charPositions;

      private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

      /// <summary>
      /// Left strip inset by BorderSize (1.2) so it sits inside the border; 29.6 is 32 minus both
      /// borders.
      /// </summary>
      private static readonly GraphicsPath[] FlagRects = {
         GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false, false, false)
      };

      private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

      /// <summary>
      /// Twelve 1-unit dots on a circle of radius 4 centred at (7.7, 10), starting at (11.7, 10),
      /// then two pies and a closed polyline below them; each CloseFigure keeps the following
      /// shapes as separate figures.
      /// </summary>
      private static GraphicsPath GetFlagForeground() {
         var gp = new GraphicsPath();
         for (var i = 0; i < 12; i++) {
            var x = (float)(7.7f + Math.Cos(Math.PI * 2 * i / 12.0) * 4);
            var y = (float)(10.0 + Math.Sin(Math.PI * 2 * i / 12.0) * 4);
            gp.AddEllipse(x - .5f, y - .5f, 1, 1);
         }

         gp.AddPie(2.15f, 18f, 6.2999997f, 7.6499996f, 55f, 250f);
         gp.AddPie(3.5f, 19.35f, 3.6f, 4.95f, 55f, 250f);
         gp.CloseFigure();
         gp.AddLines(new[] {
            new PointF(8.15f, 18f),
            new PointF(13.099999f, 18f),
            new PointF(13.099999f, 19.35f),
            new PointF(9.5f, 24.3f),
            new PointF(13.099999f, 24.3f),
            new PointF(13.099999f, 25.65f),
            new PointF(8.15f, 25.65f),
            new PointF(8.15f, 24.3f),
            new PointF(11.75f, 19.35f),
            new PointF(8.15f, 19.35f)
         });
         gp.CloseFigure();
         return gp;
      }

      public Brush BackgroundBrush { get; set; }

      public Brush ForegroundBrush { get; set; }

      public Brush BorderBrush { get; set; }

      public Color ForegroundColor { get; set; }

      protected bool IsEuFlagPresent { get; }

      protected bool IsUSAPlateSize { get; }

      protected int PlateType { get; set; }

      protected IReadOnlyList<PlateSegment> Segments { get; }

      public override string SamplePlate { get; }

      public TwoLinesCzStencil(CzStencilParameters parameters) {
         Verify.Argument.IsNotNull(parameters, nameof(parameters));
         // This is a reference comparison, so only the shared Brushes.White instance is replaced
         // by the light vertical gradient; another brush that also paints white is used as given.
         if (parameters.BackgroundBrush == Brushes.White) {
            var gr = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            BackgroundBrush = gr;
         } else {
            BackgroundBrush = parameters.BackgroundBrush;
         }
         ForegroundBrush = parameters.ForegroundBrush;
         BorderBrush = parameters.BorderBrush;
         IsEuFlagPresent = parameters.IsEuFlagPresent;
         Segments = parameters.Segments;
         IsUSAPlateSize = parameters.IsUSAPlateSize;
         // GetCharPositions reads Segments and IsUSAPlateSize and sets PlateType, so those
         // assignments must come first.
         _charPositions = GetCharPositions();
         SamplePlate = GetSamplePlate();
      }

      private static bool MatchPosition(char type, char plateSymbol) {
         // A '#' in the entered text matches any segment type; an unknown type char matches
         // nothing.
         if (plateSymbol == '#') {
            return true; // accept any input
         }

         return type switch {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false
         };
      }

      public override bool Validate(string plate) {
         if (Segments == null || plate == null) {
            return false;
         }

         // Six characters, or as many as the letter and digit positions, means the text was entered
         // without dashes, so dash segments are skipped and only letter and digit positions are
         // checked.
         if (plate.Length == 6 || plate.Length == SamplePlate.Replace("-", "").Length)
         {
            // Example: segments (1,'9'),(1,'X'),(4,'9') give the sample "9X9999", so "1A2345" is
            // checked digit, letter, then four digits.
            var x = 0;
            foreach (var s in Segments) {
               if (s.Type == '-') {
                  continue;
               }

               for (var c = 0; c < s.Length; c++) {
                  if (x >= plate.Length) {
                     return false;
                  }

                  if (!MatchPosition(s.Type, plate[x])) {
                     return false;
                  }

                  x++;
               }
            }

            // Running out of segments ends the check with success, even if characters remain in
            // the text.
            return true;
         }

         if (plate.Length == 8) // P-1XX111
         {
            // Here dash segments take part, so a '-' segment needs a literal '-' (or '#') at that
            // position.
            var x = 0;
            foreach (var s in Segments) {
               for (var c = 0; c < s.Length; c++) {
                  if (x >= plate.Length) {
                     return false;
                  }

                  if (!MatchPosition(s.Type, plate[x])) {
                     return false;
                  }

                  x++;
               }
            }

            // The text must be used up exactly; any characters left after the last segment fail.
            return x == plate.Length;
         }

         return false;
      }

      private string GetSamplePlate() {
         // Without segments the sample is empty, so its dash-free length is 0.
         if (Segments == null) {
            return string.Empty;
         }

         var sb = new StringBuilder();
         // Example: (1,'9'),(2,'X'),(4,'9') yields "9XX9999".
         foreach (var s in Segments) {
            for (var c = 0; c < s.Length; c++) {
               sb.Append(s.Type);
            }
         }

         return sb.ToString();
      }

      /// <summary>
      /// Rectangles are produced only for the two three-segment layouts recognised below; for any
      /// other PlateType the loop adds nothing and the result is an empty array.
      /// </summary>
      private RectangleF[] GetCharPositions() {
         if (Segments == null) {
            return Preallocated<RectangleF>.EmptyArray;
         }

         var n = 0;
         var ret = new List<RectangleF>();
         var textX = 21f;

         var linesCounter = 0;
         if (Segments.Count == 3) {
            if (Segments[0] == new PlateSegment(1, '9') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment(4 , '9')) {
               PlateType = (int)PlateTypeRef.P19X9999;
            } else if (Segments[0] == new PlateSegment(1, '9') && Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(4, '9') && !IsUSAPlateSize) {
               PlateType = (int)PlateTypeRef.P192X9999;
            }
         }

         // linesCounter counts segments, not lines: segments 0 and 1 share the first line and
         // segment 2 forms the second, where n restarts at 0.
         foreach (var s in Segments) {
            switch (PlateType) {
               case (int)PlateTypeRef.P19X9999: {
                     switch (linesCounter) {
                        case 0: {
                              for (var c = 0; c < s.Length; c++) {
                                 // textX * 1.8 = 37.8, so this layout's first line starts further
                                 // right than the other's (21).
                                 ret.Add(new RectangleF(new PointF(textX * 1.8f + 15f * n, MainTextTopAlign), SymbolSize));
                                 n++;
                              }

                              break;
                           }
                        case 1: {
                              for (var c = 0; c < s.Length; c++) {
                                 // n carries on from segment 0 with a 16-unit step: one leading
                                 // digit at 37.8 puts this letter at 53.8.
                                 ret.Add(new RectangleF(new PointF(textX * (float)1.8 + (float)16 * n, MainTextTopAlign), SymbolSize));
                                 n++;
                              }

                              break;
                           }
                        case 2: {
                              n = 0;
                              for (var c = 0; c < s.Length; c++) {
                                 ret.Add(new RectangleF(new PointF(textX + 15f * n, SecondLineTopAlign), SymbolSize));
                                 n++;
                              }

                              break;
                           }
                     }

                     break;
                  }
               case (int)PlateTypeRef.P192X9999: {
                     switch (linesCounter) {
                        case 0: {
                              for (var c = 0; c < s.Length; c++) {
                                 ret.Add(new RectangleF(new PointF(textX + 15f * n, MainTextTopAlign), SymbolSize));
                                 n++;
                              }

                              break;
                           }
                        case 1: {
                              for (var c = 0; c < s.Length; c++) {
                                 // Example: one digit at 21, then letters at 21 + 16 = 37 and 53.
                                 ret.Add(new RectangleF(new PointF(textX + 16 * n, MainTextTopAlign), SymbolSize));
                                 n++;
                              }

                              break;
                           }
                        case 2: {
                              n = 0;
                              for (var c = 0; c < s.Length; c++) {
                                 // The second line restarts at textX with a 15-unit step: 21, 36,
                                 // 51, 66 for four digits.
                                 ret.Add(new RectangleF(new PointF(textX + 15f * n, SecondLineTopAlign), SymbolSize));
                                 n++;
                              }

                              break;
                           }
                     }

                     break;
                  }
            }

            linesCounter++;
         }

         return ret.ToArray();
      }

      protected static void RenderBorderBackground(Graphics gx, Brush b) {
         FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
      }

      protected static void RenderMainPartBackground(Graphics gx, Brush b) {
         FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
      }

      protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
         // Characters that GlyphFont cannot supply are skipped.
         var path = GlyphFont.GetGlyph(c);
         if (path != null) {
            SizeF size;
            // Dashes use the wider DashSize and are nudged 3 units right; digits use SymbolSize,
            // and every other character uses LetterSize.
            if (c == '-') {
               size = DashSize;
               pos.X += 3f;
            } else {
               size = char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, path, size, pos);
         }
      }

      protected void RenderPlate(Graphics gx, string plate) {
         // After dashes, spaces and underscores are removed, the text holds only letter and digit
         // positions: c indexes it and y indexes _charPositions.
         plate = plate.Replace("-", "");
         plate = plate.Replace(" ", "");
         plate = plate.Replace("_", "");

         var c = 0;
         var y = 0;
         foreach (var seg in Segments) {
            // Dash segments draw a fixed dash and consume no input text.
            if (seg.Type == '-') {
               for (var i = 0; i < seg.Length; i++) {
                  RenderGlyph(gx, ForegroundBrush, '-', _charPositions[y++]);
               }
            } else {
               for (var i = 0; i < seg.Length; i++) {
                  // Text shorter than the pattern leaves the later positions blank, and the length
                  // check stops drawing when the layout produced fewer rectangles.
                  if (c < plate.Length) {
                     if (_charPositions.Length >= y + 1) {
                        RenderGlyph(gx, ForegroundBrush, plate[c++], _charPositions[y++]);
                     }
                  }
               }
            }
         }
      }

      private void RenderBackground(Graphics gx) {
         // With a border brush, the outer rounded shape takes the border colour and the inset part
         // the background, with the flag painted on top; without one, the background fills the
         // whole shape and no flag is drawn.
         if (BorderBrush != null) {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
            if (IsEuFlagPresent) {
               gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
               gx.FillPath(Brushes.White, FlagForegroundPath);
            }
         } else {
            RenderBorderBackground(gx, BackgroundBrush);
         }
      }

      public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
         // The rectangle is adjusted before SetScale derives the scale from its width.
         FixPaintRect(ref targetRect);

         var oldTransform = gx.Transform;
         gx.Transform = SetScale(targetRect);
         try {
            RenderBackground(gx);
            if (!string.IsNullOrEmpty(plate)) {
               if (_charPositions != null) {
                  RenderPlate(gx, plate);
               }
            }
         } finally {
            // Restored in finally so the caller's transform survives even if rendering throws.
            gx.Transform = oldTransform;
         }
      }
   }
}
