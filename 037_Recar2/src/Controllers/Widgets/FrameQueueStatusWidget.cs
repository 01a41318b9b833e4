/*
 * Draws a small vertical bar that shows how full the process unit's frame queue is: the bar is
 * filled from the bottom in proportion to the buffered frame count against the queue size, and
 * GetColor picks its colour from the same two numbers. Only channels intended for VideoProcess or
 * ParkingMonitoring have a process unit here, and any other channel draws nothing. Drawing goes
 * through GDI+ or OpenGL depending on the render context, and other contexts draw nothing.
 */
using System.Drawing;
using Dalledor.GdiPlus;
using Dalledor.OpenGL;
using Dalledor.Widgets;
using Recar2.Core;

namespace Recar2.Controllers.Widgets
{
  /// <summary>
  /// Displays how full the frame queue of the video channel's process unit is.
  /// </summary>
  internal class FrameQueueStatusWidget : VideoChannelWidgetBase
  {
    public FrameQueueStatusWidget()
      : base(WidgetFlags.None)
    {
      // Same size as the dropped frames bar beside it.
      Size = Dalledor.Framework.DpiConverter.DefaultToCurrent.Rescale(new Size(12, 20));
      HandlesMouseEvents = false;
    }

    /// <summary>
    /// Null for a missing channel or one with another intent. The cast to the concrete VideoChannel
    /// assumes channels of these two intents are that class.
    /// </summary>
    private Core.ProcessUnit ProcessUnit
    {
      get
      {
        if (VideoChannel == null ||
          (VideoChannel.Intended != ChannelIntend.VideoProcess && VideoChannel.Intended != ChannelIntend.ParkingMonitoring))
          return null;
        return ((VideoChannel)VideoChannel).ProcessUnit;
      }
    }

    protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
    {
      var processUnit = ProcessUnit;
      if (processUnit == null)
        return;

      var count = processUnit.BufferedFrameCount;
      var capacity = processUnit.Configuration.Parameters.FrameQueueSize;
      var rectangle = new Rectangle(location, Size);
      var color = GetColor(count, capacity);

      // GDI+ DrawRectangle covers one pixel more than the rectangle's width and height, so the
      // outline is shrunk by one to stay inside Size.
      var borderRect = rectangle;
      borderRect.Width -= 1;
      borderRect.Height -= 1;
      var fillRect = rectangle;
      // The count is clamped to the capacity, so the bar never overflows the widget, and the
      // product is taken in long. With a height of 20, 6 frames and a capacity of 8, the fill is
      // 20*6/8 = 15. A capacity of 0 gives no fill and no division.
      var fillHeight = capacity > 0 ? (int)((long)fillRect.Height * System.Math.Min(count, capacity) / capacity) : 0;
      fillRect.X += 1;
      // Moves the top down so the fill grows from the bottom: with a height of 20 and a fill of
      // 15, the fill starts 5 px below the top.
      fillRect.Y += fillRect.Height - fillHeight;
      fillRect.Height = fillHeight;

      switch (context)
      {
        case GdiPlusRenderContext gdiPlus:
          using (var borderPen = new Pen(color, 1))
            gdiPlus.Graphics.DrawRectangle(borderPen, borderRect);
          if (fillHeight > 0)
            using (var brush = new SolidBrush(color))
              gdiPlus.Graphics.FillRectangle(brush, fillRect);
          break;

        case OpenGLRenderContext _:
          Shapes.DrawRectangle(borderRect, color);
          if (fillHeight > 0)
            Shapes.FillRectangle(fillRect, color);
          break;
      }
    }

    /// <summary>
    /// Green while the queue has room; orange from three quarters full, red when full (frames
    /// are then dropped).
    /// </summary>
    private static Color GetColor(int count, int capacity)
    {
      if (capacity <= 0 || count >= capacity)
        return Color.FromArgb(220, 10, 0);
      // Compares count/capacity >= 3/4 without division. With a capacity of 8, 6 frames give 24 >=
      // 24 (orange) and 5 frames give 20 < 24 (green).
      if (count * 4 >= capacity * 3)
        return Color.FromArgb(230, 140, 0);
      return Color.FromArgb(0, 160, 10);
    }
  }
}
