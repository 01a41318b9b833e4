/*
 * Draws the tab strip's menu glyph inside Bounds. When IsMouseOver is set, it first draws a
 * highlight fill and border, then a black bar above a downward triangle. The caller sets Bounds
 * and IsMouseOver before calling DrawGlyph.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.Versioning;

namespace Dalledor.Controls;

[SupportedOSPlatform("windows")]
internal sealed class TabStripMenuGlyph
{
    private readonly ToolStripProfessionalRenderer _renderer;

    public bool IsMouseOver { get; set; }
    public Rectangle Bounds { get; set; } = Rectangle.Empty;

    internal TabStripMenuGlyph(ToolStripProfessionalRenderer renderer)
    {
        _renderer = renderer;
    }

    /// <summary>
    /// Render glyph in tab strip.
    /// </summary>
    public void DrawGlyph(Graphics g)
    {
        if (IsMouseOver)
        {
            Color color = _renderer.ColorTable.ButtonSelectedHighlight;
            g.FillRectangle(new SolidBrush(color), Bounds);
            Rectangle rectBorder = Bounds;
            // DrawRectangle's outline spans Width+1 by Height+1 pixels, so shrinking by one keeps
            // the border inside Bounds.
            rectBorder.Width--;
            rectBorder.Height--;
            g.DrawRectangle(SystemPens.Highlight, rectBorder);
        }

        // Paint glyph
        SmoothingMode smooth = g.SmoothingMode;
        // The caller's smoothing mode is saved and restored at the end, so the glyph draws with
        // default smoothing without changing later drawing.
        g.SmoothingMode = SmoothingMode.Default;
        using (Pen pen = new Pen(Color.Black))
        {
            pen.Width = 2f;
            // Top line
            g.DrawLine(pen,
                new Point(Bounds.Left + Bounds.Width / 3 - 2, Bounds.Height / 2 - 1),
                new Point(Bounds.Right - Bounds.Width / 3, Bounds.Height / 2 - 1));
        }

        // Fill bottom triangle
        g.FillPolygon(Brushes.Black, new Point[] {
            new Point(Bounds.Left + Bounds.Width / 3 - 2, Bounds.Height / 2 + 2),
            new Point(Bounds.Right - Bounds.Width / 3, Bounds.Height / 2 + 2),
            new Point(Bounds.Left + Bounds.Width / 2 - 1, Bounds.Bottom - 4) });

        g.SmoothingMode = smooth;
    }
}
