/*
 * Draws plates in a fixed 152 by 32 coordinate space, optionally with a flag at the left, and
 * checks plate text against a pattern of segments. The constructor copies brushes and the segment
 * list from a parameter object, then derives a character rectangle for each pattern position and a
 * sample string from the same segments. Draw adjusts the target rectangle, installs a scaling
 * matrix, paints the border, the main area and the optional flag, then places the text glyphs into
 * the precomputed rectangles. Validate works separately from drawing, matching each text character
 * against its segment type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
  internal abstract class BaseGbStencil : BasePlateControlStencil
  {
    protected static readonly Rectangle DefaultPaintRect = new(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected const float DrawRegionWidth = 152;
    protected const float DrawRegionHeight = 32;
    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;
    protected const float MainPartWidth = 149.6f;
    protected const float MainPartHeight = 29.6f;
    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextSpacing = 15f;

    protected static readonly SizeF LetterSize = new(14.0f, 17.0f);
    protected static readonly SizeF SymbolSize = new(13.0f, 21.0f);
    protected static readonly SizeF DashSize = new(21.0f, 17.0f);

    /// <summary>
    /// Fills the flag foreground path over the flag's background strip.
    /// </summary>
    protected static readonly Brush YellowBrush = new SolidBrush(Color.FromArgb(245, 185, 1));

    protected BaseGbStencil() { }

    protected static Matrix SetScale(Rectangle rect)
    {
      var s = rect.Width/DrawRegionWidth;

      var m = new Matrix(/*m11*/ 1, /*m12*/ 0, /*m21*/ 0, /*m22*/ 1, /*dx*/ 0, /*dy*/ 0);

      if (rect.X != 0 || rect.Y != 0)
        m.Translate(rect.X, rect.Y);

      if (s != 1)
        m.Scale(s, s);

      return m;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
    {
      BasePlateControlStencil.FixPaintRect(ref targetRect, 4.75f);
    }
  }

  internal class BaseGbStencilImpl : BaseGbStencil
  {
    /// <summary>
    /// One rectangle per segment character, in segment order, built once in the constructor.
    /// RenderPlate takes them by a running index. The array is empty when Segments is null or the
    /// pattern isn't one of the classified shapes.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    #region Stuff ...
    /// <summary>
    /// A single rounded strip 14 wide and 29.6 high, starting just inside the 1.2 border at the
    /// left edge of the plate.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects =
    {
      GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, true, false)
    };

    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    // NOTE: The flag (part of the plate) consists of twelve stars that make the circle
    // and one semicircle dashed. So we'll create a separate path here that we'll
    // render using the yellow brush.

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// The upper part is twelve dots of diameter 1 spaced every 30 degrees on a radius-4 circle
    /// centred at (7.7, 10); e.g. i = 0 gives a centre of (11.7, 10) and i = 3 gives (7.7, 14).
    /// Below it, closed outlines built from arcs and line runs fill roughly y 18 to 25.5.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
      var path = new GraphicsPath();

      for (var i = 0; i < 12; ++i)
      {
        var starX = (float)(7.7f + Math.Cos(2 * Math.PI * i / 12) * 4.0);
        var starY = (float)(10.0 + Math.Sin(2 * Math.PI * i / 12) * 4.0);

        path.AddEllipse(starX - 0.5f, starY - 0.5f, 1.0f, 1.0f);
      }

      path.AddArc(2.0f, 18.0f, 6.16f, 7.48f, -50f, -260f);

      path.AddLines(new[]
      {
        new PointF(7.28f, 20.74f),
        new PointF(5.08f, 20.74f),
        new PointF(5.08f, 22.06f),
        new PointF(6.18f, 22.06f)
      });

      path.AddArc(3.1f, 19.32f, 3.96f, 4.84f, 65f, 245f);

      // Closing the figure ends this outline, so the next AddArc starts a separate shape instead
      // of being joined to it by a connecting line.
      path.CloseFigure();

      path.AddArc(9.42f, 18.132f, 3.96f, 4.18f, 53f, -148f);

      path.AddLines(new[]
      {
        new PointF(11.40f, 18.132f),
        new PointF(8.10f, 18.132f),
        new PointF(8.10f, 25.48f),
        new PointF(11.40f, 25.48f),
      });

      path.AddArc(9.42f, 21.30f, 3.96f, 4.18f, 97f, -148f);

      path.CloseFigure();

      path.AddLines(new[]
      {
        new PointF(10.74f, 19.32f),
        new PointF(9.20f, 19.32f),
        new PointF(9.20f, 21.30f),
        new PointF(10.74f, 21.30f),
      });

      path.AddArc(10.52f, 19.32f, 1.76f, 1.98f, 90f, -180f);

      path.CloseFigure();

      path.AddLines(new[]
      {
        new PointF(10.74f, 22.40f),
        new PointF(9.20f, 22.40f),
        new PointF(9.20f, 24.38f),
        new PointF(10.74f, 24.38f),
      });

      path.AddArc(10.52f, 22.40f, 1.76f, 1.98f, 90f, -180f);

      path.CloseFigure();

      return path;
    }
    #endregion

    public BaseGbStencilImpl(GbStencilParameters parameters)
    {
      Argument.IsNotNull(parameters, nameof(parameters));

      // This compares references, so only the shared Brushes.White instance is replaced. The
      // replacement is a near-white to light-grey diagonal gradient laid over the 152 by 32
      // drawing space, which Draw later scales onto the target.
      if (parameters.BackgroundBrush == Brushes.White)
      {
        BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
          Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.ForwardDiagonal);
      }
      else
      {
        BackgroundBrush = parameters.BackgroundBrush;
      }

      ForegroundBrush = parameters.ForegroundBrush;
      BorderBrush = parameters.BorderBrush;

      IsEuFlagPresent = parameters.IsEuFlagPresent;
      Segments = parameters.Segments;

      // This must run after Segments and IsEuFlagPresent are set, because the position layout is
      // chosen from both of them.
      _charPositions = GetCharPositions();

      SamplePlate = GetSamplePlate();
    }

    protected Brush BackgroundBrush { get; }
    protected Brush ForegroundBrush { get; }

    protected Brush BorderBrush { get; }

    protected bool IsEuFlagPresent { get; }
    protected IReadOnlyList<PlateSegment> Segments { get; }

    public override string SamplePlate { get; }

    /// <summary>
    /// A '#' in the text matches any segment type. Otherwise '-' needs a dash, '9' needs a digit
    /// and 'X' needs a letter. Any other type never matches; e.g. ('9', '7') is true and ('X', '7')
    /// is false.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
      if (plateSymbol == '#') return true;

      return type switch
      {
        '-' => plateSymbol == '-',
        '9' => char.IsNumber(plateSymbol),
        'X' => char.IsLetter(plateSymbol),
        _ => false
      };
    }

    /// <summary>
    /// With 8 characters, every segment position, separators included, must match in order; with
    /// any other length, separator segments are skipped and every other position must match. The
    /// text must fill the pattern exactly. A null plate or null Segments returns false.
    /// </summary>
    public override bool Validate(string plate)
    {
      if (Segments is not null && plate is not null)
      {
        switch (plate.Length)
        {
          // Example: with segments 2X, 2 of '9' and 3X, the text "AB12CDE" has length 7. The walk
          // consumes 2 + 2 + 3 = 7 characters, p ends at 7 and the text is accepted.
          default:
            var p = 0;

            foreach (var s in Segments)
            {
              if (s.Type == '-')
                continue;

              for (var i = 0; i < s.Length; ++i)
              {
                if (p >= plate.Length) return false;
                if (!MatchPosition(s.Type, plate[p])) return false;
                p++;
              }
            }

            if (p != plate.Length) return false;

            break;

          // Here separator segments also consume a text position. Example: with 2X, 2 of '9', 1 of
          // '-' and 3X, "AB12-CDE" fills all 8 positions and is accepted.
          case 8:
            var c = 0;

            foreach (var s in Segments)
            {
              for (var i = 0; i < s.Length; ++i)
              {
                if (c >= plate.Length) return false;
                if (!MatchPosition(s.Type, plate[c])) return false;
                c++;
              }
            }

            if (c != plate.Length) return false;

            break;
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Each type character is repeated for its segment length; e.g. 2X, 2 of '9' and 3X gives
    /// "XX99XXX". Null Segments gives an empty string.
    /// </summary>
    private string GetSamplePlate()
    {
      if (Segments is not null)
      {
        var result = new StringBuilder();

        foreach (var s in Segments)
        {
          for (var i = 0; i < s.Length; ++i)
            result.Append(s.Type);
        }

        return result.ToString();
      }

      return string.Empty;
    }

    private RectangleF[] GetCharPositions()
    {
      if (Segments is not null)
      {
        var symbolIndex = 0;
        var charPositions = new List<RectangleF>();
        var x = 25f;
        var type = 0;
        var index = 0;

        #region Search for the right plate type (my own classification)
        // Only three-segment patterns of these shapes get a nonzero type. Type 6 (1X, 2 of '9',
        // 3X) is chosen whether or not the flag is present. Any other pattern keeps type 0, and
        // the loop below then adds no positions.
        if (Segments.Count == 3)
        {
          if (Segments[0] == new PlateSegment(2, 'X') &&
              Segments[1] == new PlateSegment(2, '9') &&
              Segments[2] == new PlateSegment(3, 'X') &&
              IsEuFlagPresent)
          {
            type = 1;
          }
          else if (Segments[0] == new PlateSegment(2, 'X') &&
                   Segments[1] == new PlateSegment(2, '9') &&
                   Segments[2] == new PlateSegment(3, 'X') &&
                   !IsEuFlagPresent)
          {
            type = 4;
          }
          else if (Segments[0] == new PlateSegment(1, 'X') &&
                   Segments[1] == new PlateSegment(3, '9') &&
                   Segments[2] == new PlateSegment(3, 'X') &&
                   !IsEuFlagPresent)
          {
            type = 3;
          }
          else if (Segments[0] == new PlateSegment(1, 'X') &&
                   Segments[1] == new PlateSegment(3, '9') &&
                   Segments[2] == new PlateSegment(3, 'X') &&
                   IsEuFlagPresent)
          {
            type = 5;
          }
          else if (Segments[0] == new PlateSegment(1, 'X') &&
                   Segments[1] == new PlateSegment(2, '9') &&
                   Segments[2] == new PlateSegment(3, 'X'))
          {
            type = 6;
          }
          else if (Segments[0] == new PlateSegment(1, 'X') &&
                   Segments[1] == new PlateSegment(1, '9') &&
                   Segments[2] == new PlateSegment(3, 'X') &&
                   !IsEuFlagPresent)
          {
            type = 7;
          }
          else if (Segments[0] == new PlateSegment(1, 'X') &&
                   Segments[1] == new PlateSegment(1, '9') &&
                   Segments[2] == new PlateSegment(3, 'X') &&
                   IsEuFlagPresent)
          {
            type = 8;
          }
        }
        #endregion

        // Each left edge is x times a factor plus 15 times symbolIndex. Because symbolIndex keeps
        // counting across segments, characters within a group stay 15 apart, and a larger factor
        // on a later segment opens a gap before that segment.
        foreach (var s in Segments)
        {
          #region Horrible mess below, but required to calculate the letter positions properly
          switch (type)
          {
            case 1:
            case 3:
            case 4:
            case 5:
            {
              switch (index)
              {
                case 0:
                  for (var i = 0; i < s.Length; ++i)
                  {
                    // Every rectangle's top is at 5.5 and its size is SymbolSize, 13 by 21.
                    // RenderGlyph later chooses the real glyph size.
                    charPositions.Add(new RectangleF(new PointF(x + (MainTextSpacing * symbolIndex), MainTextTopAlign), SymbolSize));
                    symbolIndex++;
                  }
                  break;

                case 1:
                  for (var i = 0; i < s.Length; ++i)
                  {
                    charPositions.Add(new RectangleF(new PointF(x + (MainTextSpacing * symbolIndex), MainTextTopAlign), SymbolSize));
                    symbolIndex++;
                  }
                  break;

                case 2:
                  for (var i = 0; i < s.Length; ++i)
                  {
                    // For types 1, 3, 4 and 5 the third segment uses a factor of 1.5. Example for
                    // type 1 (2X, 2 of '9', 3X): the first four characters sit at 25, 40, 55 and
                    // 70. The third segment starts at 37.5 + 60 = 97.5, then 112.5 and 127.5, so
                    // its gap is 27.5 rather than 15.
                    charPositions.Add(new RectangleF(new PointF(x * InnerRoundingRadius + (MainTextSpacing * symbolIndex), MainTextTopAlign), SymbolSize));
                    symbolIndex++;
                  }
                  break;
              }
            } break;

            case 6:
            {
              switch (index)
              {
                case 0:
                  for (var i = 0; i < s.Length; ++i)
                  {
                    // The factor is 1.2, so the base is 30. For 1X, 2 of '9', 3X the first three
                    // characters sit at 30, 45 and 60.
                    charPositions.Add(new RectangleF(new PointF(x * BorderSize + (MainTextSpacing * symbolIndex), MainTextTopAlign), SymbolSize));
                    symbolIndex++;
                  }
                  break;

                case 1:
                  for (var i = 0; i < s.Length; ++i)
                  {
                    charPositions.Add(new RectangleF(new PointF(x * BorderSize + (MainTextSpacing * symbolIndex), MainTextTopAlign), SymbolSize));
                    symbolIndex++;
                  }
                  break;

                case 2:
                  for (var i = 0; i < s.Length; ++i)
                  {
                    // With 1.8 the base is 45. The third segment starts at 45 + 45 = 90, then 105
                    // and 120.
                    charPositions.Add(new RectangleF(new PointF(x * 1.8f + (MainTextSpacing * symbolIndex), MainTextTopAlign), SymbolSize));
                    symbolIndex++;
                  }
                  break;
              }
            } break;

            case 7:
            case 8:
            {
              switch (index)
              {
                case 0:
                  for (var i = 0; i < s.Length; ++i)
                  {
                    // The factor is 1.6, so the base is 40. For 1X, 1 of '9', 3X the first two
                    // characters sit at 40 and 55.
                    charPositions.Add(new RectangleF(new PointF(x * 1.6f + (MainTextSpacing * symbolIndex), MainTextTopAlign), SymbolSize));
                    symbolIndex++;
                  }
                  break;

                case 1:
                  for (var i = 0; i < s.Length; ++i)
                  {
                    charPositions.Add(new RectangleF(new PointF(x * 1.6f + (MainTextSpacing * symbolIndex), MainTextTopAlign), SymbolSize));
                    symbolIndex++;
                  }
                  break;

                case 2:
                  for (var i = 0; i < s.Length; ++i)
                  {
                    // With 2.2 the base is 55. The third segment starts at 55 + 30 = 85, then 100
                    // and 115.
                    charPositions.Add(new RectangleF(new PointF(x * 2.2f + (MainTextSpacing * symbolIndex), MainTextTopAlign), SymbolSize));
                    symbolIndex++;
                  }
                  break;
              }
            } break;
          }
          #endregion

          index++;
        }

        return charPositions.ToArray();
      }

      return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the whole 152 by 32 region with a 2.5 corner radius.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
      FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// The main area starts 1.2 in from the edge. Its 149.6 by 29.6 size ends at 150.8 by 30.8,
    /// which leaves an even 1.2 rim on every side.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
      FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// When GlyphFont has no glyph for the character, nothing is drawn. Digits are drawn at 13 by
    /// 21, letters at 14 by 17, and dashes at 21 by 17 shifted 3 units right. pos is a struct
    /// passed by value, so the shift does not change the stored position.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
      var p = GlyphFont.GetGlyph(c);

      if (p is not null)
      {
        SizeF s;

        if (c == '-')
        {
          // IMPORTANT: The dash symbol is wider and the position
          // must be slightly adjusted to stay within the "frame".

          s = DashSize;
          pos.X += 3.0f;
        }
        else
        {
          s = char.IsNumber(c) ? SymbolSize : LetterSize;
        }

        FillGlyph(g, b, p, s, pos);
      }
    }

    /// <summary>
    /// Dashes, spaces and underscores are removed from the text first, so only pattern characters
    /// are consumed. Separator segments always draw their dashes. Other segments take text
    /// characters in order, each into the next position. Surplus characters are ignored and short
    /// text leaves the remaining positions blank.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
      plate = plate.Replace("-", "");
      plate = plate.Replace(" ", "");
      plate = plate.Replace("_", "");

      var i = 0;
      var j = 0;

      foreach (var s in Segments)
      {
        if (s.Type == '-')
        {
          #region Output the separator symbols

          // IMPORTANT: Note that the separators are always displayed, even
          // if the plate is empty or incomplete. We may use different calculations
          // here to position the separators to avoid confusion, but for GB/GE plate
          // type that is actually not a problem.

          for (var k = 0; k < s.Length; ++k)
            RenderGlyph(gx, ForegroundBrush, '-', _charPositions[j++]);

          #endregion
        }
        else
        {
          #region Output character components of the plate from the position string
          for (var k = 0; k < s.Length; ++k)
          {
            // When the position array is used up, for example when it is empty for an unclassified
            // pattern, the remaining characters are not drawn.
            if (i < plate.Length && _charPositions.Length >= j + 1)
              RenderGlyph(gx, ForegroundBrush, plate[i++], _charPositions[j++]);
          }
          #endregion
        }
      }
    }

    private void RenderBackground(Graphics gx)
    {
      // NOTE: The background is the border (the same color as the blue
      // flag in the left or the yellow border in modern plates).

      if (BorderBrush is not null)
      {
        // Filling the main area over the full border fill leaves a 1.2 rim in the border colour.
        // Without a border brush, the whole plate takes the background colour.
        RenderBorderBackground(gx, BorderBrush);
        RenderMainPartBackground(gx, BackgroundBrush);
      }
      else
      {
        RenderBorderBackground(gx, BackgroundBrush);
      }

      // The flag is painted after the main area, so it sits on top of it at the left edge.
      if (IsEuFlagPresent)
      {
        gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
        gx.FillPath(YellowBrush, FlagForegroundPath);
      }
    }

    /// <summary>
    /// The caller's transform is saved and restored in finally, so the Graphics object does not
    /// keep the stencil's scaling, even when rendering throws.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
      FixPaintRect(ref targetRect);

      var oldMatrix = gx.Transform;

      gx.Transform = SetScale(targetRect);

      try
      {
        RenderBackground(gx);

        // A null or empty text draws only the background and flag.
        if (!string.IsNullOrEmpty(plate) && _charPositions is not null)
        {
          RenderPlate(gx, plate);
        }
      }
      finally
      {
        gx.Transform = oldMatrix;
      }
    }
  }
}
