/*
 * Draws the frames of a FrameImage onto a Graphics, then the selected frame's highlight on top.
 * Each visible frame's rectangle is mapped to screen coordinates or used as is. The frame then
 * either goes to its own paint handler or is filled, outlined and labelled with text and
 * coordinates. An exception in one frame is logged and the loop moves on to the next. The
 * selection is drawn last, in its own try block, so it sits above every frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dalledor.Diagnostics.Logs;
using Dalledor.Verify;

namespace Dalledor.Imaging
{
    internal static class FrameRenderer
    {
        static readonly ILog Log = LogManager.GetLog(typeof(FrameRenderer));

        public static void RenderFrames(FrameImage image, Graphics graphics)
        {
            Argument.IsNotNull(image, "image");
            Argument.IsNotNull(graphics, "graphics");
            if (graphics == null)
                return;

            // Returning here also skips the selection highlight below, not just the frame list.
            if (image.FramesVisible == false)
                return;

            foreach (var frame in image.Frames)
            {
                if (frame.Visible == false)
                    continue;

                try
                {
                    // A FramePixel of zero uses frame.Rect unchanged; any other value maps it
                    // through the coordinate converter together with Outline.
                    var destRect = (int)image.FramePixel == 0 ? frame.Rect : image.CoordConverter.ConvertMatrixToScreen(frame.Rect, frame.Outline);
                    if (frame.UserPaint)
                    {
                        // A user-painted frame gets the mapped destRect as the clip.
                        frame.RaisePaintEvent(new PaintEventArgs(graphics, destRect));
                    }
                    else
                    {
                        // заливаем фреймы
                        if (frame.Brush != null)
                            graphics.FillRectangle(frame.Brush, destRect);

						// рисуем фрейм
						using (Pen framePen = frame.CreatePen())
                            graphics.DrawRectangle(framePen, destRect);

						// рисуем текст
						if (!String.IsNullOrEmpty(frame.Text))
						{
							// рисуем текст
							using (var textBrush = new SolidBrush(frame.Color))
							using (StringFormat sf = new StringFormat()
							{
								Alignment = StringAlignment.Center
							})
							{
								// The title is centered over the frame, 14 pixels above its top
								// edge; for destRect spanning x 10 to 50 with top 30 the anchor is
								// (30, 16).
								int x = (destRect.Left + destRect.Right) / 2;
								int y = destRect.Top - 14;
								graphics.DrawString(frame.Text, image.CoordsFont, textBrush, x, y, sf);
							}
						}

						// рисуем координаты
						if (frame.ShowCoords != BoundsSpecified.None)
						{
							using (SolidBrush brush = new SolidBrush(frame.Color))
							{
								// The corner label holds X, Y, or both joined by a comma, taken
								// from frame.Rect (matrix units), not destRect; a Rect at (12, 7)
								// with both flags gives "12,7".
								System.Text.StringBuilder sb = new System.Text.StringBuilder();

								if ((frame.ShowCoords & BoundsSpecified.X) != 0)
									sb.Append(frame.Rect.X);

								if ((frame.ShowCoords & BoundsSpecified.Y) != 0)
								{
									if (sb.Length != 0)
										sb.Append(',');
									sb.Append(frame.Rect.Y);
								}

								if ((frame.ShowCoords & BoundsSpecified.Width) != 0)
								{
									string text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", frame.Rect.Width);
									var size = graphics.MeasureString(text, image.CoordsFont);
									// The width goes below the frame, centered: left is (Left +
									// Right - text width) / 2, top is destRect's bottom.
									graphics.DrawString(text, image.CoordsFont, brush, (destRect.Left + destRect.Right - size.Width) / 2, destRect.Y + destRect.Height);
								}

								if ((frame.ShowCoords & BoundsSpecified.Height) != 0)
								{
									string text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", frame.Rect.Height);
									var size = graphics.MeasureString(text, image.CoordsFont);
									// The height goes past the right edge, centered vertically the
									// same way.
									graphics.DrawString(text, image.CoordsFont, brush, destRect.Left + destRect.Width, (destRect.Top + destRect.Bottom - size.Height) / 2);
								}

								graphics.DrawString(sb.ToString(), image.CoordsFont, brush, destRect.X, destRect.Y);
							}
						}
                    }
                }
                catch (Exception ex)        
                {
                    FrameRenderer.Log.WarnFormat(ex, "Ошибка отрисовки рамки {0}", frame);
                }
            }

            // выделенную отдельно рисуем
			try
			{
				if (image.SelectedFrame != null)
				{
					// Uses the same FramePixel mapping rule as the frames above.
					var selectedRect = (int)image.FramePixel == 0 ?
							image.SelectedFrame.Rect :
							image.CoordConverter.ConvertMatrixToScreen(image.SelectedFrame.Rect, image.SelectedFrame.Outline);
					using (Pen selectionPen = new Pen(image.SelectionColor, image.SelectionPenWidth))
						graphics.DrawRectangle(selectionPen, selectedRect);

					int markerSize = image.MarkerSize;
					// Four squares of MarkerSize sit inside the corners; a 100x60 selection at
					// (0,0) with size 6 gives (0,0), (0,54), (94,0) and (94,54).
					Rectangle[] markers = new Rectangle[]{
					    new Rectangle(selectedRect.Left, selectedRect.Top, markerSize, markerSize),
						new Rectangle(selectedRect.Left, selectedRect.Bottom - markerSize, markerSize, markerSize),
						new Rectangle(selectedRect.Right - markerSize, selectedRect.Top, markerSize, markerSize),
						new Rectangle(selectedRect.Right - markerSize, selectedRect.Bottom - markerSize, markerSize, markerSize)
					};
					using (Pen markersPen = new Pen(image.SelectionColor))
						graphics.DrawRectangles(markersPen, markers);
				}
			}
			catch (Exception ex)
			{
                FrameRenderer.Log.Warn("Ошибка отрисовки выделения рамки", ex);
			}
        }
    }
}
