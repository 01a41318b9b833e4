using System.Drawing;

namespace Recar2.UI
{
    /// <summary>
    /// Draws a picture onto a graphics surface (for example NoImageRenderer's "no image" frame);
    /// ImageRendererExtensions draw it onto a Graphics or into an image matrix.
    /// </summary>
    public interface IImageRenderer
    {
        void Render(Graphics g);
    }
}
