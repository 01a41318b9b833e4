/*
 * An image control that carries the FPS overlay settings (visibility, font and two alternating
 * colors) and picks a video renderer for the requested back end. Each setter stores the value,
 * raises its change event and invalidates the control, whether or not the value differs.
 */
namespace Dalledor.Imaging
{
  using System;
  using System.ComponentModel;
  using System.Drawing;

  [DesignerCategory("")]
  public class VideoImage : Image
  {
    /// <summary>
    /// One font instance is shared by every VideoImage as the default: 10 pixels, bold, generic
    /// sans serif.
    /// </summary>
    private static readonly Font _defaultFPSFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold, GraphicsUnit.Pixel);

    private Font _fpsFont;

    public event EventHandler FPSVisibleChanged;
    public event EventHandler FPSFontChanged;
    public event EventHandler FPSColor1Changed;
    public event EventHandler FPSColor2Changed;

    private bool _fpsVisible = true;
    private Color _fpsColor1 = Color.Salmon;
    private Color _fpsColor2 = Color.OrangeRed;

    public VideoImage()
    {
      _fpsFont = _defaultFPSFont;
    }

    protected override IImageRenderer GetRenderer(ImageRenderer renderer)
    {
      IImageRenderer result;

      switch (renderer)
      {
        case ImageRenderer.GDI:
          result = new GdiVideoImageRenderer<VideoImage>(this);
          break;
        case ImageRenderer.GDIPlus:
          result = new GdiPlusVideoImageRenderer<VideoImage>(this);
          break;
        // D3D has no video renderer here and throws NotSupportedException; any unlisted value
        // falls back to GDI+.
        case ImageRenderer.D3D:
          throw new NotSupportedException();

        default:
          result = new GdiPlusVideoImageRenderer<VideoImage>(this);
          break;
      }

      return result;
    }

    [Category("Appearance")]
    [DefaultValue(true)]
    public Boolean FPSVisible
    {
      get { return _fpsVisible; }

      set
      {
        // The renderer reads FPSVisible at draw time, so hiding the readout also stops automatic
        // frame counting.
        _fpsVisible = value;
        FPSVisibleChanged?.Invoke(this, EventArgs.Empty);
        this.Invalidate();
      }
    }

    [Category("Appearance")]
    public Font FPSFont
    {
      get { return _fpsFont; }

      set
      {
        _fpsFont = value;
        this.FPSFontChanged?.Invoke(this, EventArgs.Empty);
        this.Invalidate();
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof(Color), "Salmon")]
    public Color FPSColor1
    {
      get { return _fpsColor1; }

      set
      {
        _fpsColor1 = value;
        // The GDI video renderer rebuilds its first brush on this event, before the repaint
        // requested below.
        FPSColor1Changed?.Invoke(this, EventArgs.Empty);
        this.Invalidate();
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof(Color), "OrangeRed")]
    public Color FPSColor2
    {
      get { return _fpsColor2; }

      set
      {
        _fpsColor2 = value;
        FPSColor2Changed?.Invoke(this, EventArgs.Empty);
        this.Invalidate();
      }
    }
  }
}
