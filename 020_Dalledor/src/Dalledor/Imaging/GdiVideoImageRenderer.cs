/*
 * Adds a frames-per-second readout to the GDI image renderer. When the image updates the renderer
 * cache manually, a frame is counted on each cache reset; otherwise it is counted on each FPS
 * draw. The readout is drawn after the base paint in two colors that alternate. The brushes follow
 * the image's color-change events, which are subscribed on attach and removed on detach.
 */
namespace Dalledor.Imaging
{
  using System;
  using System.Diagnostics;
  using System.Drawing;
  using System.Windows.Forms;

  internal class GdiVideoImageRenderer<T> : GdiImageRenderer<T>
    where T : VideoImage
  {
    private Brush _fpsBrush1;
    private Brush _fpsBrush2;
    /// <summary>
    /// Flipped on every draw, so consecutive paints use the two brushes in turn.
    /// </summary>
    private bool _flagFPSColor;
    private long _rtime;
    private long _rprevSec;
    private Int32 _rtempFPS;
    private Int32 _rFPS;
    private readonly Stopwatch _stopwatch;

    public GdiVideoImageRenderer(T videoImage)
      : base(videoImage)
    {
      _stopwatch = Stopwatch.StartNew();

      _fpsBrush1 = new SolidBrush(_image.FPSColor1);
      _fpsBrush2 = new SolidBrush(_image.FPSColor2);
    }

    public override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      DrawFPS(e.Graphics);
    }

    public override void ResetCache()
    {
      base.ResetCache();

      if (_image.ManualUpdateRendererCache)
      {
        _rtime = _stopwatch.ElapsedMilliseconds;

        // One-second window: once 1000 ms have passed, the finished window's count is published to
        // _rFPS and counting restarts with this call. Example: 30 resets between 0 and 999 ms,
        // then one at 1000 ms, show 30.
        if (_rtime - _rprevSec >= 1000L)
        {
          _rFPS = _rtempFPS;
          _rtempFPS = 0;
          _rprevSec = _rtime;
        }

        _rtempFPS++;
      }
    }

    protected override void AttachToImage()
    {
      base.AttachToImage();

      _image.FPSColor1Changed += OnFPSColor1Changed;
      _image.FPSColor2Changed += OnFPSColor2Changed;
    }

    protected override void DetachFromImage()
    {
      base.DetachFromImage();

      _image.FPSColor1Changed -= OnFPSColor1Changed;
      _image.FPSColor2Changed -= OnFPSColor2Changed;
    }

    private void OnFPSColor1Changed(object sender, EventArgs e)
    {
      _fpsBrush1?.Dispose();
      _fpsBrush1 = new SolidBrush(_image.FPSColor1);
    }

    private void OnFPSColor2Changed(object sender, EventArgs e)
    {
      _fpsBrush2?.Dispose();
      _fpsBrush2 = new SolidBrush(_image.FPSColor2);
    }

    protected void DrawFPS(Graphics graphics)
    {
      if (graphics == null) return;

      if (_image.FPSVisible)
      {
        // In automatic mode each visible draw counts as a frame; draws made while FPSVisible is
        // off are not counted.
        if (_image.ManualUpdateRendererCache == false)
        {
          _rtime = _stopwatch.ElapsedMilliseconds;

          if (_rtime - _rprevSec >= 1000L)
          {
            _rFPS = _rtempFPS;
            _rtempFPS = 0;
            _rprevSec = _rtime;
          }

          _rtempFPS++;
        }

        _flagFPSColor = !_flagFPSColor;

        Brush brush = _flagFPSColor ? _fpsBrush1 : _fpsBrush2;

        // The text sits 5 pixels from the left and 20 pixels above the bottom of the client area.
        graphics.DrawString("FPS: " + _rFPS.ToString(), _image.FPSFont, brush, 5, _image.ClientSize.Height - 20);
      }
    }

    protected override void FreeResources()
    {
      base.FreeResources();

      _fpsBrush1.Dispose();
      _fpsBrush2.Dispose();
    }
  }
}
