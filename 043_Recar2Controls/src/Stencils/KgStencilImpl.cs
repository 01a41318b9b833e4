/*
 * Draws a plate stencil and checks plate text against a segment pattern. The constructor copies
 * settings from a KgStencilParameters. It then derives the sample text and a fixed table of
 * character rectangles from the segment list. Draw scales the graphics to the target rectangle and
 * paints the frame, background, optional flag block and region artwork. It then places each plate
 * character into the precomputed rectangles in segment order. Validate, GetCharPositions and
 * RenderPlate all walk the same Segments list, so the pattern, the rectangle table and the text
 * must agree in length and order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Drawing.Drawing2D;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
  internal class KgStencilImpl: BaseKgStencil
  {
    /// <summary>
    /// One rectangle per pattern position, in segment order. It is built once in the constructor
    /// and indexed by RenderPlate. It is empty when Segments is null or when the segment list
    /// matches none of the fixed layouts.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    /// <summary>
    /// A single rounded rectangle along the left edge, from 1.2 to 15.2 across. RenderBackground
    /// fills it red behind the small flag bitmap when IsFlagPresent is set.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects = new GraphicsPath[] {
      GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.5f), 1.5f, true, false, true, false),
    };

    /// <summary>
    /// Both paths are built once and shared by every instance. FlagForegroundPath is the FlagPath
    /// outline moved 8 units right: its first point is at 20 against 12, and its first arc starts
    /// at 26.5 against 18.5.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
    private static readonly GraphicsPath FlagPath = GetFlag();

    /// <summary>
    /// Builds two closed figures. The first is a polygon of straight segments. The second runs
    /// along an outer arc, through four connecting points, and back along a smaller inner arc
    /// before closing.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
      var result = new GraphicsPath();

      result.AddLines(new PointF[] {
        new PointF(20f, 19.2f),
        new PointF(21.5f, 19.2f),
        new PointF(21.5f, 22.2f),
        new PointF(21.75f, 22.2f),
        new PointF(24.5f, 19.2f),
        new PointF(26f, 19.2f),
        new PointF(26f, 19.45f),
        new PointF(23.1f, 22.8f),
        new PointF(26f, 27.45f),
        new PointF(26f, 27.7f),
        new PointF(24.5f, 27.7f),
        new PointF(22.05f, 23.8f),
        new PointF(21.5f, 24.45f),
        new PointF(21.5f, 27.7f),
        new PointF(20f, 27.7f),
        new PointF(20f, 19.2f),
      });
      // CloseFigure ends the polygon, so the following arc starts a new figure instead of being
      // joined to the polygon's last point.
      result.CloseFigure();
      result.AddArc(26.5f, 19.2f, 7, 8.5f, -50, -260);
      result.AddLines(new PointF[] { 
        new PointF(32.5f, 22.45f),
        new PointF(30f, 22.45f),
        new PointF(30f, 23.95f),
        new PointF(31.25f, 23.95f),
      });
      result.AddArc(27.75f, 20.7f, 4.5f, 5.5f, 65, 245);
      result.CloseFigure();

      return result;
    }

    /// <summary>
    /// Builds the same two figures as GetFlagForeground, placed 8 units further left.
    /// RenderBackground uses this path when the background is the shared yellow brush.
    /// </summary>
    private static GraphicsPath GetFlag()
    {
      var result = new GraphicsPath();

      result.AddLines(new PointF[] {
        new PointF(12f, 19.2f),
        new PointF(13.5f, 19.2f),
        new PointF(13.5f, 22.2f),
        new PointF(13.75f, 22.2f),
        new PointF(16.5f, 19.2f),
        new PointF(18f, 19.2f),
        new PointF(18f, 19.45f),
        new PointF(15.1f, 22.8f),
        new PointF(18f, 27.45f),
        new PointF(18f, 27.7f),
        new PointF(16.5f, 27.7f),
        new PointF(14.05f, 23.8f),
        new PointF(13.5f, 24.45f),
        new PointF(13.5f, 27.7f),
        new PointF(12f, 27.7f),
        new PointF(12f, 19.2f),
      });
      result.CloseFigure();
      result.AddArc(18.5f, 19.2f, 7f, 8.5f, -50, -260);
      result.AddLines(new PointF[] { 
        new PointF(24.5f, 22.45f),
        new PointF(22f, 22.45f),
        new PointF(22f, 23.95f),
        new PointF(23.25f, 23.95f),
      });
      result.AddArc(19.75f, 20.7f, 4.5f, 5.5f, 65, 245);
      result.CloseFigure();

      return result;
    }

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

    /// <summary>
    /// This list can be replaced after construction, but SamplePlate and _charPositions are
    /// computed once from the constructor's list. Validate and RenderPlate read the current list.
    /// </summary>
    public IReadOnlyList<PlateSegment> Segments { get; set; }

    protected bool IsFlagPresent { get; }

    public KgStencilImpl(KgStencilParameters parameters)
    {
      Verify.Argument.IsNotNull(parameters, nameof(parameters));
      // This is a reference comparison. Only the shared Brushes.White instance, which is the
      // KgStencilParameters default, is swapped for a vertical gradient over DefaultPaintRect. Any
      // other white brush is used as given.
      if (parameters.BackgroundBrush == Brushes.White)
      {
        BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(0xfb, 0xfb, 0xfb), Color.FromArgb(0xe3, 0xe3, 0xe3), LinearGradientMode.Vertical);
      }
      else
      {
        BackgroundBrush = parameters.BackgroundBrush;
      }
      ForegroundBrush = parameters.ForegroundBrush;
      BorderBrush = parameters.BorderBrush;
      IsFlagPresent = parameters.IsFlagPresent;
      LetterSize = parameters.LetterSize;
      Segments = parameters.Segments;
      // This must run after BackgroundBrush and Segments are assigned, because GetCharPositions
      // reads both. Layout 14 is chosen only when the background is
      // KgStencilParameters.BlueBackgroundBrush.
      _charPositions = GetCharPositions();
      FlagType = parameters.FlagType;
      SamplePlate = GetSamplePlate();
      IsRegionLine = parameters.IsRegionLine;
    }

    /// <summary>
    /// A '#' in the plate matches every pattern type, even an unknown one. Otherwise, '-' needs a
    /// literal dash, '9' needs a char.IsNumber character (which includes non-ASCII numerics), and
    /// 'X' needs a letter. Any other type matches nothing.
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
          return plateSymbol == '-';
        case '9':
          return char.IsNumber(plateSymbol);
        case 'X':
          return char.IsLetter(plateSymbol);
        default:
          return false;
      }
    }

    /// <summary>
    /// Input of any length is checked and must fill the pattern exactly; a null plate or null
    /// Segments returns false.
    /// </summary>
    public override bool Validate(string plate)
    {
      if (Segments != null && plate != null)
      {
        int len = plate.Length;
        switch (len)
        {
          // Other than eight characters: dash segments are skipped, so the text carries only
          // letters and digits.
          default:
            int pos = 0;
            foreach (var part in Segments)
            {
              if (part.Type != '-')
              {
                // Input shorter than the pattern fails here instead of indexing past the end.
                for (int i = 0; i < part.Length; i++)
                {
                  if (pos >= plate.Length)
                  {
                    return false;
                  }
                  if (!MatchPosition(part.Type, plate[pos]))
                  {
                    return false;
                  }

                  pos++;
                }
              }
            }
            // Input longer than the pattern fails here, because every segment has been consumed
            // while characters remain.
            return pos == plate.Length;
          // Exactly eight characters: every segment is checked, dashes included, so a dash segment
          // needs a literal '-' or '#'. Example: with a three-letter segment, a one-dash segment
          // and a four-digit segment, "ABC-1234" is checked here. "ABC1234" has seven characters,
          // so it takes the default path, which skips the dash.
          case 8:
            pos = 0;
            foreach (var part in Segments)
            {
              for (int i = 0; i < part.Length; i++)
              {
                if (pos >= plate.Length)
                {
                  return false;
                }
                if (!MatchPosition(part.Type, plate[pos]))
                {
                  return false;
                }

                pos++;
              }
            }
            return pos == plate.Length;
        }
      }
      return false;
    }

    /// <summary>
    /// Repeats each segment's Type Length times. For example, segments (2,'9'), (3,'9') and (3,'X')
    /// give "99999XXX". Returns an empty string when Segments is null.
    /// </summary>
    private string GetSamplePlate()
    {
      if (Segments != null)
      {
        StringBuilder sb = new StringBuilder();
        foreach (var part in Segments)
        {
          for (int i = 0; i < part.Length; i++)
          {
            sb.Append(part.Type);
          }
        }
        return sb.ToString();
      }
      return string.Empty;
    }

    private RectangleF[] GetCharPositions()
    {
      if (Segments == null)
      {
        return Preallocated<RectangleF>.EmptyArray;
      }

      // x counts characters across all segments and is never reset, so each layout's step term
      // keeps advancing from group to group. n is the segment index that selects the offset within
      // a layout.
      int x = 0;
      int n = 0;
      List<RectangleF> pos = new List<RectangleF>();
      float hAv = 19f;

      // The layout code is chosen by comparing the whole segment list with fixed patterns, and the
      // first branch that matches wins. It stays 0 when no pattern matches or the list has other
      // than two or three segments; in that case the loop below adds no rectangles.
      int t = 0;
      switch (Segments.Count)
      {
        case 3:
          if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(1, 'X')) t = 1;
          else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(2, 'X')) t = 2;
          else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(3, 'X')) t = 9;
          else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(2, 'X')) t = 10;
          else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(1, 'X')) t = 13;
          else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(3, '9')) t = 15;
          break;
        case 2:
          if (Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(2, 'X')) t = 5;
          else if (Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(2, 'X')) t = 6;
          else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(2, 'X')) t = 12;
          else if (Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(3, '9') && BackgroundBrush == KgStencilParameters.BlueBackgroundBrush) t = 14;
          else if (Segments[0] == new PlateSegment(4, 'X') && Segments[1] == new PlateSegment(4, '9')) t = 19;
          break;
      }

      // Each layout has one case per segment index. A segment whose index has no case adds no
      // rectangles, and neither does a layout code with no case.
      foreach (var part in Segments)
      {
        switch (t)
        {
          case 1:
          case 2:
            switch (n)
            {
              case 0:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv * 1 + 16 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 1:
                for (int i = 0; i < part.Length; i++)
                {
                  // Offsets such as hAv * InnerRoundingRadius use base-class radius constants as
                  // multipliers, so changing those radii also moves these characters.
                  pos.Add(new RectangleF(new PointF(hAv * InnerRoundingRadius + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 2:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv * 1.8f + 16 * x, 5), SymbolSize));
                  x++;
                }
                break;
            }
            break;
          case 5:
          case 6:
            switch (n)
            {
              case 0:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv * InnerRoundingRadius + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 1:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv * OuterRoundingRadius + 16 * x, 5), SymbolSize));
                  x++;
                }
                break;
            }
            break;
          // Trace for segments (2,'9'), (3,'9'), (3,'X'). The first two characters sit at
          // 19-11+11*x for x = 0 and 1, which gives 8 and 19, in the small size at y 4. The next
          // three sit at 19-3+15*x for x = 2 to 4, giving 46, 61 and 76. The last three sit at
          // 19+16*x for x = 5 to 7, giving 99, 115 and 131.
          case 9:
            switch (n)
            {
              case 0:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv - 11 + 11 * x, 4), SymbolSmallSize));
                  x++;
                }
                break;
              case 1:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv - 3 + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 2:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv + 16 * x, 5), SymbolSize));
                  x++;
                }
                break;
            }
            break;
          case 10:
            switch (n)
            {
              case 0:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv - 11 + 11 * x, 4), SymbolSmallSize));
                  x++;
                }
                break;
              case 1:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 2:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv + 16 * x, 5), SymbolSize));
                  x++;
                }
                break;
            }
            break;
          case 12:
            switch (n)
            {
              case 0:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 1:
                for (int i = 0; i < part.Length; i++)
                {
                  // The second group of layout 12 sits lower, at y 8, while the first group sits
                  // at y 5.
                  pos.Add(new RectangleF(new PointF(hAv * 4 + 16 * x, 8), SymbolSize));
                  x++;
                }
                break;
            }
            break;
          case 13:
            switch (n)
            {
              case 0:
                for (int i = 0; i < part.Length; i++)
                {
                  // Evaluates to 8 and 18.5 for x = 0 and 1, with the small size at y 4. The
                  // single character of the third group later lands at 19*1.6+16*6 = 126.4, at y
                  // 10.5.
                  pos.Add(new RectangleF(new PointF(hAv - 26 + 15 + 10.5f * x, 4), SymbolSmallSize));
                  x++;
                }
                break;
              case 1:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 2:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv * 1.6f + 16 * x, 10.5f), SymbolSmallSize));
                  x++;
                }
                break;
            }
            break;
          case 14:
            switch (n)
            {
              case 0:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv + 16 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 1:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv * 2 + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
            }
            break;
          case 15:
            switch (n)
            {
              case 0:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv + 16 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 1:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv * 1.7f + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 2:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv * OuterRoundingRadius + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
            }
            break;
          case 19:
            switch (n)
            {
              case 0:
                for (int i = 0; i < part.Length; i++)
                {
                  pos.Add(new RectangleF(new PointF(hAv + 16 * x, 5), SymbolSize));
                  x++;
                }
                break;
              case 1:
                for (int i = 0; i < part.Length; i++)
                {
                  // The second group starts at x = 4, so its first character is at 19+10+60 = 89.
                  // That leaves a 10-unit gap after the first group at 19, 35, 51 and 67.
                  pos.Add(new RectangleF(new PointF(hAv + 10 + 15 * x, 5), SymbolSize));
                  x++;
                }
                break;
            }
            break;
        }
        n++;
      }

      return pos.ToArray();
    }

    /// <summary>
    /// Fills the whole paint rectangle. The main and region parts are painted over it afterwards,
    /// so this brush stays visible only as the frame.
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
    /// The main part is only 38 units wide, which leaves room for the region section starting at
    /// RegionLeftOffset.
    /// </summary>
    protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
    {
      FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, 38f, MainPartHeight), InnerRoundingRadius);
    }

    protected static void RenderRegionBackground(Graphics gx, Brush b)
    {
      FillRoundedRectangle(gx, b, new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// Uses the same brush for the main part and the region part.
    /// </summary>
    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
    {
      RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
    }

    /// <summary>
    /// Order matters: the border is drawn first and both inner parts go over it, so the border
    /// shows only where the inner parts do not cover it.
    /// </summary>
    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
    {
      RenderBorderBackground(gx, borderBrush);
      RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
      RenderRegionBackground(gx, regionBackgroundBrush);
    }

    /// <summary>
    /// A character the glyph font lacks is skipped, but the caller has already used up its
    /// position. Dashes use DashSize shifted 3 units right. Because pos is a struct copy, the shift
    /// leaves _charPositions unchanged. Digits use SymbolSize and every other character uses
    /// LetterSize.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
      var chargp = GlyphFont.GetGlyph(c);
      if (chargp != null)
      {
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

        FillGlyph(g, b, chargp, size, pos);
      }
    }

    /// <summary>
    /// Separators are stripped, so the text carries only the characters for letter and digit
    /// segments. Dash segments draw their own '-' from the pattern. Example: "12 ABC" becomes
    /// "12ABC".
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
      plate = plate.Replace("-", "");
      plate = plate.Replace(" ", "");
      plate = plate.Replace("_", "");

      // j indexes the cleaned text and n indexes the rectangle table. n advances for pattern
      // dashes too, while j advances only when text is consumed.
      int j = 0;
      int n = 0;
      foreach (var part in Segments)
      {
        if (part.Type == '-')
        {
          for (int i = 0; i < part.Length; i++)
          {
            RenderGlyph(gx, ForegroundBrush, '-', _charPositions[n++]);
          }
        }
        else
        {
          for (int i = 0; i < part.Length; i++)
          {
            // Drawing stops when the text runs out or the table is shorter than the pattern. For
            // example, an unmatched layout gives an empty table, so no letters or digits are
            // drawn. Text beyond the pattern is ignored.
            if (j < plate.Length && _charPositions.Length >= n + 1)
            {
              RenderGlyph(gx, ForegroundBrush, plate[j++], _charPositions[n++]);
            }
          }
        }
      }
    }

    /// <summary>
    /// Each layer is drawn over the previous one in this order: background, flag block, region
    /// artwork, big flag.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
      // Without a border brush, the background fills the whole rectangle and no frame is drawn.
      if (BorderBrush != null)
      {
        RenderBorderBackground(gx, BorderBrush);
        if (IsRegionLine)
        {
          // Repaints the border, then draws the split main and region parts over it.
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
      if (IsFlagPresent)
      {
        var flag = KgStencilResources.SvgKgSmallFlag.Value;

        gx.FillPath(new SolidBrush(Color.FromArgb(0xe7, 0x12, 0x2c)), FlagRects[0]);

        // The cached Bitmap is shared, and other branches give it different resolutions, so its
        // resolution is set before every draw. DrawImage(image, x, y) sizes the image from that
        // resolution, so a higher value draws it smaller.
        flag.SetResolution(900, 900);
        gx.DrawImage(flag, 3.7f, 10.7f);
      }
      if (IsRegionLine)
      {
        // This is a reference comparison with the shared yellow brush. A yellow background gets
        // the outline at its left position and no bitmap. Any other background gets the outline
        // moved 8 units right, plus the big flag drawn at x 3.2.
        if (BackgroundBrush == KgStencilParameters.YellowBackgroundBrush)
        {
          gx.FillPath(ForegroundBrush, FlagPath);
        }
        else
        {
          gx.FillPath(ForegroundBrush, FlagForegroundPath);

          var flag = KgStencilResources.SvgKgBigFlag.Value;

          flag.SetResolution(900, 900);
          gx.DrawImage(flag, 3.2f, 19.2f);
        }
      }
      // With a region line, the big flag is drawn at the top left (2.2, 2.2) at 500x590. Otherwise
      // it is drawn at x 56.2 at 300x290, the lower resolution drawing it larger.
      if (FlagType == KgFlagType.IsKgBigFlag)
      {
        var flag = KgStencilResources.SvgKgBigFlag.Value;
        if (IsRegionLine)
        {
          flag.SetResolution(500, 590);
          gx.DrawImage(flag, 2.2f, 2.2f);
        }
        else
        {
          flag.SetResolution(300, 290);
          gx.DrawImage(flag, 56.2f, 2.2f);
        }
      }
    }

    /// <summary>
    /// FixPaintRect can adjust targetRect before SetScale builds the transform that maps stencil
    /// units onto it. The caller's transform is restored in finally, even if rendering throws. A
    /// null or empty plate draws only the background.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
      FixPaintRect(ref targetRect);
      var transform = gx.Transform;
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
        gx.Transform = transform;
      }
    }
  }
}
