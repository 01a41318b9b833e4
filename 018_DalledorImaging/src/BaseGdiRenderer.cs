/*
 * Shared painting base for the GDI and GDI+ image renderers. OnPaint first fills the margins
 * around the image's view rectangle with the back colour. It then lets the subclass draw the
 * matrix through DrawImage, and finally draws the header, footer and text labels on top. The
 * brushes and string formats follow the image's colours and alignments: the constructor subscribes
 * to the image's change events, and each change rebuilds the matching brush or updates the
 * alignment in place. Dispose unsubscribes first and only then frees these objects, so no late
 * event can recreate a brush after it is released.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Абстрактный для всех GDI+ рендереров.
    /// </summary>
    internal abstract class BaseGdiRenderer<T> : IImageRenderer, IDisposable where T : Image
    {
        protected readonly T _image; // The image being rendered.

        /// <summary>
        /// Draws the matrix itself. OnPaint calls it after the margins are filled and before any
        /// text, so the text always lands on top of the picture.
        /// </summary>
        protected abstract void DrawImage(PaintEventArgs e);

        public BaseGdiRenderer(T image)
        {
            // Checked before any other use, because the formats and brushes below read the image's
            // colours and alignments.
            Verify.Argument.IsNotNull(image, "image");

            _image = image;
            HeaderStringFormat = new StringFormat
            {
                Alignment = _image.TextAlign,
            };
            FooterStringFormat = new StringFormat
            {
                Alignment = _image.FooterTextAlign
            };

            BackBrush = new SolidBrush(_image.BackColor);
            HeaderBrush = new SolidBrush(_image.ForeColor);
            FooterBrush = new SolidBrush(_image.FooterColor);
            // Subscription runs last, after every brush and format exists, so a handler never
            // finds one missing. Because the method is virtual, a subclass override runs here
            // before that subclass's own constructor body, so an override must not rely on
            // anything that body sets.
            AttachToImage();
        }

        protected virtual void AttachToImage()
        {
            _image.BackColorChanged += OnBackColorChanged;
            _image.ForeColorChanged += OnForeColorChanged;
            _image.FooterColorChanged += OnFooterColorChanged;
            _image.TextAlignChanged += OnTextAlignChanged;
            _image.FooterTextAlignChanged += OnFooterTextAlignChanged;
        }

        /// <summary>
        /// Must mirror AttachToImage exactly. Dispose calls it before FreeResources.
        /// </summary>
        protected virtual void DetachFromImage()
        {
            _image.BackColorChanged -= OnBackColorChanged;
            _image.ForeColorChanged -= OnForeColorChanged;
            _image.FooterColorChanged -= OnFooterColorChanged;
            _image.TextAlignChanged -= OnTextAlignChanged;
            _image.FooterTextAlignChanged -= OnFooterTextAlignChanged;
        }

        /// <summary>
        /// The colour handlers replace these brushes rather than mutating them, and FreeResources
        /// sets them to null.
        /// </summary>
        protected Brush BackBrush { get; private set; }
        protected Brush HeaderBrush { get; private set; }
        protected Brush FooterBrush { get; private set; }
        protected StringFormat HeaderStringFormat { get; }
        protected StringFormat FooterStringFormat { get; }

        /// <summary>
        /// Each colour handler disposes the old brush before creating one from the current colour,
        /// so only one brush per role is alive.
        /// </summary>
        private void OnBackColorChanged(object sender, EventArgs e)
        {
            BackBrush?.Dispose();
            BackBrush = new SolidBrush(_image.BackColor);
        }

        private void OnForeColorChanged(object sender, EventArgs e)
        {
            HeaderBrush?.Dispose();
            HeaderBrush = new SolidBrush(_image.ForeColor);
        }

        private void OnFooterColorChanged(object sender, EventArgs e)
        {
            FooterBrush?.Dispose();
            FooterBrush = new SolidBrush(_image.FooterColor);
        }

        /// <summary>
        /// StringFormat alignment is mutable, so the alignment handlers update the same object
        /// instead of replacing it.
        /// </summary>
        private void OnTextAlignChanged(object sender, EventArgs e)
        {
            HeaderStringFormat.Alignment = _image.TextAlign;
        }

        private void OnFooterTextAlignChanged(object sender, EventArgs e)
        {
            FooterStringFormat.Alignment = _image.FooterTextAlign;
        }

        /// <summary>
        /// This base keeps no cache; renderers that cache matrix data override this method.
        /// </summary>
        public virtual void ResetCache()
        {
        }

        public Image Image => _image;

        /// <summary>
        /// Fills only the strips of the client area outside ViewRect that intersect the clip.
        /// Example: a 120x90 client with view (10,20,100,50) gives left (0,0,10,90), right
        /// (110,0,10,90), top (10,0,100,20) and bottom (10,70,100,20). When the view size equals
        /// the client size, nothing is filled. An empty view fills the whole clip.
        /// </summary>
        private void DrawBackground(PaintEventArgs e)
        {
            Rectangle clipRectangle = e.ClipRectangle;
            if (clipRectangle.Width <= 0 || clipRectangle.Height <= 0)
                return;

            var viewRect = _image.ViewRect;
            var clientSize = _image.ClientSize;
            if (viewRect.Size != clientSize)
            {
                Graphics g = e.Graphics;
                if (viewRect.Width <= 0 || viewRect.Height <= 0)
                {
                    g.FillRectangle(BackBrush, clipRectangle);
                    return;
                }

                var leftRect = Rectangle.Intersect(clipRectangle, new Rectangle(
                    0, 0, viewRect.Left, clientSize.Height));

                var rightRect = Rectangle.Intersect(clipRectangle, new Rectangle(
                    viewRect.Right, 0, clientSize.Width - viewRect.Right, clientSize.Height));

                // clientSize.Width - viewRect.Left - (clientSize.Width - viewRect.Right) reduces
                // to viewRect.Width. The top and bottom strips therefore span only the gap between
                // the left and right strips and never overlap them.
                var topRect = Rectangle.Intersect(clipRectangle, new Rectangle(
                    viewRect.Left, 0, clientSize.Width - viewRect.Left - (clientSize.Width - viewRect.Right), viewRect.Top));

                var bottomRect = Rectangle.Intersect(clipRectangle, new Rectangle(
                    viewRect.Left, viewRect.Bottom, clientSize.Width - viewRect.Left - (clientSize.Width - viewRect.Right), clientSize.Height - viewRect.Bottom));

                // Intersect yields an empty rectangle when a strip lies outside the clip or has
                // zero size, and those strips are skipped.
                if (leftRect.Width > 0 && leftRect.Height > 0)
                    g.FillRectangle(BackBrush, leftRect);

                if (rightRect.Width > 0 && rightRect.Height > 0)
                    g.FillRectangle(BackBrush, rightRect);

                if (topRect.Width > 0 && topRect.Height > 0)
                    g.FillRectangle(BackBrush, topRect);

                if (bottomRect.Width > 0 && bottomRect.Height > 0)
                    g.FillRectangle(BackBrush, bottomRect);
            }
        }

        /// <summary>
        /// Left empty; all background work happens in OnPaint through DrawBackground.
        /// </summary>
        public virtual void OnPaintBackground(PaintEventArgs e)
        {
        }

        public virtual void OnPaint(PaintEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            // An empty clip means there is nothing to repaint, so all three stages are skipped.
            if (e.ClipRectangle.IsEmpty)
                return;

            DrawBackground(e);
            DrawImage(e);
            DrawText(e);
        }

        /// <summary>
        /// Header and footer are full-width bands at the top and bottom of the client area, each
        /// DpiConverter.DefaultToCurrent.RescaleY(28) high. A null or empty text is not drawn.
        /// Visible labels follow in collection order, so later labels paint over earlier ones.
        /// </summary>
        private void DrawText(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int deviceHeight = DpiConverter.DefaultToCurrent.RescaleY(28);
            var headerRect = new RectangleF(
                0, 0, _image.ClientSize.Width, deviceHeight);

            var footerRect = new RectangleF(
                0, _image.ClientSize.Height - deviceHeight, _image.ClientSize.Width, deviceHeight);

            if (!string.IsNullOrEmpty(_image.Text))
                g.DrawString(_image.Text, _image.Font, HeaderBrush, headerRect, HeaderStringFormat);

            if (!string.IsNullOrEmpty(_image.FooterText))
                g.DrawString(_image.FooterText, _image.FooterFont, FooterBrush, footerRect, FooterStringFormat);

            foreach (var label in _image.TextLabels)
            {
                if (!label.Visible)
                    continue;

                DrawTextLabel(g, label);
            }
        }

        /// <summary>
        /// Each label gets a temporary brush in its own colour, disposed right after drawing, and
        /// its Bounds become the layout rectangle.
        /// </summary>
        protected static void DrawTextLabel(Graphics g, TextLabel label)
        {
            var sf = label.GetStringFormat();
            var rect = label.Bounds;
            var rectf = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            using (var brush = new SolidBrush(label.Color))
                g.DrawString(label.Text, label.Font, brush, rectf, sf);
        }

        protected virtual void FreeResources()
        {
            if (BackBrush != null)
            {
                BackBrush.Dispose();
                BackBrush = null;
            }
            if (HeaderBrush != null)
            {
                HeaderBrush.Dispose();
                HeaderBrush = null;
            }
            if (FooterBrush != null)
            {
                FooterBrush.Dispose();
                FooterBrush = null;
            }
            HeaderStringFormat.Dispose();
            FooterStringFormat.Dispose();
        }

        /// <summary>
        /// Detaching comes first, so no colour change event can recreate a brush after
        /// FreeResources has released it.
        /// </summary>
        public void Dispose()
        {
            DetachFromImage();
            FreeResources();
        }
    }
}
