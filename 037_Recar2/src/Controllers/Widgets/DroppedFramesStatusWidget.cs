/*
 * Draws a small gauge of the share of frames the channel's process unit reported as missing: a
 * colored outline with a fill rising from the bottom in proportion to that share. OnRender reads
 * the performance data once per render and passes it to the GDI+ or OpenGL path, which compute the
 * same color and geometry.
 */
using System.Drawing;
using Dalledor.GdiPlus;
using Dalledor.OpenGL;
using Dalledor.Widgets;
using Recar2.Core;
using Recar2.ProcessUnit;

namespace Recar2.Controllers.Widgets
{
  /// <summary>
  /// Displays the percentage of dropped video frames on the video channel.
  /// </summary>
  internal class DroppedFramesStatusWidget : VideoChannelWidgetBase
  {
    public DroppedFramesStatusWidget()
      : base(WidgetFlags.None)
    {
      // 12 by 20 pixels converted with the framework's DPI converter; the fill height is derived
      // from this height.
      Size = Dalledor.Framework.DpiConverter.DefaultToCurrent.Rescale(new Size(12, 20));
      HandlesMouseEvents = false;
    }

    private bool CanRender
    {
      get
      {
        return VideoChannel != null && 
          (VideoChannel.Intended == ChannelIntend.VideoProcess || VideoChannel.Intended == ChannelIntend.ParkingMonitoring) &&
          ((VideoChannel)VideoChannel).ProcessUnit != null;
      }
    }

    protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
    {
      if (CanRender)
      {
        var performanceData = ((VideoChannel)VideoChannel)?.ProcessUnit?.PerformanceData;
        if (performanceData != null)
        {
          switch (context)
          {
            case GdiPlusRenderContext gdiPlus:
              RenderGdiPlus(gdiPlus.Graphics, location, performanceData);
              break;

            case OpenGLRenderContext rendererContext:
              RenderOpenGL(location, performanceData);
              break;

            default:
              return;
          }
        }
      }
    }

    /// <summary>
    /// Green below a 5 percent missing ratio, red above it growing with the ratio: 10 missing of
    /// 100 gives 0.1 and red 160, all frames missing gives 250. Zero total frames counts as no
    /// loss.
    /// </summary>
    private static Color GetColor(ulong totalFrames, ulong missingFrames)
    {
      var ratio = totalFrames > 0 ? (double)missingFrames / totalFrames : 0;

      if (ratio >= 0.05)
        return Color.FromArgb(150 + (int)(100 * ratio), 10, 0);
      else
        return Color.FromArgb(0, 160, 10);
    }

    private void RenderGdiPlus(Graphics graphics, Point location, ProcessUnitPerformanceData performanceData)
    {
      var rectangle = new Rectangle(location, Size);
      var totalFrames = performanceData.LastTotalFrameCount;
      var missingFrames = performanceData.LastMissingFrameCount;

      var color = GetColor(totalFrames, missingFrames);

      // Border
      using (var borderPen = new Pen(color, 1))
      {
        var borderRect = rectangle;
        // Shrinks by one pixel because a pen-drawn rectangle covers one pixel beyond its width and
        // height.
        borderRect.Width -= 1;
        borderRect.Height -= 1;
        graphics.DrawRectangle(borderPen, borderRect);
      }

      // Fill
      if (totalFrames > 0)
      {
        var fillRect = rectangle;
        // Multiplies before dividing so small ratios survive integer math: height 20 with 10 of
        // 100 frames missing gives 2 pixels, placed at the bottom by moving Y down by height minus
        // fill.
        var fillHeight = (int) ((ulong) (fillRect.Height * (long) missingFrames) / totalFrames);
        fillRect.X += 1;
        fillRect.Y += fillRect.Height - fillHeight;
        fillRect.Height = fillHeight;
        using (var brush = new SolidBrush(color))
        {
          graphics.FillRectangle(brush, fillRect);
        }
      }
    }

    private void RenderOpenGL(Point location, ProcessUnitPerformanceData performanceData)
    {
      var rectangle = new Rectangle(location, Size);
      var totalFrames = performanceData.LastTotalFrameCount;
      var missingFrames = performanceData.LastMissingFrameCount;

      var color = GetColor(totalFrames, missingFrames);

      // Border
      var borderRect = rectangle;
      borderRect.Width -= 1;
      borderRect.Height -= 1;
      Shapes.DrawRectangle(borderRect, color);

      // Fill
      if (totalFrames > 0)
      {
        var fillRect = rectangle;
        var fillHeight = (int)((ulong)(fillRect.Height * (long)missingFrames) / totalFrames);
        fillRect.X += 1;
        fillRect.Y += fillRect.Height - fillHeight;
        fillRect.Height = fillHeight;
        Shapes.FillRectangle(fillRect, color);
      }
    }
  }
}
