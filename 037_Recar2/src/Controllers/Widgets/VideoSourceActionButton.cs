/*
 * Draws a small square button for one video source action and runs that action for as long as the
 * button is held down. Pressing calls Start and releasing calls Stop. Each mouse-over or press
 * change triggers a repaint, and the background colour reflects the current state. Rendering is
 * implemented twice, once for GDI+ and once for OpenGL, with identical geometry: a plus sign for
 * ZoomIn and a minus sign for ZoomOut.
 */
namespace Recar2.Controllers.Widgets
{
    using System;
    using System.Drawing;
    using Dalledor;
    using Dalledor.Framework;
    using Dalledor.GdiPlus;
    using Dalledor.OpenGL;
    using Dalledor.Video.Interactive;
    using Dalledor.Widgets;

    internal sealed class VideoSourceActionButton : Widget
    {
        public VideoSourceActionButton([NotNull] IVideoSourceAction action) : base(WidgetFlags.None)
        {
            Verify.Argument.IsNotNull(action, nameof(action));
            Action = action;
            // A 25x25 square at default DPI, scaled to the current DPI.
            Size = DpiConverter.DefaultToCurrent.Rescale(new Size(25, 25));
        }

        [NotNull]
        public IVideoSourceAction Action { get; }

        protected override void OnIsMouseOverChanged(EventArgs e)
        {
            // Repaint so the background switches between its idle and hover colours.
            Invalidate();
            base.OnIsMouseOverChanged(e);
        }

        protected override void OnIsPressedChanged(EventArgs e)
        {
            // The action runs only while the button is pressed: press calls Start, release calls
            // Stop.
            if (IsPressed)
                Action.Start();
            else
                Action.Stop();

            Invalidate();
            base.OnIsPressedChanged(e);
        }

        private Color GetBackColor()
        {
            // Pressed takes precedence over hover, and hover over idle.
            if (IsPressed)
                return Color.White;

            if (IsMouseOver)
                return Color.LightGray;

            return Color.Gray;
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            // Any other context type draws nothing.
            switch (context)
            {
                case GdiPlusRenderContext gdiPlus:
                    RenderGdiPlus(gdiPlus.Graphics, location, clipRectangle);
                    break;
                case OpenGLRenderContext openGl:
                    RenderOpenGl(location);
                    break;
            }
        }

        private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
        {
            var rect = new Rectangle(location, Size);
            using (var backBrush = new SolidBrush(GetBackColor()))
                graphics.FillRectangle(backBrush, rect);

            // Action types other than ZoomIn and ZoomOut get only the background.
            switch (Action.ActionType)
            {
                case ActionType.ZoomIn:
                    {
                        // Horizontal bar of the plus: inset 5 px on each side, a fifth of the
                        // height, centred vertically. On a 25x25 rect it is 15x5 at an offset of
                        // (5, 10).
                        var arrow = rect;
                        arrow.X += 5;
                        arrow.Width -= 10;
                        arrow.Height /= 5;
                        arrow.Y += (rect.Height - arrow.Height) / 2;
                        graphics.FillRectangle(Brushes.Black, arrow);

                        // Vertical bar: the same shape rotated, which on 25x25 gives 5x15 at an
                        // offset of (10, 5). The 5 px inset is not rescaled for DPI.
                        arrow = rect;
                        arrow.Y += 5;
                        arrow.Height -= 10;
                        arrow.Width /= 5;
                        arrow.X += (rect.Width - arrow.Width) / 2;
                        graphics.FillRectangle(Brushes.Black, arrow);
                        break;
                    }
                case ActionType.ZoomOut:
                    {
                        // The minus sign is the plus sign's horizontal bar alone.
                        var arrow = rect;
                        arrow.X += 5;
                        arrow.Width -= 10;
                        arrow.Height /= 5;

                        arrow.Y += (rect.Height - arrow.Height) / 2;
                        graphics.FillRectangle(Brushes.Black, arrow);
                        break;
                    }
            }
        }

        /// <summary>
        /// Mirrors RenderGdiPlus step for step, using the Shapes helpers instead of Graphics.
        /// </summary>
        private void RenderOpenGl(Point location)
        {
            var rect = new Rectangle(location, Size);
            var backBrush = GetBackColor();
            Shapes.FillRectangle(rect, backBrush);

            switch (Action.ActionType)
            {
                case ActionType.ZoomIn:
                    {
                        var arrow = rect;
                        arrow.X += 5;
                        arrow.Width -= 10;
                        arrow.Height /= 5;
                        arrow.Y += (rect.Height - arrow.Height) / 2;
                        Shapes.FillRectangle(arrow, Color.Black);

                        arrow = rect;
                        arrow.Y += 5;
                        arrow.Height -= 10;
                        arrow.Width /= 5;
                        arrow.X += (rect.Width - arrow.Width) / 2;
                        Shapes.FillRectangle(arrow, Color.Black);
                        break;
                    }
                case ActionType.ZoomOut:
                    {
                        var arrow = rect;
                        arrow.X += 5;
                        arrow.Width -= 10;
                        arrow.Height /= 5;

                        arrow.Y += (rect.Height - arrow.Height) / 2;
                        Shapes.FillRectangle(arrow, Color.Black);
                        break;
                    }
            }
        }
    }
}
