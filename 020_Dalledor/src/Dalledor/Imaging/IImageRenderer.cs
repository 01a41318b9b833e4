/*
 * Contract for a renderer that exposes an Image, can clear its cache, and paints through WinForms
 * PaintEventArgs.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Imaging
{
  public interface IImageRenderer
  {
    Image Image { get; }
    void ResetCache();
    void OnPaintBackground(PaintEventArgs e);
    void OnPaint(PaintEventArgs e);
  }
}
