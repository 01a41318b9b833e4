/*
 * Same as the GDI variant but built on the GDI+ video renderer: the base paint runs first, then
 * the image's frames are drawn over it.
 */
namespace Dalledor.Imaging
{
  using System.Drawing;
  using System.Windows.Forms;

  internal class GdiPlusFrameImageRenderer<T> : GdiPlusVideoImageRenderer<T>
    where T : FrameImage
  {
    public GdiPlusFrameImageRenderer(T frameImage)
      : base(frameImage)
    {
    }

    public override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Any exception while drawing frames is swallowed here.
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
