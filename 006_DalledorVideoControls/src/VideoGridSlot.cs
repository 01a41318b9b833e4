/*
 * Binds one hosted control to a slot geometry of its owning VideoGrid and keeps a selection flag
 * that raises IsSelectedChanged. UpdateControlBounds converts the slot's cell span into pixels
 * through a SlotGrid. It then insets that rectangle by the border scaled to the control's DPI and
 * hides the control when no area is left.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Layout;

namespace Dalledor.Video.Controls
{
    public sealed class VideoGridSlot
    {
        public event EventHandler IsSelectedChanged;

        private bool _isSelected;

        private void OnIsSelectedChanged(EventArgs e)
        {
            IsSelectedChanged?.Invoke(this, e);
        }

        internal VideoGridSlot(VideoGrid owner, Control control, VideoImageSlotGeometry geometry)
        {
            Verify.Argument.IsNotNull(owner, nameof(owner));
            Verify.Argument.IsNotNull(control, nameof(control));
            Owner = owner;
            Control = control;
            Geometry = geometry;
        }

        public VideoGrid Owner { get; }

        public Control Control { get; }

        public VideoImageSlotGeometry Geometry { get; }

        public bool IsAttached { get; internal set; }

        /// <summary>
        /// The setter is internal and raises IsSelectedChanged only when the value actually
        /// changes, so repeated assignments stay silent.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            internal set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnIsSelectedChanged(EventArgs.Empty);
                }
            }
        }

        public int Id => Geometry.SlotId;

        internal void UpdateControlBounds(SlotGrid slotGrid)
        {
            Verify.Argument.IsNotNull(slotGrid, nameof(slotGrid));
            // Only positive padding sides shrink the rectangle; zero or negative sides are ignored
            // rather than growing it. Padding is scaled to the DPI of the hosted control itself.
            Rectangle bounds = slotGrid.GetSlotBounds(Geometry.X, Geometry.Width, Geometry.Y, Geometry.Height);
            if (Geometry.BorderThickness is IScalable<Padding> borderThickness)
            {
                Padding padding = borderThickness.GetValue(Dalledor.Diagnostics.ExceptionForm.DeviceDpiOf(Control));
                if (padding.Left > 0)
                {
                    bounds.X += padding.Left;
                    bounds.Width -= padding.Left;
                }
                if (padding.Right > 0)
                {
                    bounds.Width -= padding.Right;
                }
                if (padding.Top > 0)
                {
                    bounds.Y += padding.Top;
                    bounds.Height -= padding.Top;
                }
                if (padding.Bottom > 0)
                {
                    bounds.Height -= padding.Bottom;
                }
            }
            // A border thicker than the slot leaves a non-positive size, which is clamped to zero
            // and the control hidden. E.g. width 10 with left and right padding 6 gives -2, so
            // Width becomes 0 and Visible false.
            bool visible = true;
            if (bounds.Width <= 0)
            {
                bounds.Width = 0;
                visible = false;
            }
            if (bounds.Height <= 0)
            {
                bounds.Height = 0;
                visible = false;
            }

            Control.Bounds = bounds;
            Control.Visible = visible;
        }
    }
}
