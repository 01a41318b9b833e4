/*
 * Paints a menu glyph inside Bounds. When IsMouseOver is set, it first draws a highlight fill from
 * the renderer's color table with a highlight border. It then draws a thick horizontal bar above a
 * downward-pointing triangle. The caller sets Bounds and IsMouseOver before each DrawGlyph call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dalledor.Controls;

/// <summary>
/// Summary description for TabStripMenuGlyph.
/// </summary>
internal sealed class TabStripMenuGlyph
{
    private readonly ToolStripProfessionalRenderer _renderer;

    internal TabStripMenuGlyph( ToolStripProfessionalRenderer renderer )
    {
        _renderer = renderer;
    }

    public bool IsMouseOver { get; set; }

    public Rectangle Bounds { get; set; } = Rectangle.Empty;

    public void DrawGlyph( Graphics g )
    {
        if ( IsMouseOver )
        {
            Color mBtnSelected = _renderer.ColorTable.ButtonSelectedHighlight;

            g.FillRectangle( new SolidBrush( mBtnSelected ), Bounds );

            var rectHover = Bounds;
            // Shrinking by one pixel keeps the outline inside Bounds, because DrawRectangle covers
            // width plus one pixels.
            rectHover.Width--;
            rectHover.Height--;
            g.DrawRectangle( SystemPens.Highlight, rectHover );
        }

        // The mode is saved here and restored at the end so the caller's Graphics keeps its
        // smoothing mode.
        var smoothingMode = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.Default;

        using ( var pen = new Pen( Color.Black ) )
        {
            pen.Width = 2;

            g.DrawLine( pen, new Point( Bounds.Left + Bounds.Width / 3 - 2, Bounds.Height / 2 - 1 ),
                new Point( Bounds.Right - Bounds.Width / 3, Bounds.Height / 2 - 1 ) );
        }

        // For Bounds (0,0,15,16) the bar runs from x=3 to x=10 at y=7, and the triangle is
        // (3,10),(10,10),(6,12).
        g.FillPolygon( Brushes.Black, new[]
        {
                new Point( Bounds.Left + Bounds.Width/3-2, Bounds.Height/2+2 ),
                new Point( Bounds.Right - Bounds.Width/3, Bounds.Height/2+2 ),
                new Point( Bounds.Left + Bounds.Width / 2-1, Bounds.Bottom-4 )
            }
        );

        g.SmoothingMode = smoothingMode;
    }
}
