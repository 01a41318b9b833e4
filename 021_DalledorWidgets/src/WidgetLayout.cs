/*
 * Keeps a widget's bounds in step with its parent using anchor, dock and margin rules. Setting
 * Owner hooks the owner's ParentChanged and SizeChanged events. Those handlers track the current
 * parent and hook its SizeChanged. When the parent resizes, the cached OwnerParentSize gives the
 * change that anchored edges move or stretch by, and docking is handed to the widget's Dock
 * method. Each place that writes the owner's bounds first unhooks OnOwnerSizeChanged, so the write
 * does not start another layout pass.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    public class WidgetLayout
    {
        private Widget _owner;
        private Widget _ownerParent;
        private AnchorStyles _anchor;
        private DockStyle _dock;
        private Padding _margin;
        public WidgetLayout()
        {
            // Starts anchored to the left and top and not docked; the margin starts at zero.
            _anchor = AnchorStyles.Left | AnchorStyles.Top;
            _dock = DockStyle.None;
        }
        public AnchorStyles Anchor
        {
            get => _anchor;
            set
            {
                if (_anchor != value)
                {
                    _anchor = value;
                    // Only raises LayoutChanged. Positions are recomputed the next time a layout
                    // pass runs, not here.
                    Owner?.OnLayoutChanged(EventArgs.Empty);
                }
            }
        }
        public DockStyle Dock
        {
            get => _dock;
            set
            {
                if (_dock != value)
                {
                    _dock = value;
                    PerformLayout();
                    Owner?.OnLayoutChanged(EventArgs.Empty);
                }
            }
        }
        public Padding Margin
        {
            get => _margin;
            set
            {
                if (_margin != value)
                {
                    _margin = value;
                    PerformLayout();
                    Owner?.OnLayoutChanged(EventArgs.Empty);
                }
            }
        }
        [CanBeNull]
        public Widget Owner
        {
            get => _owner;
            internal set
            {
                // Detach runs before the field changes, so the old owner's handlers come off
                // before the new owner's go on.
                if (!ReferenceEquals(_owner, value))
                {
                    if (_owner != null)
                    {
                        OnOwnerDetached(_owner);
                    }

                    _owner = value;

                    if (_owner != null)
                    {
                        OnOwnerAttached(_owner);
                    }
                }
            }
        }
        [CanBeNull]
        private Widget OwnerParent
        {
            get => _ownerParent;
            set
            {
                if (!ReferenceEquals(_ownerParent, value))
                {
                    if (_ownerParent != null)
                    {
                        OnOwnerParentDetached(_ownerParent);
                    }

                    _ownerParent = value;

                    if (_ownerParent != null)
                    {
                        OnOwnerParentAttached(_ownerParent);
                    }

                    // A new parent triggers an immediate layout against that parent's size.
                    PerformLayout();
                }
            }
        }
        /// <summary>
        /// Parent size as of the last attach or resize. OnOwnerParentSizeChanged subtracts it from
        /// the new size to get the anchoring change.
        /// </summary>
        private Size OwnerParentSize { get; set; }
        private void OnOwnerAttached(Widget owner)
        {
            owner.ParentChanged += OnOwnerParentChanged;
            owner.SizeChanged += OnOwnerSizeChanged;

            // Going through the property hooks the parent's SizeChanged, caches its size and lays
            // out the owner. When owner.Parent is null and no parent was tracked, nothing else
            // happens.
            OwnerParent = owner.Parent;
        }
        private void OnOwnerDetached(Widget owner)
        {
            owner.ParentChanged -= OnOwnerParentChanged;
            owner.SizeChanged -= OnOwnerSizeChanged;

            if (_ownerParent != null)
            {
                OnOwnerParentDetached(_ownerParent);
            }

            // The field is cleared directly rather than through OwnerParent, which skips the
            // layout pass the setter would run on the owner being detached.
            _ownerParent = null;
        }
        private void OnOwnerParentAttached(Widget ownerParent)
        {
            OwnerParentSize = ownerParent.Size;
            ownerParent.SizeChanged += OnOwnerParentSizeChanged;
        }
        private void OnOwnerParentDetached(Widget ownerParent)
        {
            ownerParent.SizeChanged -= OnOwnerParentSizeChanged;
        }
        private void OnOwnerSizeChanged(object sender, EventArgs e)
        {
            PerformLayout();
        }
        private void OnOwnerParentChanged(object sender, EventArgs e)
        {
            // Ignores events from any widget other than the current owner.
            if (ReferenceEquals(sender, Owner))
            {
                OwnerParent = Owner?.Parent;
            }
        }
        private void OnOwnerParentSizeChanged(object sender, EventArgs e)
        {
            var owner = Owner;
            var ownerParent = (Widget)sender;

            if (owner == null || ownerParent == null)
            {
                return;
            }

            var ownerParentNewSize = ownerParent.Size;

            if (Dock == DockStyle.None)
            {
                // Example: the parent grows from 200x100 to 250x120, so diff is 50x20. A
                // right-anchored owner moves right by 50, a left-and-right-anchored one grows 50
                // wider, and a left-only one stays where it is.
                var diff = ownerParentNewSize - OwnerParentSize;
                var bounds = owner.Bounds;
                
                switch (Anchor & (AnchorStyles.Left | AnchorStyles.Right))
                {
                    case AnchorStyles.None:
                        // Anchored to neither side means centred. With a new width of 200, an
                        // owner width of 50 and margins of 10 and 10, X = 10 + (200 - 70) / 2 =
                        // 75.
                        bounds.X = Margin.Left + (ownerParentNewSize.Width - (bounds.Width + Margin.Horizontal)) / 2;
                        break;
                    case AnchorStyles.Right:
                        bounds.X += diff.Width;
                        break;
                    case AnchorStyles.Left | AnchorStyles.Right:
                        bounds.Width += diff.Width;
                        break;
                    default:
                        break;
                }
                switch (Anchor & (AnchorStyles.Top | AnchorStyles.Bottom))
                {
                    case AnchorStyles.None:
                        bounds.Y = Margin.Top + (ownerParentNewSize.Height - (bounds.Height + Margin.Vertical)) / 2;
                        break;
                    case AnchorStyles.Bottom:
                        bounds.Y += diff.Height;
                        break;
                    case AnchorStyles.Bottom | AnchorStyles.Top:
                        bounds.Height += diff.Height;
                        break;
                    default:
                        break;
                }

                // Unhooked around the bounds write so the owner's resize does not re-enter
                // PerformLayout. PerformLayout would otherwise centre against the old
                // OwnerParentSize, which is only updated at the end of this handler.
                owner.SizeChanged -= OnOwnerSizeChanged;
                owner.Bounds = bounds;
                owner.SizeChanged += OnOwnerSizeChanged;
            }
            else
            {
                PerformLayout();
            }

            // Cached after the update so the next resize computes its change from this size.
            OwnerParentSize = ownerParentNewSize;
        }
        /// <summary>
        /// Without docking, only axes that have no anchor are re-centred, using the cached parent
        /// size; anchored axes keep their bounds. With docking, the margin and dock style are
        /// passed to the owner's Dock method.
        /// </summary>
        private void PerformLayout()
        {
            var owner = Owner;
            
            if (owner != null)
            {
                // Unhooked so the bounds change made here does not call back into PerformLayout.
                owner.SizeChanged -= OnOwnerSizeChanged;

                if (Dock == DockStyle.None)
                {
                    var bounds = owner.Bounds;

                    if ((Anchor & (AnchorStyles.Left | AnchorStyles.Right)) == AnchorStyles.None)
                    {
                        // Align X-axis with center. 
                        bounds.X = Margin.Left + (OwnerParentSize.Width - (bounds.Width + Margin.Horizontal)) / 2;
                    }

                    if ((Anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == AnchorStyles.None)
                    {
                        // Align Y-axis with center. 
                        bounds.Y = Margin.Top + (OwnerParentSize.Height - (bounds.Height + Margin.Vertical)) / 2;
                    }

                    owner.Bounds = bounds;
                }
                else
                {
                    owner.Dock(Margin, Dock);
                }

                owner.SizeChanged += OnOwnerSizeChanged;
            }
        }
    }
}
