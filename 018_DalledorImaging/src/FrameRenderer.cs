/*
 * Draws the frame overlays of a FrameImage onto a Graphics. Each visible frame is placed in screen
 * space and then either handed to its own paint handler or drawn as fill, outline, caption and
 * optional coordinate labels. Last, the selected frame gets a selection outline and four corner
 * markers. Errors are caught per frame and separately for the selection, logged as warnings, and
 * never stop the rest of the drawing.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Imaging
{
    internal static class FrameRenderer
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(FrameRenderer));

        public static void RenderFrames(FrameImage image, Graphics graphics)
        {
            Verify.Argument.IsNotNull(image, "image");
            Verify.Argument.IsNotNull(graphics, "graphics");

            if (graphics == null)
                return;

            // With FramesVisible off, neither the frames nor the selection are drawn.
            if (!image.FramesVisible)
                return;

            foreach (var frame in image.Frames)
            {
                if (!frame.Visible)
                    continue;

                try
                {
                    // With Screen the frame's rectangle is used as is; otherwise it is converted
                    // from matrix coordinates to screen coordinates.
                    Rectangle r = (image.FramePixel == FramePixel.Screen)
                        ? frame.Rect
                        : image.CoordConverter.ConvertMatrixToScreen(frame.Rect, frame.Outline);

                    if (frame.UserPaint)
                    {
                        // A user-painted frame gets the converted rectangle r as the clip.
                        frame.RaisePaintEvent(new PaintEventArgs(graphics, r));
                    }
                    else
                    {
                        // Draw order is fill, outline, then a caption centred horizontally 14
                        // pixels above r's top. A null Brush leaves the frame unfilled, and the
                        // outline pen is created per frame and disposed after use.
                        if (frame.Brush != null)
                            graphics.FillRectangle(frame.Brush, r);

                        using (var pen = frame.CreatePen())
                            graphics.DrawRectangle(pen, r);

                        //вывод текста фрейма над фреймом--
                        if (!string.IsNullOrEmpty(frame.Text))
                            using (var brush = new SolidBrush(frame.Color))
                            using (var sf = new StringFormat { Alignment = StringAlignment.Center })
                                graphics.DrawString(
                                    frame.Text,
                                    image.CoordsFont,
                                    brush,
                                    (r.Left + r.Right) / 2,
                                    r.Top - 14,
                                    sf);

                        // Coordinate labels show frame.Rect values, not the converted r, while
                        // their positions come from r. X and Y are joined with a comma: ShowCoords
                        // X|Y on Rect (5,7,…) gives "5,7", and Y alone gives "7".
                        if (frame.ShowCoords != BoundsSpecified.None)
                            using (var brush = new SolidBrush(frame.Color))
                            {
                                var text = new StringBuilder();
                                if ((frame.ShowCoords & BoundsSpecified.X) != 0)
                                    text.Append(frame.Rect.X);
                                if ((frame.ShowCoords & BoundsSpecified.Y) != 0)
                                {
                                    if (text.Length != 0)
                                        text.Append(',');
                                    text.Append(frame.Rect.Y);
                                }

                                //вывод ширины фрейма по центру--
                                if ((frame.ShowCoords & BoundsSpecified.Width) != 0)
                                {
                                    // The width is centred under the bottom edge. For r.Left 10,
                                    // r.Right 110 and text 20 wide, x = (10+110-20)/2 = 50.
                                    string widthText = string.Format(CultureInfo.InvariantCulture, "{0}", frame.Rect.Width);
                                    SizeF size = graphics.MeasureString(widthText, image.CoordsFont);
                                    graphics.DrawString(widthText, image.CoordsFont, brush,
                                        (r.Left + r.Right - size.Width) / 2, r.Bottom);
                                }

                                //вывод высоты фрейма по центру--
                                if ((frame.ShowCoords & BoundsSpecified.Height) != 0)
                                {
                                    // The height sits just right of r, centred vertically on it in
                                    // the same way.
                                    string heightText = string.Format(CultureInfo.InvariantCulture, "{0}", frame.Rect.Height);
                                    SizeF size = graphics.MeasureString(heightText, image.CoordsFont);
                                    graphics.DrawString(heightText, image.CoordsFont, brush,
                                        r.Right, (r.Top + r.Bottom - size.Height) / 2);
                                }

                                //вывод x,y фрейма в левом верхнем углу--
                                graphics.DrawString(text.ToString(), image.CoordsFont, brush, r.X, r.Y);
                            }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one frame is logged with the frame's string form, and the loop
                    // moves on to the next frame.
                    Log.Warn(string.Format(CultureInfo.InvariantCulture, "Ошибка отрисовки рамки {0}", frame), ex);
                }
            }

            try
            {
                // -1 means no selection. The selected frame is converted like the others but drawn
                // regardless of its Visible flag.
                if (image.SelectedFrameIndex != -1)
                {
                    Rectangle r = (image.FramePixel == FramePixel.Screen)
                        ? image.SelectedFrame.Rect
                        : image.CoordConverter.ConvertMatrixToScreen(
                            image.SelectedFrame.Rect,
                            image.SelectedFrame.Outline
                        );

                    using (var p = new Pen(image.SelectionColor, image.SelectionPenWidth))
                        graphics.DrawRectangle(p, r);

                    // Markers are size-by-size squares inside each corner of r. Example: r
                    // (10,10,100,50) with size 6 puts them at (10,10), (10,54), (104,10) and
                    // (104,54).
                    int size = image.MarkerSize;
                    var markerRectangles = new[]
                    {
                        new Rectangle(r.Left, r.Top, size, size),
                        new Rectangle(r.Left, r.Bottom - size, size, size),
                        new Rectangle(r.Right - size, r.Top, size, size),
                        new Rectangle(r.Right - size, r.Bottom - size, size, size),
                    };

                    // Markers use a default-width pen, unlike the outline, which uses
                    // SelectionPenWidth.
                    using (var p = new Pen(image.SelectionColor))
                        graphics.DrawRectangles(p, markerRectangles);
                }
            }
            catch (Exception ex)
            {
                Log.Warn("Ошибка отрисовки выделения рамки", ex);
            }
        }
    }
}
