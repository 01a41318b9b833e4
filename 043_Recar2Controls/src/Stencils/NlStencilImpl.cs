/*
 * Draws a plate stencil and checks plate text against the segment layout in Segments. The
 * constructor copies brushes, the flag switch and the layout from NlStencilParameters, then fixes
 * one box per layout character through GetCharPositions and builds SamplePlate from the same
 * segments. Draw sets a scale transform and paints the background layers (border, inner part,
 * optional flag). RenderPlate then walks the segments again, in the same order, pairing each box
 * with a character of the stripped text or a drawn dash. Validate matches text slot by slot
 * through MatchPosition and draws nothing.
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
  // Actual implementation of license plate stencil
  internal class NlStencilImpl : BaseNlStencil
  {
    /// <summary>
    /// One box per layout character, dash segments included, in segment order; filled once in the
    /// constructor and indexed by RenderPlate's running slot counter. Empty when Segments is null
    /// or the layout matches none of the known patterns.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    // Flag background brush
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(0x26, 0x62, 0xa1));

    // Flag background paths
    private static readonly GraphicsPath[] FlagRects = {
      GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, true, false)
    };

    // Flag foreground path
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    // Construct flag foreground path
    private static GraphicsPath GetFlagForeground()
    {
      var gp = new GraphicsPath();

      // Twelve dots of diameter 1 on a circle of radius 4 around (7.7, 10), one every 30 degrees:
      // i = 0 gives a dot centred at (11.7, 10), i = 3 one at (7.7, 14), since y grows downward.
      for (int i = 0; i < 12; i++)
      {
        float x = (float)(7.7f + Math.Cos(2 * Math.PI * i / 12) * 4);
        float y = (float)(10f + Math.Sin(2 * Math.PI * i / 12) * 4);
        // Offset by half the diameter so (x, y) is the dot's centre.
        gp.AddEllipse(x - .5f, y - .5f, 1, 1);
      }

      // Closed outline on the band from y 19 to 26.65, left of x 7.6; CloseFigure ends it so the
      // next polygon starts a separate figure instead of being joined to this one by a line.
      gp.AddLines(new[] {
        new PointF(2.2f, 19),
        new PointF(3.55f, 19),
        new PointF(6.25f, 23.95f),
        new PointF(6.25f, 19),
        new PointF(7.5999994f, 19),
        new PointF(7.5999994f, 26.65f),
        new PointF(6.25f, 26.65f),
        new PointF(3.55f, 21.7f),
        new PointF(3.55f, 26.65f),
        new PointF(2.2f, 26.65f)
      });
      gp.CloseFigure();

      // Second outline on the same band from x 8.7 to 13.2; its last point repeats its first, and
      // CloseFigure again keeps it apart from anything added later.
      gp.AddLines(new[] {
        new PointF(10.049999f, 19),
        new PointF(8.7f, 19),
        new PointF(8.7f, 26.65f),
        new PointF(13.2f, 26.65f),
        new PointF(13.2f, 25.3f),
        new PointF(10.049999f, 25.3f),
        new PointF(10.049999f, 19)
      });
      gp.CloseFigure();

      return gp;
    }

    // Background brush
    public Brush BackgroundBrush { get; set; }

    // Foreground brush
    public Brush ForegroundBrush { get; set; }

    // If not null, then it is a two-rect format license plate
    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    /// <summary>
    /// Read by RenderBackground, which draws the flag only when BorderBrush is also set, and by
    /// GetCharPositions to select the flag layouts 21 to 24 or to exclude 25 and 26.
    /// </summary>
    protected bool IsEuFlagPresent { get; }

    /// <summary>
    /// Ordered layout; each segment's Type ('9', 'X' or '-') is repeated Length times. When null,
    /// Validate fails all text, SamplePlate is empty and there are no boxes.
    /// </summary>
    protected IReadOnlyList<PlateSegment> Segments { get; }

    public override string SamplePlate { get; }

    // Create instance of stencil
    public NlStencilImpl(NlStencilParameters parameters)
    {
      Argument.IsNotNull(parameters, nameof(parameters));


      // Brush has no == overload, so this is a reference test: only the Brushes.White object
      // itself is replaced by the grey diagonal gradient from 251 to 227 over DefaultPaintRect; a
      // separately created white SolidBrush is kept as given.
      if (parameters.BackgroundBrush == Brushes.White)
      {
        // if mode is white than brush will be gradient fill
        BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251),
          Color.FromArgb(227, 227, 227), LinearGradientMode.ForwardDiagonal);
      }
      else                                                     // else, set brush given
      {
        BackgroundBrush = parameters.BackgroundBrush;
      }

      ForegroundBrush = parameters.ForegroundBrush;
      BorderBrush = parameters.BorderBrush;

      IsEuFlagPresent = parameters.IsEuFlagPresent;
      Segments = parameters.Segments;

      // Must run after every brush, flag and segment property is assigned, because the layout
      // choice reads BackgroundBrush, BorderBrush, IsEuFlagPresent and Segments.
      _charPositions = GetCharPositions();
      // Built from the same segments, so for a recognised layout its length equals the number of
      // boxes.
      SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// '#' in the text is a wildcard for any slot. Otherwise '9' accepts whatever char.IsNumber
    /// accepts (not only ASCII digits), 'X' whatever char.IsLetter accepts, '-' only a dash, and
    /// any other segment type rejects every character.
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
    /// Null plate or null Segments fail. Only lengths 6, 7 and 8 are checked; a 7- or 8-character
    /// plate must match the whole layout, dashes included, with no character left over.
    /// </summary>
    public override bool Validate(string plate)
    {
      if (Segments != null && plate != null)
      {
        switch (plate.Length)
        {
          // Six characters are read as text without dashes: dash segments are skipped and only the
          // others consume characters. With segments 99, -, XXX, -, 9, the text 12ABC3 passes,
          // while 12AB34 fails at index 4 because '3' is not a letter.
          case 6:
          {
            int pos = 0;
            foreach (PlateSegment segment in Segments)
            {
              if (segment.Type == '-')
              {
                continue;
              }

              for (int j = 0; j < segment.Length; j++)
              {
                // The text ran out before the layout did.
                if (pos >= plate.Length)
                {
                  return false;
                }

                if (!MatchPosition(segment.Type, plate[pos]))
                {
                  return false;
                }

                pos++;
              }
            }

            break;
          }
          // A seven- or eight-character plate is taken to include the dashes, so dash segments are
          // matched too and need '-' or '#' at their positions.
          case 7:
          case 8:
          {
            // For layout XXX then 9999 (no dash segments), ABC1234 has length 7 and fills every
            // slot here. ABC123 has length 6 and goes to the case above, where the seventh slot
            // finds the text exhausted.
            int pos = 0;
            foreach (PlateSegment segment in Segments)
            {
              for (int j = 0; j < segment.Length; j++)
              {
                if (pos >= plate.Length)
                {
                  return false;
                }

                if (!MatchPosition(segment.Type, plate[pos]))
                {
                  return false;
                }

                pos++;
              }
            }

            // Rejects text longer than the layout, e.g. 8 characters against a 7-slot layout.
            if (pos != plate.Length)
            {
              return false;
            }

            break;
          }
          // Any other length fails, including the empty string.
          default:
            return false;
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Each segment contributes Length copies of its Type, dash segments included; segments (3,
    /// 'X') then (4, '9') give XXX9999.
    /// </summary>
    private string GetSamplePlate()
    {
      if (Segments != null)
      {
        var sb = new StringBuilder();

        foreach (PlateSegment segment in Segments)
        {
          for (int j = 0; j < segment.Length; j++)
          {
            sb.Append(segment.Type);
          }
        }

        return sb.ToString();
      }

      return string.Empty;
    }

    // Determine character positions
    private RectangleF[] GetCharPositions()
    {
      // Two passes. The first recognises the layout by segment count and segment values, giving a
      // plateType code. The second gives each segment's characters boxes using that code's left
      // offset. A layout that matches no pattern keeps plateType 0, which the second switch does
      // not handle, so the result is empty.
      if (Segments != null)
      {
        int pos = 0;
        int segmentIndex = 0;
        int plateType = 0;
        var result = new List<RectangleF>();
        // All boxes share one top edge and one size; slots are 15 stencil units apart.
        float y = MainTextTopAlign;
        float left = 23f;
        float step = 15f;

        // Read layouts
        switch (Segments.Count)
        {
          // Patterns are tried top to bottom and the first match wins, so order decides ties.
          // 99-XX-XX becomes 4 only with the yellow preset as background, else 17. XX-99-XX
          // becomes 6 when BorderBrush is null, else 21 when the flag is on.
          case 5:
            if (Segments[0] == new PlateSegment(2, '9')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(3, 'X')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(1, '9'))
            {                                                  // 99-XXX-9
              plateType = 1;
              break;
            }

            if (Segments[0] == new PlateSegment(1, '9')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(3, 'X')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, '9'))
            {                                                  // 9-XXX-99
              plateType = 2;
              break;
            }

            if (Segments[0] == new PlateSegment(2, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(3, '9')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(1, 'X'))
            {                                                  // XX-999-X
              plateType = 3;
              break;
            }

            // Compared by reference with the preset, so the white-mode gradient or any other
            // yellow brush does not match.
            if (Segments[0] == new PlateSegment(2, '9')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, 'X')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, 'X')
                && BackgroundBrush == NlStencilParameters.YellowBackgroundBrush)
            {                                                  // 99-XX-XX
              plateType = 4;
              break;
            }

            if (Segments[0] == new PlateSegment(2, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, 'X')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, '9'))
            {                                                  // XX-XX-99
              plateType = 5;
              break;
            }

            if (Segments[0] == new PlateSegment(2, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, '9')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, 'X')
                && BorderBrush == null)
            {                                                  // XX-99-XX
              plateType = 6;
              break;
            }

            if (Segments[0] == new PlateSegment(2, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, '9')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, '9'))
            {                                                  // XX-99-99
              plateType = 7;
              break;
            }

            if (Segments[0] == new PlateSegment(1, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, '9')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(3, 'X'))
            {                                                  // X-99-XXX
              plateType = 8;
              break;
            }

            if (Segments[0] == new PlateSegment(1, '9')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, 'X')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(3, '9'))
            {                                                  // 9-XX-999
              plateType = 9;
              break;
            }

            if (Segments[0] == new PlateSegment(2, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, '9')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, '9'))
            {                                                  // XX-99-99
              plateType = 14;
              break;
            }

            if (Segments[0] == new PlateSegment(2, '9')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, 'X')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, '9'))
            {                                                  // 99-XX-99
              plateType = 15;
              break;
            }

            // The only five-segment pattern here whose dash is the third segment rather than the
            // second and fourth.
            if (Segments[0] == new PlateSegment(1, '9')
                && Segments[1] == new PlateSegment(2, 'X')
                && Segments[2] == new PlateSegment('-')
                && Segments[3] == new PlateSegment(1, 'X')
                && Segments[4] == new PlateSegment(2, '9'))
            {                                                  // 9XX-X99
              plateType = 16;
              break;
            }

            if (Segments[0] == new PlateSegment(2, '9')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, 'X')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, 'X'))
            {                                                  // 99-XX-XX
              plateType = 17;
              break;
            }

            if (Segments[0] == new PlateSegment(1, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(3, 'X')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, '9'))
            {                                                  // X-XXX-99
              plateType = 20;
              break;
            }

            if (Segments[0] == new PlateSegment(2, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, '9')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(2, 'X')
                && IsEuFlagPresent)
            {                                                  // XX-99-XX (.eu)
              plateType = 21;
              break;
            }

            if (Segments[0] == new PlateSegment(1, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, '9')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(3, 'X')
                && IsEuFlagPresent)
            {                                                  // X-99-XXX (.eu)
              plateType = 22;
              break;
            }

            if (Segments[0] == new PlateSegment(3, '9')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, 'X')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(1, '9')
                && IsEuFlagPresent)
            {                                                  // 999-XX-9 (.eu)
              plateType = 23;
              break;
            }

            if (Segments[0] == new PlateSegment(3, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(2, '9')
                && Segments[3] == new PlateSegment('-')
                && Segments[4] == new PlateSegment(1, 'X')
                && IsEuFlagPresent)
            {                                                  // XXX-99-X (.eu)
              plateType = 24;
              break;
            }

            break;

          // The only pattern recognised for four segments.
          case 4:
            if (Segments[0] == new PlateSegment(3, 'X')
                && Segments[1] == new PlateSegment('-')
                && Segments[2] == new PlateSegment(1, 'X')
                && Segments[3] == new PlateSegment(2, '9'))
            {                                                  // XXX-X99
              plateType = 13;
              break;
            }

            break;

          // Two segments and no dash segment; both patterns require the flag to be off.
          case 2:
            if (Segments[0] == new PlateSegment(3, 'X')
                && Segments[1] == new PlateSegment(4, '9')
                && !IsEuFlagPresent)
            {                                                  // XXX-9999
              plateType = 25;
              break;
            }

            if (Segments[0] == new PlateSegment(3, 'X')
                && Segments[1] == new PlateSegment(3, '9')
                && !IsEuFlagPresent)
            {                                                  // XXX-999
              plateType = 26;
              break;
            }

            break;
        }

        // pos counts character slots across all segments, dashes included, so slot n starts at
        // offset + 15 * n. For type 1, slot 0 is at 23 and slot 1 at 38. Each inner segmentIndex
        // switch covers the segment count of its layouts.
        foreach (PlateSegment segment in Segments)
        {
          float x;

          switch (plateType)
          {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 8:
            case 9:
            case 14:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
              switch (segmentIndex)
              {
                case 0:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF(left + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 1:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF(left + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 2:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF(left + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 3:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF(left + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 4:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF(left + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
              }

              break;
            case 6:
            case 7:
            case 15:
            case 17:
              // Offset 23 * 0.8 = 18.4, so slot 2 of these layouts sits at 48.4.
              x = 0.8f;
              switch (segmentIndex)
              {
                case 0:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 1:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 2:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 3:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 4:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
              }

              break;
            case 16:
              // Offset 23 * 1.17 = 26.91, so slot 0 of 9XX-X99 lands at 26.91.
              x = 1.17f;
              switch (segmentIndex)
              {
                case 0:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 1:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 2:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 3:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 4:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
              }

              break;
            case 13:
              // Same 26.91 offset; only four segment indices exist for this layout.
              x = 1.17f;
              switch (segmentIndex)
              {
                case 0:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 1:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 2:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 3:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF((left * x) + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
              }

              break;
            // Fixed offsets replace left. The first segment starts at 15 and the second at 32
            // while pos keeps counting, so for XXX-9999 the letters sit at 15, 30, 45 and the
            // digits at 77, 92, 107, 122. That leaves a 32-unit jump where no dash segment exists.
            case 25:
              switch (segmentIndex)
              {
                case 0:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF(15f + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 1:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF(32f + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
              }

              break;
            // Same placement for XXX-999, with digits at 77, 92 and 107.
            case 26:
              switch (segmentIndex)
              {
                case 0:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF(15f + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
                case 1:
                  for (int j = 0; j < segment.Length; j++)
                  {
                    result.Add(new RectangleF(new PointF(32f + (step * pos), y), SymbolSize));
                    pos++;
                  }

                  break;
              }

              break;
          }

          // Advanced once per segment, whatever the plate type.
          segmentIndex++;
        }

        return result.ToArray();
      }
      else
      {
        return Preallocated<RectangleF>.EmptyArray;
      }
    }

    /// <summary>
    /// Fills the whole plate outline with the outer radius; with a border this is the border
    /// colour, otherwise it is the only background layer.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
      FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
      // Drawn over the border fill and offset by BorderSize; the border fill stays visible
      // wherever this rectangle does not cover it.
      FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
        InnerRoundingRadius);
    }

    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
      // Glyph outlines come from GlyphFont; a character it returns no path for is skipped without
      // drawing.
      var path = GlyphFont.GetGlyph(c);
      if (path != null)
      {
        SizeF size;
        if (c == '-')
        {
          size = DashSize;
          // pos is a copy of the struct, so this 3-unit nudge does not alter the stored box.
          pos.X += 3f;
        }
        else
        {
          // Digits use SymbolSize and every other non-dash character LetterSize.
          size = char.IsNumber(c) ? SymbolSize : LetterSize;
        }

        FillGlyph(g, b, path, size, pos);
      }
    }

    protected void RenderPlate(Graphics gx, string plate)
    {
      // Separators are removed because dashes on the plate come from the layout, not the text;
      // "12-ABC-3" and "12 ABC_3" both become "12ABC3". '#' and other characters are kept.
      plate = plate.Replace("-", "");
      plate = plate.Replace(" ", "");
      plate = plate.Replace("_", "");

      // curPos walks the stripped text and gIndex walks the boxes; they drift apart because dash
      // slots take a box but no text.
      int curPos = 0;
      int gIndex = 0;

      foreach (PlateSegment segment in Segments)
      {
        if (segment.Type == '-')
        {
          // Each dash slot draws a '-' glyph in its box whatever the text holds.
          for (int j = 0; j < segment.Length; j++)
          {
            RenderGlyph(gx, ForegroundBrush, '-', _charPositions[gIndex++]);
          }
        }
        else
        {
          for (int j = 0; j < segment.Length; j++)
          {
            // Text shorter than the layout leaves the remaining boxes empty, and characters beyond
            // the layout are not drawn. gIndex still advances, so later dashes keep their own
            // boxes.
            if (curPos < plate.Length && _charPositions.Length >= gIndex + 1)
            {

              RenderGlyph(gx, ForegroundBrush, plate[curPos++], _charPositions[gIndex]);
            }
            gIndex++;
          }
        }
      }
    }

    private void RenderBackground(Graphics gx)
    {
      // With a border the layers are drawn in this order: border fill, inner fill, then flag
      // background and the white flag design, each covering the one before. Without a border the
      // flag is never drawn, even when IsEuFlagPresent is set.
      if (BorderBrush != null)
      {
        RenderBorderBackground(gx, BorderBrush);
        RenderMainPartBackground(gx, BackgroundBrush);
        if (IsEuFlagPresent)
        {
          gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
          gx.FillPath(Brushes.White, FlagForegroundPath);
        }
      }
      else
      {
        RenderBorderBackground(gx, BackgroundBrush);
      }
    }

    // Implement drawing method
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
      // targetRect is passed by ref to FixPaintRect before SetScale builds the matrix from it.
      FixPaintRect(ref targetRect);

      // The caller's transform is saved and restored in finally, so drawing in stencil units does
      // not leave the scale behind, even when rendering throws.
      Matrix savedMat = gx.Transform;
      gx.Transform = SetScale(targetRect);

      try
      {
        // The background is drawn even for null or empty text, giving a blank plate.
        RenderBackground(gx);

        if (!string.IsNullOrEmpty(plate) && _charPositions != null)
        {
          RenderPlate(gx, plate);
        }
      }
      finally
      {
        gx.Transform = savedMat;
      }
    }
  }
}
