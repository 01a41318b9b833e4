/*
 * Measures and draws multi-line text with OpenGL from one texture and a character-to-glyph map.
 * NextLine splits the string one line at a time into StringSegment values, each recording where
 * the next line starts. Drawing positions every line from the flags and bounds, then renders its
 * glyphs inside one triangle batch. Characters without a glyph are skipped and take no space.
 * Dispose deletes the texture, and DrawString checks the disposed state first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.OpenGL
{
  public class SpriteFont : IDisposable
  {
    private readonly Dictionary<char, FontGlyph> _glyphs;

    internal SpriteFont(uint texture, int height, Dictionary<char, FontGlyph> glyphs)
    {
      Texture = texture;
      _glyphs = glyphs;
      Height = height;
    }

    [CLSCompliant(false)]
    public uint Texture { get; }

    public int Height { get; }

    /// <summary>
    /// Width is the widest line; height is the first non-empty line's tallest glyph plus Height for
    /// each later line. With Height 16 and lines whose tallest glyphs are 14 and 12, the height is
    /// 14 + 16 = 30. A null or empty string gives Size.Empty.
    /// </summary>
    public Size MeasureString(string @string, Rectangle bounds)
    {
      if (!string.IsNullOrEmpty(@string))
      {
        var totalWidth = 0;
        var totalHeight = 0;
        var segment = new StringSegment();

        do
        {
          segment = NextLine(@string, segment);
          var width = 0;
          var height = 0;

          for (var i = segment.Start; i <= segment.End; i++)
          {
            var glyphChar = @string[i];

            if (_glyphs.TryGetValue(glyphChar, out var glyph))
            {
              width += glyph.Width;

              if (glyph.Height > height)
              {
                height = glyph.Height;
              }
            }
          }

          if (width > totalWidth)
          {
            totalWidth = width;
          }

          totalHeight = (totalHeight == 0) ? height : (totalHeight + Height);
        } while (segment.Ending != 0);

        return new Size(totalWidth, totalHeight);
      }

      return Size.Empty;
    }

    /// <summary>
    /// Measures a single segment, its summed glyph widths and tallest glyph, so DrawString can
    /// align each line on its own.
    /// </summary>
    private Size MeasureString(string @string, Rectangle bounds, StringSegment segment)
    {
      var width = 0;
      var height = 0;

      for (var i = segment.Start; i <= segment.End; i++)
      {
        var glyphChar = @string[i];

        if (glyphChar == '\n')
        {
          continue;
        }

        if (_glyphs.TryGetValue(glyphChar, out var glyph))
        {
          width += glyph.Width;

          if (glyph.Height > height)
          {
            height = glyph.Height;
          }
        }
      }

      return new Size(width, height);
    }

    private static int GetLinesCount(string @string)
    {
      var linesCount = 1;

      for (var i = 0; i < @string.Length; i++)
      {
        switch (@string[i])
        {
          case '\n':
            if (i < @string.Length - 1 && @string[i + 1] == '\r')
            {
              i++; // Skip the next character
            }

            linesCount++;
            break;

          case '\r':
            linesCount++;
            break;
        }
      }

      return linesCount;
    }

    /// <summary>
    /// The scan starts at the previous End plus Ending, past the break characters, so a default
    /// segment starts at index 0. For "ab\ncd" the first call returns (0, 1, 2) and the second
    /// starts at 3 and returns (3, 4, 0). A break right at the scan start yields End = Start - 1,
    /// an empty line.
    /// </summary>
    private static StringSegment NextLine(string @string, StringSegment segment)
    {
      var segmentStart = segment.End + segment.Ending;

      for (var j = segmentStart; j < @string.Length; j++)
      {
        switch (@string[j])
        {
          case '\n':
            {
              // Calculate skips
              var skip = (j < @string.Length - 1 && @string[j + 1] == '\r') ? 3 : 2;

              // Segment from segmentStart to j (excluded) with skip
              return new StringSegment(segmentStart, j - 1, skip);
            }

          case '\r':
            // Single line break detected. Return segment and skip 2
            return new StringSegment(segmentStart, j - 1, 2);
        }
      }

      // End of string reached. Return segment wo ending
      return new StringSegment(segmentStart, @string.Length - 1, 0);
    }

    public void DrawString(string @string, Rectangle bounds, Color color, TextFormatFlags flags)
    {
      Verify.State.IsNotDisposed(this, IsDisposed);
      if ((@string != null) && (@string.Length > 0))
      {
        var stringSizeCalced = false;
        var stringSize = Size.Empty;

        // Applying padding
        if ((flags & TextFormatFlags.NoPadding) != TextFormatFlags.NoPadding)
        {
          // Padding scales with font height: with Height 16 the factor is about 2.67, giving 3 on
          // the left and ceil(4.0) = 4 on the right, so X grows by 3 and Width shrinks by 7;
          // bounds is a copy, so the caller's rectangle is unchanged.
          float paddingFactor = Height / (float)6;
          var leftPadding = (int)System.Math.Ceiling(1 * paddingFactor);
          var rightPadding = (int)System.Math.Ceiling(paddingFactor * 1.5);

          bounds.X += leftPadding;
          bounds.Width -= leftPadding + rightPadding;
        }

        var stringVertCalc = false;

        if ((flags & TextFormatFlags.VerticalCenter) == TextFormatFlags.VerticalCenter)
        {
          stringVertCalc = true;
        }

        if ((flags & TextFormatFlags.HorizontalCenter) == TextFormatFlags.HorizontalCenter)
        {
          stringVertCalc = true;
        }

        if ((flags & TextFormatFlags.Bottom) == TextFormatFlags.Bottom)
        {
          stringVertCalc = true;
        }

        if ((flags & TextFormatFlags.Right) == TextFormatFlags.Right)
        {
          stringVertCalc = true;
        }

        // The whole text is measured only when an alignment flag needs it; otherwise stringSize
        // stays empty and lines start at bounds.X and bounds.Y.
        if (stringVertCalc)
        {
          stringSize = MeasureString(@string, bounds);
          stringSizeCalced = true;
        }

        // Prepare OpenGL for text drawing
        Gl.Enable(EnableCap.Texture2d);
        Gl.Enable(EnableCap.Blend);
        Gl.Enable(EnableCap.AlphaTest);
        Gl.BlendFunc(BlendingFactor.One, BlendingFactor.SrcAlpha);
        Gl.BindTexture(TextureTarget.Texture2d, Texture);
        // Every glyph Render call must fall between this Begin and the End after the loop, where
        // the state set here is undone in reverse.
        Gl.Begin(PrimitiveType.Triangles);
        Gl.Color4(color.R, color.G, color.B, color.A);

        // Calculate top line
        int top;

        if ((flags & TextFormatFlags.VerticalCenter) == TextFormatFlags.VerticalCenter)
        {
          // Vertical centering takes precedence over Bottom; with Y 10, bounds height 40 and text
          // height 30 the first line starts at 10 + 20 - 15 = 15.
          top = bounds.Y + (bounds.Height / 2) - (stringSize.Height / 2);
        }
        else if ((flags & TextFormatFlags.Bottom) == TextFormatFlags.Bottom)
        {
          top = bounds.Bottom - stringSize.Height;
        }
        else
        {
          top = bounds.Y;
        }

        var segment = new StringSegment();

        do
        {
          segment = NextLine(@string, segment);

          // Recalclate string size
          if (stringSizeCalced)
          {
            stringSize = MeasureString(@string, bounds, segment);
          }

          // Calculate left position
          int left;

          if ((flags & TextFormatFlags.HorizontalCenter) == TextFormatFlags.HorizontalCenter)
          {
            left = bounds.X + ((bounds.Width - stringSize.Width + 1) / 2);
          }
          else if ((flags & TextFormatFlags.Right) == TextFormatFlags.Right)
          {
            left = bounds.Right - stringSize.Width + 1;
          }
          else
          {
            left = bounds.X;
          }

          // Render characters
          for (var i = segment.Start; i <= segment.End; i++)
          {
            var glyphChar = @string[i];

            if (_glyphs.TryGetValue(glyphChar, out var glyph))
            {
              glyph.Render(left, top);
              left += glyph.Width;
            }
          }

          // Recalculate top wo vertical center flag
          top += Height;
        } while (segment.Ending != 0);

        // End OpenGL drawing
        Gl.End();
        Gl.BindTexture(TextureTarget.Texture2d, 0);
        Gl.Disable(EnableCap.AlphaTest);
        Gl.Disable(EnableCap.Blend);
        Gl.Disable(EnableCap.Texture2d);
      }
    }

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// The IsDisposed flag makes repeated calls delete the texture only once.
    /// </summary>
    public void Dispose()
    {
      if (!IsDisposed)
      {
        Gl.DeleteTexture(Texture);
        IsDisposed = true;
      }
    }

    /// <summary>
    /// Start and End are inclusive indexes; Ending is added to End to reach the next line's start,
    /// 2 after a single break character, 3 after a \n\r pair and 0 on the last line.
    /// </summary>
    private struct StringSegment
    {
      public StringSegment(int start, int end, int ending)
      {
        Start = start;
        End = end;
        Ending = ending;
      }

      public int Start { get; }

      public int End { get; }

      public int Ending { get; }

      public int Length => End - Start + 1;
    }
  }
}
