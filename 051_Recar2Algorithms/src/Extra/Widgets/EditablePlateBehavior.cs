/*
 * Keeps an editable plate rectangle from shrinking below the minimum plate size by converting that
 * size from image pixels into the region widget's coordinates. The limit is recomputed on attach,
 * on detach and whenever the image or region bounds change, since either alters the scale.
 */
using System;
using System.Drawing;
using Dalledor.IPL.UI.Widgets;

namespace Recar2.Algorithms.Extra.Widgets
{
    public class EditablePlateBehavior : EditableRectangleBehavior
    {
        protected override void Attach(RegionWidget widget)
        {
            base.Attach(widget);

            widget.ImageBoundsChanged += OnWidgetImageBoundsChanged;
            widget.RegionBoundsChanged += OnWidgetRegionBoundsChanged;
            UpdateMinimumSize();
        }

        protected override void Detach(RegionWidget widget)
        {
            base.Detach(widget);

            widget.ImageBoundsChanged -= OnWidgetImageBoundsChanged;
            widget.RegionBoundsChanged -= OnWidgetRegionBoundsChanged;
            UpdateMinimumSize();
        }

        private void OnWidgetRegionBoundsChanged(object sender, EventArgs e)
        {
            UpdateMinimumSize();
        }

        private void OnWidgetImageBoundsChanged(object sender, EventArgs e)
        {
            UpdateMinimumSize();
        }

        private void UpdateMinimumSize()
        {
            // With no widget there is no scale, so the limit is cleared.
            if (Widget == null)
            {
                MinimumSize = Size.Empty;
                return;
            }

            var imageBounds = Widget.ImageBounds;   
            var regionBounds = Widget.RegionBounds;

            // Non-positive bounds would divide by zero, so the limit is cleared instead.
            if (imageBounds.Width <= 0  || imageBounds.Height <= 0 || 
                regionBounds.Height <= 0 || regionBounds.Width <= 0)
            {
                MinimumSize = Size.Empty;
                return;
            }

            var plateSizeMinimum = ConvenientAlgorithmParameters.Minimum.PlateSize;

            // Multiplying before dividing truncates only once: a 60-pixel minimum width, a
            // 400-wide region and a 1600-wide image give 60 * 400 / 1600 = 15.
            var minimumRegionWidth = plateSizeMinimum.Width * regionBounds.Width / imageBounds.Width;
            var minimumRegionHeight = plateSizeMinimum.Height * regionBounds.Height / imageBounds.Height;

            MinimumSize = new(minimumRegionWidth, minimumRegionHeight);
        }
    }
}
