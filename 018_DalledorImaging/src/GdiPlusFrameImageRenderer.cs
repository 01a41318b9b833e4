/*
 * GDI+ video renderer that draws the frame overlays on top after the base painting and FPS
 * counter. Any exception from frame drawing is swallowed, so frames can never make a paint fail.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Imaging
{
    internal class GdiPlusFrameImageRenderer<T> : GdiPlusVideoImageRenderer<T> where T : FrameImage
    {
        public GdiPlusFrameImageRenderer(T frameImage) 
            : base(frameImage)
        {
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                DrawFrames(e.Graphics);
            }
            catch
            {
                // ignored
            }
        }

        protected virtual void DrawFrames(Graphics g)
        {
            if (g != null)
                FrameRenderer.RenderFrames(_image, g);
        }
    }
}
