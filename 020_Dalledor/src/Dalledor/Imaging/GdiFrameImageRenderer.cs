/*
 * Paints a frame image by letting the GDI video renderer draw the picture and FPS text, then
 * drawing the image's frames on top.
 */
namespace Dalledor.Imaging
{
  using System.Drawing;
  using System.Windows.Forms;

  internal class GdiFrameImageRenderer<T> : GdiVideoImageRenderer<T>
    where T : FrameImage
  {
    public GdiFrameImageRenderer(T frameImage)
      : base(frameImage)
    {
    }

    public override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Exceptions from frame drawing are swallowed, so the paint still completes.
      try
      {
        this.DrawFrames(e.Graphics);
      }
      catch
      {
      }
    }

    protected virtual void DrawFrames(Graphics graphics)
    {
      if (graphics != null)
        FrameRenderer.RenderFrames(_image, graphics);
    }
  }
}
