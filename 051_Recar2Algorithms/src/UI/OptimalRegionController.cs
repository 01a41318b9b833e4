/*
 * Shows a movable rectangle of fixed image-space size over an image. It wraps a RegionController
 * and adds behaviors that sync to the image, allow moving and hold the size. The nested behavior
 * recomputes the rectangle's four vertices when the widget's image or region bounds change, or
 * when Size gets a new value. It scales the size from image units to display units and centers it
 * in the region bounds. The outer properties forward straight to the controller or to the
 * behavior.
 */
using System;
using Dalledor;
using Dalledor.GdiPlus;
using Dalledor.IPL;
using Dalledor.IPL.UI.Widgets;
using Dalledor.Verify;
using Dalledor.Widgets;

namespace Recar2.Algorithms.UI
{
    internal class OptimalRegionController
    {
        private readonly RegionController _regionController;
        private readonly FixedSizeRegionBehavior _fixedSize;

        public Widget Widget => _regionController.Widget;

        public System.Drawing.Size Size
        {
            get => _fixedSize.Size;
            set => _fixedSize.Size = value;
        }

        public bool IsVisible
        {
            get => _regionController.IsVisible;
            set=> _regionController.IsVisible = value;
        }

        public System.Drawing.Color Color
        {
            get => _regionController.Color;
            set => _regionController.Color = value;
        }

        public string Text
        {
            get => _regionController.Text;
            set => _regionController.Text = value;
        }

        public OptimalRegionController()
        {
            _regionController = new RegionController(RegionWidgetFlags.None);
            // The starting size is the default plate size from ConvenientAlgorithmParameters,
            // converted to a GDI size.
            _fixedSize = new FixedSizeRegionBehavior(_regionController)
            {
                Size = ConvenientAlgorithmParameters.Defaults.ConvenientPlateSize.ToGDI()
            };
            _regionController.Widget.Behaviors.Add(new SyncBoundsToImageBehavior());
            _regionController.Widget.Behaviors.Add(new MovableRegionBehavior());
            _regionController.Widget.Behaviors.Add(_fixedSize);
            _regionController.ShowVertices = false;
        }

        /// <summary>
        /// Returns the corners clockwise from top-left. Rectangle.Empty gives four points at the
        /// origin.
        /// </summary>
        private static System.Drawing.Point[] ToVertices(System.Drawing.Rectangle displayRect)
        {
            return new[]
            {
                new System.Drawing.Point(displayRect.X, displayRect.Y),
                new System.Drawing.Point(displayRect.Right, displayRect.Y),
                new System.Drawing.Point(displayRect.Right, displayRect.Bottom),
                new System.Drawing.Point(displayRect.X, displayRect.Bottom)
            };
        }

        private sealed class FixedSizeRegionBehavior : WidgetBehavior<RegionWidget>
        {
            private System.Drawing.Size _size;

            public FixedSizeRegionBehavior(RegionController controller)
            {
                Argument.IsNotNull(controller, nameof(controller));
                Controller = controller;
            }

            private RegionController Controller { get; }

            public System.Drawing.Size Size
            {
                get => _size;
                set
                {
                    // Recomputes only on an actual change, so setting the same size again does
                    // nothing.
                    if(_size != value)
                    {
                        _size = value;
                        UpdateBounds();
                    }
                }
            }

            protected override void Attach(RegionWidget widget)
            {
                UpdateBounds();
                // These handlers keep the rectangle refitted whenever the image or the displayed
                // region changes bounds. Detach removes both of them.
                widget.ImageBoundsChanged += OnWidgetImageBoundsChanged;
                widget.RegionBoundsChanged += OnWidgetRegionBoundsChanged;
                base.Attach(widget);
            }

            protected override void Detach(RegionWidget widget)
            {
                widget.ImageBoundsChanged -= OnWidgetImageBoundsChanged;
                widget.RegionBoundsChanged -= OnWidgetRegionBoundsChanged;
                base.Detach(widget);
            }

            private void OnWidgetRegionBoundsChanged(object sender, EventArgs e)
            {
                UpdateBounds();
            }

            private void OnWidgetImageBoundsChanged(object sender, EventArgs e)
            {
                UpdateBounds();
            }

            private void UpdateBounds()
            {
                if(Widget == null)
                {
                    return;
                }

                var imageBounds = Widget.ImageBounds;
                var regionBounds = Widget.RegionBounds;

                // If the image is smaller than the fixed size in either direction, the vertices
                // are left as they were.
                if(imageBounds.Width < Size.Width || imageBounds.Height < Size.Height)
                {
                    return;
                }

                // Empty region bounds leave nowhere to place the rectangle, so the vertices stay
                // unchanged.
                if(regionBounds.Width <= 0 || regionBounds.Height <= 0)
                {
                    return;
                }

                // A zero or negative size collapses the rectangle to four points at the origin.
                if(Size.Width <= 0 || Size.Height <= 0)
                {
                    Controller.Vertices = ToVertices(System.Drawing.Rectangle.Empty);
                    return;
                }

                // Multiplying before dividing keeps integer precision. Example: Size 200x50, an
                // image of 1000x500 and region bounds at (10,20) sized 500x250 give a display size
                // of 100x25. The top-left is then (10+400/2, 20+225/2), which is (210,132) after
                // truncation.
                var displaySize = new System.Drawing.Size(Size.Width * regionBounds.Width / imageBounds.Width,
                    Size.Height * regionBounds.Height / imageBounds.Height);
                int regionX = regionBounds.X + (regionBounds.Width - displaySize.Width) / 2;
                int regionY = regionBounds.Y + (regionBounds.Height - displaySize.Height) / 2;

                var displayRect = new System.Drawing.Rectangle(regionX, regionY, displaySize.Width, displaySize.Height);

                Controller.Vertices = ToVertices(displayRect);
            }
        }
    }
}
