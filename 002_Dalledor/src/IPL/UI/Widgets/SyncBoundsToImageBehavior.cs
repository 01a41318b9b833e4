/*
 * Finds the image shown under a region widget and copies its visible image rectangle into
 * ImageBounds and its on-screen placement into RegionBounds. Bind looks first at the widget's host
 * control and otherwise walks up the parents for an image display widget, subscribing to the
 * changes of whichever it finds; every host, parent, bounds or image change leads to UpdateBounds.
 * Only one of the two sources is held at a time, as Bind always unbinds first.
 */
using System;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.Widgets;
using Image = Dalledor.Imaging.Image;

namespace Dalledor.IPL.UI.Widgets
{
    /// <summary>
    /// Keeps <see cref="RegionWidget.RegionBounds"/> (where the image is shown, in the region
    /// widget's coordinates) and <see cref="RegionWidget.ImageBounds"/> (the part of the image
    /// shown, in image pixels) in step with the image under the region: the
    /// <see cref="Dalledor.Imaging.Image"/> control hosting the widget tree, or else an
    /// <see cref="ImageDataDisplayWidget"/> among the region widget's ancestors.
    /// </summary>
    public class SyncBoundsToImageBehavior : WidgetBehavior<RegionWidget>
    {
        /// <summary>
        /// At most one of _image and _imageWidget is non-null after Bind.
        /// </summary>
        private Image _image;
        private ImageDataDisplayWidget _imageWidget;

        protected override void Attach(RegionWidget widget)
        {
            base.Attach(widget);
            widget.HostChanged += OnWidgetHostChanged;
            // A new parent can put a different image widget above the region, so it rebinds just
            // as a host change does.
            widget.ParentChanged += OnWidgetHostChanged;
            // Moving the region widget changes the client coordinates of the image, so bounds are
            // recomputed.
            widget.BoundsChanged += OnWidgetBoundsChanged;
            Bind();
        }

        protected override void Detach(RegionWidget widget)
        {
            widget.HostChanged -= OnWidgetHostChanged;
            widget.ParentChanged -= OnWidgetHostChanged;
            widget.BoundsChanged -= OnWidgetBoundsChanged;
            // Unbinds before base.Detach, while Widget is still set.
            Unbind();
            base.Detach(widget);
        }

        private void OnWidgetHostChanged(object sender, EventArgs e)
        {
            Bind();
        }

        private void OnWidgetBoundsChanged(object sender, BoundsChangedEventArgs e)
        {
            UpdateBounds();
        }

        private void OnImageChanged(object sender, EventArgs e)
        {
            UpdateBounds();
        }

        private void OnImageRenderBoundsChanged(object sender, ImageRenderBoundsChangedEventArgs e)
        {
            UpdateBounds();
        }

        private void Unbind()
        {
            if (_image != null)
            {
                _image.ViewRectChanged -= OnImageChanged;
                _image.MatrixRectChanged -= OnImageChanged;
                _image = null;
            }

            if (_imageWidget != null)
            {
                _imageWidget.ImageRenderBoundsChanged -= OnImageRenderBoundsChanged;
                _imageWidget.BoundsChanged -= OnWidgetBoundsChanged;
                _imageWidget = null;
            }
        }

        private void Bind()
        {
            Unbind();

            // The hosting Image control comes first; otherwise the nearest image widget above the
            // region.
            _image = Widget?.HostControl as Image;
            if (_image != null)
            {
                _image.ViewRectChanged += OnImageChanged;
                _image.MatrixRectChanged += OnImageChanged;
            }
            else
            {
                for (var parent = Widget?.Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is ImageDataDisplayWidget imageWidget)
                    {
                        _imageWidget = imageWidget;
                        _imageWidget.ImageRenderBoundsChanged += OnImageRenderBoundsChanged;
                        // The image widget's own moves shift where its image lies relative to the
                        // region, so they reuse the bounds handler.
                        _imageWidget.BoundsChanged += OnWidgetBoundsChanged;
                        break;
                    }
                }
            }

            // Runs even when nothing was found, clearing both bounds to empty.
            UpdateBounds();
        }

        private void UpdateBounds()
        {
            var widget = Widget;
            if (widget == null)
                return;

            // Each assignment raises its event only when the value changes, so ImageBoundsChanged
            // may fire while RegionBounds still holds the old value; the second assignment then
            // fires RegionBoundsChanged.
            if (_image != null)
            {
                widget.ImageBounds = _image.MatrixRect;
                widget.RegionBounds = widget.RectangleToClient(_image.ViewRect);
            }
            else if (_imageWidget != null)
            {
                widget.ImageBounds = _imageWidget.ImageRenderSourceBounds;
                // The target bounds are in the image widget's coordinates, so they go through
                // screen coordinates into the region widget's.
                widget.RegionBounds = widget.RectangleToClient(
                    _imageWidget.RectangleToScreen(_imageWidget.ImageRenderTargetBounds));
            }
            else
            {
                widget.ImageBounds = System.Drawing.Rectangle.Empty;
                widget.RegionBounds = System.Drawing.Rectangle.Empty;
            }
        }
    }
}
