using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Provides the logic for positioning and resizing a child <see cref="Widget"/> within its parent.
    /// </summary>
    public class WidgetLayout
    {
        /// <summary>
        /// Stores the layout owner.
        /// </summary>
        private Widget _owner;

        /// <summary>
        /// Stores the parent of the layout owner.
        /// </summary>
        private Widget _ownerParent;

        /// <summary>
        /// Stores the <see cref="AnchorStyles"/> control properties.
        /// </summary>
        private AnchorStyles _anchor;

        /// <summary>
        /// Stores the <see cref="DockStyle"/> related to this control.
        /// </summary>
        private DockStyle _dock;

        /// <summary>
        /// Stores the <see cref="Margin"/> of this control.
        /// </summary>
        private Padding _margin;

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetLayout"/> class.
        /// </summary>
        public WidgetLayout()
        {
            // The defaults match Windows Forms: anchored to the top and left, with no docking.
            _anchor = AnchorStyles.Top | AnchorStyles.Left;
            _dock = DockStyle.None;
        }

        /// <summary>
        /// Gets or sets the <see cref="AnchorStyles"/> of the layout owner.
        /// </summary>
        /// <value>
        /// A bitwise combination of the <see cref="AnchorStyles"/> values. The default is <see cref="AnchorStyles.Top"/> | <see cref="AnchorStyles.Left"/>.
        /// </value>
        public AnchorStyles Anchor
        {
            get
            {
                return _anchor;
            }
            set
            {
                if (_anchor != value)
                {
                    _anchor = value;
                    // A change of anchor alone does not move the owner; it only takes effect on
                    // the next parent resize.
                    Owner?.OnLayoutChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the edge of the <see cref="Widget"/> to which the <see cref="Widget"/> is docked.
        /// </summary>
        /// <value>
        /// One of the <see cref="DockStyle"/> values that specifies which edge of the parent widget to attach the widget to and whether the widgets should be resized to fill its entire surface area.
        /// The default is <see cref="System.Windows.Forms.DockStyle.None"/>.
        /// </value>
        public DockStyle Dock
        {
            get
            {
                return _dock;
            }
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

        /// <summary>
        /// Gets or sets the space between controls.
        /// </summary>
        /// <value>
        /// A <see cref="Padding"/> representing the space between controls.
        /// </value>
        public Padding Margin
        {
            get
            {
                return _margin;
            }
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

        /// <summary>
        /// Gets the layout owner.
        /// </summary>
        /// <remarks>
        /// The getter returns <c>null</c> if this <see cref="WidgetLayout"/> instance is not attached to a widget.
        /// </remarks>
        /// <value>
        /// A <see cref="Widget"/> instance that represents the layout owner.
        /// </value>
        public Widget Owner
        {
            get
            {
                return _owner;
            }
            internal set
            {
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

        /// <summary>
        /// Gets or sets the parent widget of the <see cref="Owner"/>.
        /// </summary>
        /// <value>
        /// A <see cref="Widget"/> that represents the parent widget of the widget whose layout is being managed.
        /// </value>
        private Widget OwnerParent
        {
            get
            {
                return _ownerParent;
            }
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

                    // Any change of parent lays the owner out again against the new parent's size.
                    PerformLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the <see cref="OwnerParent"/>.
        /// </summary>
        /// <value>
        /// A <see cref="Size"/> that represents the size of the <see cref="OwnerParent"/>.
        /// </value>
        private Size OwnerParentSize { get; set; }

        /// <summary>
        /// Performs processing required when the <see cref="Owner"/> is attached.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Widget"/> instance to attach <see cref="Owner"/> to.
        /// </param>
        private void OnOwnerAttached(Widget owner)
        {
            OwnerParent = Owner.Parent;

            owner.ParentChanged += OnOwnerParentChanged;
            owner.SizeChanged += OnOwnerSizeChanged;
        }

        /// <summary>
        /// Performs processing required when the <see cref="Owner"/> is detached.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Widget"/> instance whose currently attached to <see cref="Owner"/> to detach.
        /// </param>
        private void OnOwnerDetached(Widget owner)
        {
            owner.ParentChanged -= OnOwnerParentChanged;
            owner.SizeChanged -= OnOwnerSizeChanged;

            OwnerParent = null;
        }

        /// <summary>
        /// Performs processing required when the <see cref="OwnerParent"/> is attached.
        /// </summary>
        /// <param name="ownerParent">
        /// A <see cref="Widget"/> instance to attach <see cref="OwnerParent"/> to.
        /// </param>
        private void OnOwnerParentAttached(Widget ownerParent)
        {
            // The parent's size is saved, so the next resize can work out how much it changed for
            // anchoring.
            OwnerParentSize = ownerParent.Size;

            ownerParent.SizeChanged += OnOwnerParentSizeChanged;
        }

        /// <summary>
        /// Performs processing required when the <see cref="OwnerParent"/> is detached.
        /// </summary>
        /// <param name="ownerParent">
        /// A <see cref="Widget"/> instance whose currently attached to <see cref="OwnerParent"/> to detach.
        /// </param>
        private void OnOwnerParentDetached(Widget ownerParent)
        {
            ownerParent.SizeChanged -= OnOwnerParentSizeChanged;
        }

        /// <summary>
        /// Receives a notification from <see cref="Owner"/> when its size has changed.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        private void OnOwnerSizeChanged(object sender, EventArgs e)
        {
            PerformLayout();
        }

        /// <summary>
        /// Receives a notification from <see cref="Owner"/> when its parent has changed.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        private void OnOwnerParentChanged(object sender, EventArgs e)
        {
            OwnerParent = Owner.Parent;
        }

        /// <summary>
        /// Receives a notification from <see cref="OwnerParent"/> when its size has changed.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        private void OnOwnerParentSizeChanged(object sender, EventArgs e)
        {
            var owner = Owner;
            var ownerParent = (Widget)sender;
            var newOwnerParentSize = ownerParent.Size;

            if (Dock == DockStyle.None)
            {
                // The anchored edges keep their distance from the parent, e.g. a right-anchored
                // widget moves right by 30 when the parent grows by 30.
                var sizeChange = newOwnerParentSize - OwnerParentSize;
                var bounds = owner.Bounds;

                switch (Anchor & (AnchorStyles.Left | AnchorStyles.Right))
                {
                    case AnchorStyles.None:
                        // A widget with neither left nor right anchor is re-centered horizontally,
                        // not shifted.
                        bounds.X = Margin.Left + ((newOwnerParentSize.Width - (bounds.Width + Margin.Horizontal)) / 2);
                        break;

                    case AnchorStyles.Right:
                        bounds.X += sizeChange.Width;
                        break;

                    case AnchorStyles.Left | AnchorStyles.Right:
                        bounds.Width += sizeChange.Width;
                        break;

                    case AnchorStyles.Left:
                    default:
                        break;
                }

                switch (Anchor & (AnchorStyles.Top | AnchorStyles.Bottom))
                {
                    case AnchorStyles.None:
                        bounds.Y = Margin.Top + ((newOwnerParentSize.Height - (bounds.Height + Margin.Vertical)) / 2);
                        break;

                    case AnchorStyles.Bottom:
                        bounds.Y += sizeChange.Height;
                        break;

                    case AnchorStyles.Top | AnchorStyles.Bottom:
                        bounds.Height += sizeChange.Height;
                        break;

                    case AnchorStyles.Top:
                    default:
                        break;
                }

                // The size handler is unhooked while the bounds are set, so this resize does not
                // trigger a second layout.
                owner.SizeChanged -= OnOwnerSizeChanged;
                owner.Bounds = bounds;
                owner.SizeChanged += OnOwnerSizeChanged;
            }
            else
            {
                PerformLayout();
            }

            // The saved size is updated last, so the next change is measured from this size.
            OwnerParentSize = newOwnerParentSize;
        }

        /// <summary>
        /// Performs the layout logic for the <see cref="Owner"/>.
        /// </summary>
        private void PerformLayout()
        {
            var owner = Owner;

            if (owner != null)
            {
                // The owner's own size handler is unhooked while it is laid out, so layout does
                // not re-enter itself.
                owner.SizeChanged -= OnOwnerSizeChanged;

                // Layout.
                if (Dock == DockStyle.None)
                {
                    var bounds = owner.Bounds;

                    // Without a parent, OwnerParentSize is default(Size), i.e. 0x0, so an
                    // unanchored axis is centered against zero.
                    if ((Anchor & (AnchorStyles.Left | AnchorStyles.Right)) == AnchorStyles.None)
                    {
                        bounds.X = Margin.Left + ((OwnerParentSize.Width - (bounds.Width + Margin.Horizontal)) / 2);
                    }
                    if ((Anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == AnchorStyles.None)
                    {
                        bounds.Y = Margin.Top + ((OwnerParentSize.Height - (bounds.Height + Margin.Vertical)) / 2);
                    }

                    owner.Bounds = bounds;
                }
                else
                {
                    WidgetExtensions.Dock(owner, Margin, Dock);
                }

                owner.SizeChanged += OnOwnerSizeChanged;
            }
        }
    }
}
