/*
 * Draws a two-segment AE licence plate and checks typed plate text against a segment pattern. The
 * constructor copies brushes, letter size and segments from the parameters, then derives the glyph
 * rectangles and the sample pattern string from the segments. Validate and GetSamplePlate read the
 * same segment list. Draw sets a scaling transform, paints the background (border, main part, an
 * optional region part and optional flag images), and then places the plate's characters into the
 * precomputed rectangles through RenderPlate and RenderGlyph.
 */
namespace Recar2.Controls.Stencils
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Text;

  using Dalledor;
  using Dalledor.Framework;

  internal class BaseAeStencilImpl : BaseAeStencil
  {
    private static readonly GraphicsPath[] FlagRects =
    {
      GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.5f), 1.5f, true, false, true, false)
    };

    private readonly RectangleF[] _charPositions;

    public BaseAeStencilImpl(AeStencilParameters parameters)
    {
      Verify.Argument.IsNotNull(parameters, nameof(parameters));

      // This is a reference comparison: only the Brushes.White instance itself is replaced by a
      // vertical light-grey gradient over DefaultPaintRect, and any other brush is kept as given.
      if (parameters.BackgroundBrush == Brushes.White)
      {
        BackgroundBrush = new LinearGradientBrush(
          DefaultPaintRect,
          Color.FromArgb(251, 251, 251),
          Color.FromArgb(227, 227, 227),
          LinearGradientMode.Vertical);
      }
      else
      {
        BackgroundBrush = parameters.BackgroundBrush;
      }

      this.ForegroundBrush = parameters.ForegroundBrush;
      this.BorderBrush = parameters.BorderBrush;
      this.LetterSize = parameters.LetterSize;
      // Segments must be assigned before GetCharPositions and GetSamplePlate run, because both
      // read it; with null segments they yield an empty array and an empty string.
      this.Segments = parameters.Segments;
      _charPositions = this.GetCharPositions();

      this.SamplePlate = this.GetSamplePlate();

      this.IsRegionLine = parameters.IsRegionLine;
      this.FlagType = parameters.FlagType;
    }

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public AeFlagType FlagType { get; set; }

    public bool IsRegionLine { get; set; }

    public SizeF LetterSize { get; set; }

    public bool IsTwoLinePlate { get; set; }

    public override string SamplePlate { get; }

    public IReadOnlyList<PlateSegment> Segments { get; set; }

    /// <summary>
    /// A '#' in the plate text matches any segment type. Otherwise '9' needs a digit, 'X' a letter
    /// and '-' a literal dash, and an unknown type never matches; for example ('9', '7') is true
    /// and ('X', '7') is false.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
      if (plateSymbol == '#')
      {
        return true;
      }

      return type switch
      {
        '-' => plateSymbol == '-',
        '9' => char.IsNumber(plateSymbol),
        'X' => char.IsLetter(plateSymbol),
        _ => false,
      };
    }

    /// <summary>
    /// Input must fill the segments exactly; null input or null segments give false.
    /// </summary>
    public override bool Validate(string plate)
    {
      // Input of length 0 gives false unless no segment needs a non-dash character.
      if (this.Segments != null && plate != null)
      {
        switch (plate.Length)
        {
          // For any length but 8 the '-' segments are skipped, so the plate is typed without
          // separators; the other segments must add up to the plate's length.
          default:
            // i is the read position in the plate; it must end exactly at the plate's length, so
            // extra trailing characters fail. For example, with segments (1,'X'),(5,'9'), "A12345"
            // reads six characters and passes, while "A123456" stops at 6 of 7 and fails.
            int i = 0;

            foreach (var seg in this.Segments)
            {
              if (seg.Type != '-')
              {
                for (var j = 0; j < seg.Length; j++)
                {
                  if (i >= plate.Length)
                  {
                    return false;
                  }

                  if (!MatchPosition(seg.Type, plate[i]))
                  {
                    return false;
                  }

                  i++;
                }
              }
            }

            if (i != plate.Length)
            {
              return false;
            }

            break;

          // At length 8 every segment, dashes included, consumes characters, so a dash segment
          // requires '-' (or '#') at its position; with (2,'X'),(1,'-'),(5,'9'), "AB-12345"
          // passes.
          case 8:
            i = 0;
            foreach (var seg in this.Segments)
            {
              for (var j = 0; j < seg.Length; j++)
              {
                if (i >= plate.Length)
                {
                  return false;
                }

                if (!MatchPosition(seg.Type, plate[i]))
                {
                  return false;
                }

                i++;
              }
            }

            if (i != plate.Length)
            {
              return false;
            }

            break;
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Repeats each segment's type character Length times; for example, (1,'X'),(5,'9') gives
    /// "X99999".
    /// </summary>
    private string GetSamplePlate()
    {
      if (this.Segments != null)
      {
        StringBuilder sb = new ();

        foreach (PlateSegment seg in this.Segments)
        {
          for (var i = 0; i < seg.Length; i++)
          {
            sb.Append(seg.Type);
          }
        }

        return sb.ToString();
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Only a two-segment list matching one of six fixed layouts gets rectangles. Any other list
    /// leaves plate at 0, falls to the default branch and yields an empty array. Each rectangle has
    /// y = 5 and size SymbolSize.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
      if (this.Segments != null)
      {
        var i = 0;
        var positionList = new List<RectangleF>();

        var leftSpace = 10f;

        var plate = 0;

        if (this.Segments.Count == 2)
        {
          // The segments are compared with == against new instances, so PlateSegment's equality
          // operator decides which layout matches.
          if (this.Segments[0] == new PlateSegment(1, 'X') && this.Segments[1] == new PlateSegment(5, '9'))
          {
            plate = 1;
          }
          else if (this.Segments[0] == new PlateSegment(1, 'X') && this.Segments[1] == new PlateSegment(4, '9'))
          {
            plate = 2;
          }
          else if (this.Segments[0] == new PlateSegment(1, 'X') && this.Segments[1] == new PlateSegment(3, '9'))
          {
            plate = 3;
          }
          else if (this.Segments[0] == new PlateSegment(1, '9') && this.Segments[1] == new PlateSegment(5, '9'))
          {
            plate = 6;
          }
          else if (this.Segments[0] == new PlateSegment(2, '9') && this.Segments[1] == new PlateSegment(5, '9'))
          {
            plate = 7;
          }
          else if (this.Segments[0] == new PlateSegment(1, '9') && this.Segments[1] == new PlateSegment(4, '9'))
          {
            plate = 8;
          }
        }

        var index = 0;

        foreach (var seg in this.Segments)
        {
          switch (plate)
          {
            // First aligment X99999
            case 1:
              // i is not reset between segments, so the second segment's x includes the first
              // segment's count. In layout 1, the first segment gives x = 10; the second starts at
              // i = 1, giving 55 + 15 = 70, then 85, 100, 115 and 130.
              switch (index)
              {
                case 0:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF(leftSpace + (16f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
                case 1:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    // The second block starts from leftSpace × 5.5, which is 55, leaving a gap
                    // after the letter.
                    positionList.Add(new RectangleF(new PointF((leftSpace * 5.5f) + (15f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
              }

              break;

            // Second aligment X9999
            case 2:
              switch (index)
              {
                case 0:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF(leftSpace + (16f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
                case 1:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF((leftSpace * 6f) + (15f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
              }

              break;

            // Third aligment X999
            case 3:
              switch (index)
              {
                case 0:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF(leftSpace + (16f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
                case 1:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF((leftSpace * 6f) + (15f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
              }

              break;

            // First aligment 999999
            case 6:
              // In layout 6, (1,'9') then (5,'9') produces x = 10, then 70 through 130.
              switch (index)
              {
                case 0:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF(leftSpace + (15f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
                case 1:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF((leftSpace * 5.5f) + (15f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
              }

              break;

            // Second aligment 9999999
            case 7:
              switch (index)
              {
                // This layout holds seven digits, so it starts near the left edge. The first
                // segment gives x = 2 and 17; the second starts at i = 2, giving 35 + 30 = 65,
                // then 80 through 125.
                case 0:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF((leftSpace * 0.2f) + (15f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
                case 1:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF((leftSpace * 3.5f) + (15f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
              }

              break;

            // Third aligment 99999
            case 8:
              // In layout 8, the first segment gives x = 10; the second starts at i = 1, giving 60
              // + 15 = 75, then 90, 105 and 120.
              switch (index)
              {
                case 0:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF(leftSpace + (15f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
                case 1:
                  for (var j = 0; j < seg.Length; j++)
                  {
                    positionList.Add(new RectangleF(new PointF((leftSpace * 6f) + (15f * i), 5), SymbolSize));
                    i++;
                  }

                  break;
              }

              break;

            default:
              break;
          }

          index++;
        }

        return positionList.ToArray();
      }
      else
      {
        return Preallocated<RectangleF>.EmptyArray;
      }
    }

    /// <summary>
    /// Fills the whole 120×59 area; the main part painted afterwards is inset by BorderSize, so
    /// this colour stays visible as the border ring.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
      FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
      FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
    {
      FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidthRegion, MainPartHeight), InnerRoundingRadius);
    }

    protected static void RenderRegionBackground(Graphics gx, Brush b)
    {
      // The region part begins at RegionLeftOffset and is painted after the main part, so it
      // covers the main part wherever the two overlap.
      FillRoundedRectangle(gx, b, new RectangleF(RegionLeftOffset, BorderSize, 119f, MainPartHeight), InnerRoundingRadius);
    }

    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
    {
      RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
    }

    protected static void RenderBorderWithRegionSeparator(
      Graphics gx,
      Brush borderBrush,
      Brush mainBackgroundBrush,
      Brush regionBackgroundBrush)
    {
      RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
      RenderRegionBackground(gx, regionBackgroundBrush);
    }

    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
      // A character with no glyph is skipped silently.
      var p = GlyphFont.GetGlyph(c);

      if (p != null)
      {
        SizeF symbol;

        if (c == '-')
        {
          symbol = DashSize;

          // pos is a struct copy, so this 3-unit nudge for a dash does not change the caller's
          // stored rectangle.
          pos.X += 3;
        }
        else
        {
          // Digits use SymbolSize and every other character uses this stencil's LetterSize.
          symbol = char.IsNumber(c) ? SymbolSize : this.LetterSize;
        }

        FillGlyph(g, b, p, symbol, pos);
      }
    }

    protected void RenderPlate(Graphics gx, string plate)
    {
      // Typed separators are stripped so that they do not use up character slots; for example,
      // "A-123 45" becomes "A12345". Dash segments draw their own '-' from the layout instead.
      plate = plate.Replace("-", string.Empty);
      plate = plate.Replace(" ", string.Empty);
      plate = plate.Replace("_", string.Empty);

      // plateIndex walks the cleaned text, while i walks _charPositions across all segments. Short
      // input leaves trailing slots blank, and characters beyond the segments are ignored.
      int plateIndex = 0;
      int i = 0;

      foreach (PlateSegment seg in this.Segments)
      {
        if (seg.Type == '-')
        {
          for (var j = 0; j < seg.Length; j++)
          {
            this.RenderGlyph(gx, this.ForegroundBrush, '-', _charPositions[i++]);
          }
        }
        else
        {
          for (var j = 0; j < seg.Length; j++)
          {
            // The length check skips text characters when the layout produced fewer rectangles
            // than the segments need, as happens with an unmatched layout.
            if (plateIndex < plate.Length && _charPositions.Length >= i + 1)
            {
              this.RenderGlyph(gx, this.ForegroundBrush, plate[plateIndex++], _charPositions[i++]);
            }
          }
        }
      }
    }

    private void RenderBackground(Graphics gx)
    {
      if (this.BorderBrush != null)
      {
        RenderBorderBackground(gx, this.BorderBrush);

        // With a region line, the main part is painted with RedBackgroundBrush and the region part
        // with this stencil's background brush, both over the border fill.
        if (this.IsRegionLine)
        {
          RenderBorderWithRegionSeparator(
            gx,
            this.BorderBrush,
            RedBackgroundBrush,
            this.BackgroundBrush);
        }
        else
        {
          RenderMainPartBackground(gx, this.BackgroundBrush);
        }

        // The flag images are drawn only when a border brush is set.
        if (FlagType == AeFlagType.IsForegroundBlackSymbol || FlagType == AeFlagType.IsForegroundBlackDubai)
        {
          var dubai = AeStencilResources.SvgForegroundBlackDubai.Value;
          // The resolution is set on the shared resource image on every call; it sets the size at
          // which DrawImage(image, x, y) draws the image.
          dubai.SetResolution(450, 450);
          gx.DrawImage(dubai, 38.2f, 19.2f);

          var symbol = AeStencilResources.SvgForegroundBlackSymbol.Value;
          symbol.SetResolution(450, 450);
          gx.DrawImage(symbol, 38.2f, 7.2f);
        }
      }
      else
      {
        // With no border brush, the background brush fills the whole rounded area and no flag is
        // drawn.
        RenderBorderBackground(gx, this.BackgroundBrush);
      }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
      // targetRect is adjusted by FixPaintRect before its width determines the scale.
      FixPaintRect(ref targetRect);

      var saveMatrix = gx.Transform;

      // This replaces the Graphics transform rather than composing with it, so all rendering below
      // works in 120×59 stencil units; the finally block restores the caller's transform even if
      // rendering throws.
      gx.Transform = SetScale(targetRect);

      try
      {
        this.RenderBackground(gx);

        if (!string.IsNullOrEmpty(plate) && _charPositions != null)
        {
          this.RenderPlate(gx, plate);
        }
      }
      finally
      {
        gx.Transform = saveMatrix;
      }
    }
  }
}
