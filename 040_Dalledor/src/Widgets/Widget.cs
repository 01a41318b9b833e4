/*
 * Implements a lightweight widget tree drawn inside a host WinForms control: each widget keeps
 * bounds relative to its parent, visibility and enabled flags whose derived "effective" values
 * cascade down the tree, mouse-state flags and an optional renderer. Changes to bounds, state or
 * renderer raise events and become invalidation rectangles; a parent listens to each child's
 * Invalidated and BoundsChanged, shifts the rectangle into its own coordinates, clips it by every
 * ancestor and re-raises it, so a request climbs toward the root. When the topmost child only
 * moves under GDI+, the parent scrolls the host window's pixels with ScrollWindowEx and repaints
 * just the uncovered strips. Mouse input enters through the internal Handle* methods and is passed
 * up to the parent, with coordinates translated, when a widget does not handle it. Rendering walks
 * the tree depth-first, clipping each child to the area its parent leaves visible, and pooled
 * event-args objects are reused across raises.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Native;

namespace Dalledor.Widgets
{	
	using Math = System.Math;

	public partial class Widget
	{
		#region Fields

		/// <summary>
		/// Created lazily by Children; stays null for a widget that never had its child list
		/// requested, which HasChildren relies on to avoid allocating.
		/// </summary>
		private WidgetsCollection _children;
		private Widget _parent;
		private Rectangle _bounds;
		private WidgetLayout _layout;
		private WidgetHost _host;
		private bool _isVisible;
		/// <summary>
		/// Derived value: true only when this widget and every ancestor have IsVisible set; kept up
		/// to date by the Parent and IsVisible setters and pushed down to children.
		/// </summary>
		private bool _isEffectiveVisible;
		private bool _isMouseOver;
		private bool _isMouseDirectlyOver;
		private bool _isPressed;
		private bool _isMouseCaptured;
		private bool _isEnabled;
		/// <summary>
		/// Derived value: true only when this widget and every ancestor have IsEnabled set; updated
		/// by the Parent and IsEnabled setters and cascaded to children.
		/// </summary>
		private bool _isEffectiveEnabled;
		private IWidgetRenderer _renderer;
		private Cursor _cursor = Cursors.Default;
		/// <summary>
		/// Set by a left-button MouseDown and consumed by the next MouseUp, which raises Click only
		/// if it is still set; a double-click clears it.
		/// </summary>
		private bool _clickStarted;

		#endregion

		#region Extern

		/// <summary>
		/// Static switch shared by all widgets; as an auto-property it starts false, so
		/// cross-thread checks are off until someone turns them on.
		/// </summary>
		public static bool CheckForIllegalCrossThreadCalls { get; set; }

		#endregion

		#region Props

		/// <summary>
		/// Defers to the host control's InvokeRequired; a widget without a host or host control
		/// reports false, so cross-thread checks never fire before the widget is attached.
		/// </summary>
		public bool InvokeRequired
		{
			get
			{
				var control = Host?.Control;

				if (control != null)
				{
					return control.InvokeRequired;
				}

				return false;
			}
		}

		#endregion

		#region Method

		/// <summary>
		/// Throws only when the static switch is on and the host control reports that the caller is
		/// not on its UI thread; otherwise returns without doing anything.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void CheckForCrossThreadCall()
		{
			if (CheckForIllegalCrossThreadCalls)
			{
				if (InvokeRequired)
				{
					throw new InvalidOperationException("Invoke() or BeginInvoke() is required.");
				}

				return;
			}
		}

		/// <summary>
		/// Each Invoke-family method forwards to the host control and fails the state check first
		/// if the widget has no host or the host has no control, so none of them can be used before
		/// the widget is attached.
		/// </summary>
		public IAsyncResult BeginInvoke(Delegate method)
		{
			var control = Host?.Control;
	
			Verify.State.IsTrue(control != null, "Host control is required.");

			return control.BeginInvoke(method);
		}

		public IAsyncResult BeginInvoke(Delegate method, params object[] args)
		{
			var control = Host?.Control;
			
			Verify.State.IsTrue(control != null, "Host control is required.");

			return control.BeginInvoke(method, args);
		}

		public object Invoke(Delegate method)
		{
			var control = Host?.Control;
			
			Verify.State.IsTrue(control != null, "Host control is required.");

			return control.Invoke(method);
		}

		public object Invoke(Delegate method, params object[] args)
		{
			var control = Host?.Control;

			Verify.State.IsTrue(control != null, "Host control is required.");

			return control.Invoke(method, args);
		}

		public object EndInvoke(IAsyncResult asyncResult)
		{
			var control = Host?.Control;

			Verify.State.IsTrue(control != null, "Host control is required.");

			return control.EndInvoke(asyncResult);
		}

		#endregion

		#region Events

		#region Static

		/// <summary>
		/// Static identity keys for the WidgetEvents store: each event's handlers are stored under
		/// one of these objects, so a widget keeps storage only for events that actually have
		/// subscribers.
		/// </summary>
		private static readonly object ParentChangedEvent = new object();
		private static readonly object HostChangedEvent = new object();
		private static readonly object BoundsChangedEvent = new object();
		private static readonly object CursorChangedEvent = new object();
		private static readonly object LocationChangedEvent = new object();
		private static readonly object SizeChangedEvent = new object();
		private static readonly object IsEffectiveVisibleChangedEvent = new object();
		private static readonly object IsVisibleChangedEvent = new object();
		private static readonly object IsMouseOverChangedEvent = new object();
		private static readonly object IsMouseDirectlyOverChangedEvent = new object();
		private static readonly object IsMouseCapturedChangedEvent = new object();
		private static readonly object IsPressedChangedEvent = new object();
		private static readonly object InvalidatedEvent = new object();
		private static readonly object HasChildrenChangedEvent = new object();
		private static readonly object MouseEnterEvent = new object();
		private static readonly object MouseLeaveEvent = new object();
		private static readonly object WidgetAddedEvent = new object();
		private static readonly object WidgetRemovedEvent = new object();
		private static readonly object MouseMoveEvent = new object();
		private static readonly object MouseDownEvent = new object();
		private static readonly object MouseUpEvent = new object();
		private static readonly object MouseDoubleClickEvent = new object();
		private static readonly object MouseWheelEvent = new object();
		private static readonly object ClickEvent = new object();
		private static readonly object IsEnabledChangedEvent = new object();
		private static readonly object IsEffectiveEnabledChangedEvent = new object();
		private static readonly object RendererChangedEvent = new object();
		private static readonly object LayoutChangedEvent = new object();

		#endregion

		/// <summary>
		/// Holds every subscription made through the event accessors below; each On* method raises
		/// the handlers registered under its matching key.
		/// </summary>
		protected WidgetEvents Events { get; } = new WidgetEvents();

		public event EventHandler ParentChanged
		{
			add => Events.AddHandler(ParentChangedEvent, value);
			remove => Events.RemoveHandler(ParentChangedEvent, value);
		}

		protected virtual void OnParentChanged(EventArgs e) => Events.Raise(this, ParentChangedEvent, e);

		public event EventHandler HostChanged
		{
			add => Events.AddHandler(HostChangedEvent, value);
			remove => Events.RemoveHandler(HostChangedEvent, value);
		}

		protected virtual void OnHostChanged(EventArgs e) => Events.Raise(this, HostChangedEvent, e);

		public event EventHandler<BoundsChangedEventArgs> BoundsChanged
		{
			add => Events.AddHandler(BoundsChangedEvent, value);
			remove => Events.RemoveHandler(BoundsChangedEvent, value);
		}

		protected virtual void OnBoundsChanged(BoundsChangedEventArgs e) => Events.Raise(this, BoundsChangedEvent, e);

		public event EventHandler CursorChanged
		{
			add => Events.AddHandler(CursorChangedEvent, value);
			remove => Events.RemoveHandler(CursorChangedEvent, value);
		}

		protected virtual void OnCursorChanged(EventArgs e) => Events.Raise(this, CursorChangedEvent, e);

		public event EventHandler LocationChanged
		{
			add => Events.AddHandler(LocationChangedEvent, value);
			remove => Events.RemoveHandler(LocationChangedEvent, value);
		}

		protected virtual void OnLocationChanged(EventArgs e) => Events.Raise(this, LocationChangedEvent, e);

		public event EventHandler SizeChanged
		{
			add => Events.AddHandler(SizeChangedEvent, value);
			remove => Events.RemoveHandler(SizeChangedEvent, value);
		}

		protected virtual void OnSizeChanged(EventArgs e) => Events.Raise(this, SizeChangedEvent, e);

		public event EventHandler IsEffectiveVisibleChanged
		{
			add => Events.AddHandler(IsEffectiveVisibleChangedEvent, value);
			remove => Events.RemoveHandler(IsEffectiveVisibleChangedEvent, value);
		}

		protected virtual void OnIsEffectiveVisibleChanged(EventArgs e) => Events.Raise(this, IsEffectiveVisibleChangedEvent, e);

		public event EventHandler IsVisibleChanged
		{
			add => Events.AddHandler(IsVisibleChangedEvent, value);
			remove => Events.RemoveHandler(IsVisibleChangedEvent, value);
		}

		protected virtual void OnIsVisibleChanged(EventArgs e) => Events.Raise(this, IsVisibleChangedEvent, e);

		public event EventHandler IsMouseOverChanged
		{
			add => Events.AddHandler(IsMouseOverChangedEvent, value);
			remove => Events.RemoveHandler(IsMouseOverChangedEvent, value);
		}

		protected virtual void OnIsMouseOverChanged(EventArgs e) => Events.Raise(this, IsMouseOverChangedEvent, e);

		public event EventHandler IsMouseDirectlyOverChanged
		{
			add => Events.AddHandler(IsMouseDirectlyOverChangedEvent, value);
			remove => Events.RemoveHandler(IsMouseDirectlyOverChangedEvent, value);
		}

		protected virtual void OnIsMouseDirectlyOverChanged(EventArgs e) => Events.Raise(this, IsMouseDirectlyOverChangedEvent, e);

		public event EventHandler IsMouseCapturedChanged
		{
			add => Events.AddHandler(IsMouseCapturedChangedEvent, value);
			remove => Events.RemoveHandler(IsMouseCapturedChangedEvent, value);
		}

		protected virtual void OnIsMouseCapturedChanged(EventArgs e) => Events.Raise(this, IsMouseCapturedChangedEvent, e);

		public event EventHandler IsPressedChanged
		{
			add => Events.AddHandler(IsPressedChangedEvent, value);
			remove => Events.RemoveHandler(IsPressedChangedEvent, value);
		}

		protected virtual void OnIsPressedChanged(EventArgs e) => Events.Raise(this, IsPressedChangedEvent, e);

		public event EventHandler<WidgetInvalidatedEventArgs> Invalidated 
		{
			add => Events.AddHandler(InvalidatedEvent, value);
			remove => Events.RemoveHandler(InvalidatedEvent, value);
		}

		protected virtual void OnInvalidated(WidgetInvalidatedEventArgs e) => Events.Raise(this, InvalidatedEvent, e);

		public event EventHandler HasChildrenChanged
		{
			add => Events.AddHandler(HasChildrenChangedEvent, value);
			remove => Events.RemoveHandler(HasChildrenChangedEvent, value);
		}

		protected virtual void OnHasChildrenChanged(EventArgs e) => Events.Raise(this, HasChildrenChangedEvent, e);

		public event EventHandler MouseEnter
		{
			add => Events.AddHandler(MouseEnterEvent, value);
			remove => Events.RemoveHandler(MouseEnterEvent, value);
		}

		protected virtual void OnMouseEnter(EventArgs e) => Events.Raise(this, MouseEnterEvent, e);

		public event EventHandler MouseLeave
		{
			add => Events.AddHandler(MouseLeaveEvent, value);
			remove => Events.RemoveHandler(MouseLeaveEvent, value);
		}

		protected virtual void OnMouseLeave(EventArgs e) => Events.Raise(this, MouseLeaveEvent, e);

		public event EventHandler<WidgetEventArgs> WidgetAdded
		{
			add => Events.AddHandler(WidgetAddedEvent, value);
			remove => Events.RemoveHandler(WidgetAddedEvent, value);
		}

		protected virtual void OnWidgetAdded(WidgetEventArgs e) => Events.Raise(this, WidgetAddedEvent, e);

		public event EventHandler<WidgetEventArgs> WidgetRemoved
		{
			add => Events.AddHandler(WidgetRemovedEvent, value);
			remove => Events.RemoveHandler(WidgetRemovedEvent, value);
		}

		protected virtual void OnWidgetRemoved(WidgetEventArgs e) => Events.Raise(this, WidgetRemovedEvent, e);

		public event EventHandler<WidgetMouseEventArgs> MouseMove
		{
			add => Events.AddHandler(MouseMoveEvent, value);
			remove => Events.RemoveHandler(MouseMoveEvent, value);
		}

		protected virtual void OnMouseMove(WidgetMouseEventArgs e) => Events.Raise(this, MouseMoveEvent, e);

		public event EventHandler<WidgetMouseEventArgs> MouseDown
		{
			add => Events.AddHandler(MouseDownEvent, value);
			remove => Events.RemoveHandler(MouseDownEvent, value);
		}

		protected virtual void OnMouseDown(WidgetMouseEventArgs e) => Events.Raise(this, MouseDownEvent, e);

		public event EventHandler<WidgetMouseEventArgs> MouseUp
		{
			add => Events.AddHandler(MouseUpEvent, value);
			remove => Events.RemoveHandler(MouseUpEvent, value);
		}

		protected virtual void OnMouseUp(WidgetMouseEventArgs e) => Events.Raise(this, MouseUpEvent, e);

		public event EventHandler<WidgetMouseEventArgs> MouseDoubleClick
		{
			add => Events.AddHandler(MouseDoubleClickEvent, value);
			remove => Events.RemoveHandler(MouseDoubleClickEvent, value);
		}

		protected virtual void OnMouseDoubleClick(WidgetMouseEventArgs e) => Events.Raise(this, MouseDoubleClickEvent, e);

		public event EventHandler<WidgetMouseEventArgs> MouseWheel
		{
			add => Events.AddHandler(MouseWheelEvent, value);
			remove => Events.RemoveHandler(MouseWheelEvent, value);
		}

		protected virtual void OnMouseWheel(WidgetMouseEventArgs e) => Events.Raise(this, MouseWheelEvent, e);

		public event EventHandler Click
		{
			add => Events.AddHandler(ClickEvent, value);
			remove => Events.RemoveHandler(ClickEvent, value);
		}

		protected virtual void OnClick(EventArgs e) => Events.Raise(this, ClickEvent, e);

		public event EventHandler IsEnabledChanged
		{
			add => Events.AddHandler(IsEnabledChangedEvent, value);
			remove => Events.RemoveHandler(IsEnabledChangedEvent, value);
		}

		protected virtual void OnIsEnabledChanged(EventArgs e) => Events.Raise(this, IsEnabledChangedEvent, e);

		// IsEffectiveEnabled

		public event EventHandler IsEffectiveEnabledChanged
		{
			add => Events.AddHandler(IsEffectiveEnabledChangedEvent, value);
			remove => Events.RemoveHandler(IsEffectiveEnabledChangedEvent, value);
		}

		protected virtual void OnIsEffectiveEnabledChanged(EventArgs e) => Events.Raise(this, IsEffectiveEnabledChangedEvent, e);

		public event EventHandler RendererChanged
		{
			add => Events.AddHandler(RendererChangedEvent, value);
			remove => Events.RemoveHandler(RendererChangedEvent, value);
		}

		protected virtual void OnRendererChanged(EventArgs e) => Events.Raise(this, RendererChangedEvent, e);

		public event EventHandler LayoutChanged
		{
			add => Events.AddHandler(LayoutChangedEvent, value);
			remove => Events.RemoveHandler(LayoutChangedEvent, value);
		}

		/// <summary>
		/// Protected internal, unlike the other raisers, so code outside the subclass chain in the
		/// same assembly can announce a layout change.
		/// </summary>
		protected internal virtual void OnLayoutChanged(EventArgs e) => Events.Raise(this, LayoutChangedEvent, e);

		#endregion

		#region Props

		/// <summary>
		/// Fixed at construction; the scroll-optimization flags checked in
		/// CanUseOptimizedChildrenScrolling are read from here on both the parent and the moving
		/// child.
		/// </summary>
		protected internal WidgetFlags Flags { get; }

		public bool HandlesMouseEvents { get; set; }

		/// <summary>
		/// Off by default: wheel events are handled only when both this and HandlesMouseEvents are
		/// true, otherwise they go to the parent.
		/// </summary>
		protected internal bool HandlesMouseWheelEvents { get; set; }

		public WidgetHost Host 
		{ 
			get => _host;
			internal set
			{
				// Order matters: the old host is detached and its DPI handler removed before the
				// field changes, and the new host's DPI is recorded before subscribing and
				// attaching, so AttachToHost sees a consistent DPI.
				if (_host != value)
				{
					if (_host != null)
					{
						DetachFromHost(_host);
						_host.DeviceDpiChanged -= OnHostDeviceDpiChanged;
					}

					_host = value;

					if (_host != null)
					{
						_lastDeviceDpi = _host.DeviceDpi;
						_host.DeviceDpiChanged += OnHostDeviceDpiChanged;
						AttachToHost(_host);
					}

					// Each child's Host setter repeats this for its own children, so the whole
					// subtree moves to the new host (or to null) before HostChanged is raised
					// here.
					if (HasChildren)
					{
						foreach (Widget child in Children)
						{
							child.Host = value;
						}
					}

					OnHostChanged(EventArgs.Empty);
				}
			} 
		}

		/// <summary>
		/// Null when the widget has no host or the host has no control.
		/// </summary>
		public Control HostControl => Host?.Control;

		public WidgetLayout Layout 
		{ 
			get => _layout;
			set
			{
				CheckForCrossThreadCall();

				// Assigning the layout already in use is a no-op; a different layout must be free
				// (Owner null), and null is allowed to remove the current one.
				if (_layout != value)
				{
					// `Layout.Owner` must be controled outside
					Verify.Argument.IsTrue(value?.Owner == null, nameof(value), 
						"Specified layout is used by another widget.");

					if (_layout != null)
					{
						// The outgoing layout is released so it can be given to another widget
						// afterwards.
						_layout.Owner = null;
					}

					_layout = value;

					if (_layout != null)
					{
						_layout.Owner = this;
					}

					OnLayoutChanged(EventArgs.Empty);
				}
			} 
		}

		/// <summary>
		/// Walks up the Parent chain; a widget without a parent is its own root.
		/// </summary>
		public Widget Root
		{ 
			get
			{ 
				Widget root = this;

				while (root.Parent != null)
				{
					root = root.Parent;
				}

				return root; 
			}
		}

		/// <summary>
		/// Checks the field directly so that asking never forces the lazy collection into
		/// existence.
		/// </summary>
		public bool HasChildren => _children != null && _children.Count != 0;

		public WidgetsCollection Children
		{
			get
			{
				// First access creates the collection and subscribes to its add and remove events,
				// through which this widget starts listening to each child's invalidation and
				// bounds changes.
				if (_children == null)
				{
					_children = new WidgetsCollection(this);
					_children.WidgetAdded += OnChildWidgetAdded;
					_children.WidgetRemoved += OnChildWidgetRemoved;
				}

				return _children;
			}
		}

		public Widget Parent 
		{ 
			get => _parent;
			set
			{
				// Rejects only self-parenting; the check runs before the cross-thread check and
				// before any change.
				Verify.Argument.IsNotEqualTo(this, value, 
					nameof(value), "Widget cannot be a parent of itself.");

				CheckForCrossThreadCall();

				if (_parent != value)
				{
					// The setter does not assign _parent itself; it removes this widget from the
					// old parent's collection and adds it to the new one, then reads Parent for
					// the recomputation below.
					_parent?.Children.Remove(this);
					value?.Children.Add(this);

					// Changing the `Parent` changes the `IsEffectiveEnabled` and `IsEffectiveVisible`, 
					// which is why we need to walk through the hierarchy and determine what the new values are.
					if (IsEnabled || IsVisible)
					{
						bool isParentEffectiveEnabled = true;
						bool isParentEffectiveVisible = true;

						Widget parent = Parent;

						while (parent != null)
						{
							if (!parent.IsEnabled)
							{
								isParentEffectiveEnabled = false;
							}

							if (!parent.IsVisible)
							{
								isParentEffectiveVisible = false;
							}

							if (!isParentEffectiveVisible || !isParentEffectiveEnabled)
							{
								break;
							}

							parent = parent.Parent;
						}

						// Assigning through the private setters cascades the new effective values
						// to children and raises the matching events only when a value actually
						// changes.
						IsEffectiveEnabled = IsEnabled && isParentEffectiveEnabled;
						IsEffectiveVisible = IsVisible && isParentEffectiveVisible;
					}
				}
			} 
		}

		public Rectangle Bounds 
		{ 
			get => _bounds;
			set
			{
				CheckForCrossThreadCall();

				// Setting equal bounds raises nothing; otherwise deltas are new minus old, e.g.
				// (0,0,10,10) to (5,0,10,20) gives deltaX 5, deltaHeight 10, so LocationChanged,
				// then SizeChanged, then BoundsChanged(5,0,0,10).
				if (_bounds != value)
				{
					int deltaX = value.X - _bounds.X;
					int deltaY = value.Y - _bounds.Y;
					int deltaWidth = value.Width - _bounds.Width;
					int deltaHeight = value.Height - _bounds.Height;

					bool moved = deltaX != 0 || deltaY != 0;
					bool resized = deltaWidth != 0 || deltaHeight != 0;

					_bounds = value;

					if (moved)
					{
						OnLocationChanged(EventArgs.Empty);
					}

					if (resized)
					{
						OnSizeChanged(EventArgs.Empty);
					}

					// The parent subscribes to this event for each child and turns it into a
					// repaint of the old and new areas, possibly through window scrolling.
					OnBoundsChanged(new BoundsChangedEventArgs(deltaX, deltaY, deltaWidth, deltaHeight));
				}
			} 
		}

		public Point Location 
		{ 
			get => Bounds.Location;
			// Location, Size and the single-coordinate properties all funnel through the Bounds
			// setter, so they share its change detection and events.
			set => Bounds = new Rectangle(value, Bounds.Size);
		}

		public int Left 
		{ 
			get => Bounds.X;
			set
			{
				if (Bounds.X != value)
				{
					var newbounds = Bounds;
					newbounds.X = value;
					Bounds = newbounds;
				}
			} 
		}

		public int Top  
		{ 
			get => Bounds.Y;
			set 
			{
				CheckForCrossThreadCall();

				if (Bounds.Y != value)
				{
					var newbounds = Bounds;
					newbounds.Y = value;
					Bounds = newbounds;
				}
			}
		}

		public Size Size
		{ 
			get => Bounds.Size;
			set => Bounds = new Rectangle(Bounds.Location, value);
		}

		public int Width 
		{ 
			get => Bounds.Width;
			set
			{
				CheckForCrossThreadCall();

				if (Bounds.Width != value)
				{
					var newBounds = Bounds;
					newBounds.Width = value;
					Bounds = newBounds;
				}
			}
		}

		public int Height 
		{ 
			get => Bounds.Height;
			set 
			{
				CheckForCrossThreadCall();

				if (Bounds.Height != value)
				{
					var newBounds = Bounds;
					newBounds.Height = value;
					Bounds = newBounds;
				}
			}
		}

		/// <summary>
		/// The widget's own area in its local coordinates, always starting at (0,0); Bounds, by
		/// contrast, is in the parent's coordinates.
		/// </summary>
		public Rectangle ClientRectangle 
		{
			get => new Rectangle(Point.Empty, Size); 
		}

		public bool IsEnabled
		{
			get => _isEnabled;
			set
			{
				CheckForCrossThreadCall();

				if (_isEnabled != value)
				{
					_isEnabled = value;

					// Disabling forces the effective value off at once; enabling turns it on only
					// if no ancestor is disabled, found by walking up until the first disabled
					// ancestor.
					if (value == false)
					{
						IsEffectiveEnabled = false;
					}
					else
					{
						Widget parent = Parent;
						bool isParentEffectiveEnabled = true;

						while (parent != null)
						{
							if (!parent.IsEnabled)
							{
								isParentEffectiveEnabled = false;
								break;
							}

							parent = parent.Parent;
						}

						IsEffectiveEnabled = isParentEffectiveEnabled;
					}

					OnIsEnabledChanged(EventArgs.Empty);
					// Repaints only if the renderer asked to be invalidated on IsEnabled changes.
					InvalidateIfRequired(RendererInvalidateFlags.IsEnabled);
				}
			}
		}

		public bool IsEffectiveEnabled
		{
			get => _isEffectiveEnabled;
			private set
			{
				if (_isEffectiveEnabled != value)
				{
					_isEffectiveEnabled = value;

					if (HasChildren)
					{
						// Turning on restores only children whose own IsEnabled is set; turning
						// off clears every child, and each child's setter recurses into its own
						// subtree.
						if (value)
						{
							foreach (Widget child in Children)
							{
								// We update the `IsEffectiveEnabled` of a children only if it is actually enabled. 
								// `IsEffectiveEnabled` of disabled children have already been set to `false` in a previous iteration.
								if (child.IsEnabled)
								{
									child.IsEffectiveEnabled = true;
								}
							}
						}
						else
						{
							foreach (Widget child in Children)
							{
								child.IsEffectiveEnabled = false;
							}
						}
					}

					OnIsEffectiveEnabledChanged(EventArgs.Empty);
					InvalidateIfRequired(RendererInvalidateFlags.IsEffectiveEnabled);
				}
			}
		}

		public bool IsEffectiveVisible
		{
			get => _isEffectiveVisible;
			private set
			{
				if (_isEffectiveVisible != value)
				{
					_isEffectiveVisible = value;

					if (HasChildren)
					{
						// Children take their own IsVisible when the parent becomes effectively
						// visible and are all forced off when it does not; no repaint happens
						// here, the IsVisible setter handles that.
						if (value)
						{
							foreach (Widget child in Children)
							{
								child.IsEffectiveVisible = child.IsVisible;
							}
						}
						else
						{
							foreach (Widget child in Children)
							{
								child.IsEffectiveVisible = false;
							}
						}
					}

					OnIsEffectiveVisibleChanged(EventArgs.Empty);
				}
			}
		}

		public bool IsVisible
		{
			get => _isVisible; 
			set
			{
				CheckForCrossThreadCall();

				if (_isVisible != value)
				{
					_isVisible = value;

					// A hidden widget cannot be under the mouse; clearing IsMouseOver also clears
					// the directly-over flag and the children's flags.
					if (!IsVisible)
					{
						IsMouseOver = false;
					}

					OnIsVisibleChanged(EventArgs.Empty);

					if (value)
					{
						Widget parent = Parent;
						bool isParentEffectiveVisible = true;

						while (parent != null)
						{
							if (!parent.IsVisible)
							{
								isParentEffectiveVisible = false;
								break;
							}

							parent = parent.Parent;
						}

						// Raises Invalidated with the full client rectangle directly, bypassing
						// the Host check and ancestor clipping done by Invalidate().
						IsEffectiveVisible = isParentEffectiveVisible;
						OnInvalidated(new WidgetInvalidatedEventArgs(ClientRectangle));
					}
					else
					{
						// Once hidden, the widget's own Invalidate does nothing because
						// IsEffectiveVisible is false, so the parent repaints the area the widget
						// used to cover.
						IsEffectiveVisible = false;

						var parent = Parent;
			
						parent?.Invalidate(Bounds);
					}
				}
			}
		}

		public bool IsMouseOver
		{
			get => _isMouseOver;
			internal set
			{
				if (_isMouseOver != value)
				{
					_isMouseOver = value;

					// Losing mouse-over clears directly-over here and mouse-over on every child,
					// recursively through their setters.
					if (value == false)
					{
						IsMouseDirectlyOver = false;

						if (HasChildren)
						{
							foreach (Widget child in Children)
							{
								child.IsMouseOver = false;
							}
						}
					}

					OnIsMouseOverChanged(EventArgs.Empty);
					InvalidateIfRequired(RendererInvalidateFlags.IsMouseOver);
				}
			}
		}

		public bool IsMouseDirectlyOver
		{
			get => _isMouseDirectlyOver;
			internal set
			{
				if (_isMouseDirectlyOver != value)
				{
					_isMouseDirectlyOver = value;

					// Being directly over implies being over, so the broader flag is raised first;
					// MouseEnter and MouseLeave follow the directly-over flag, not IsMouseOver.
					if (value)
					{
						IsMouseOver = true;
					}

					OnIsMouseDirectlyOverChanged(EventArgs.Empty);

					if (value)
					{
						OnMouseEnter(EventArgs.Empty);
					}
					else
					{
						OnMouseLeave(EventArgs.Empty);
					}

					InvalidateIfRequired(RendererInvalidateFlags.IsMouseDirectlyOver);
				}
			}
		}

		public Cursor Cursor 
		{
			get => _cursor;
			set 
			{
				// Null is rejected before anything else; setting the same cursor raises nothing.
				Verify.Argument.IsNotNull(value, nameof(value));

				CheckForCrossThreadCall();

				if (_cursor != value)
				{
					_cursor = value;
					OnCursorChanged(EventArgs.Empty);
				}
			}
		}

		public bool IsMouseCaptured
		{
			get => _isMouseCaptured;
			internal set
			{
				if (_isMouseCaptured != value)
				{
					_isMouseCaptured = value;
					OnIsMouseCapturedChanged(EventArgs.Empty);
				}
			}
		}

		public bool IsPressed
		{
			get => _isPressed;
			internal set
			{
				if (_isPressed != value)
				{
					_isPressed = value;
					OnIsPressedChanged(EventArgs.Empty);
					InvalidateIfRequired(RendererInvalidateFlags.IsPressed);
				}
			} 
		}

		public IWidgetRenderer Renderer
		{
			get => _renderer;
			set
			{
				CheckForCrossThreadCall();

				// A new renderer, including null, triggers a full repaint because drawing now goes
				// through a different path in OnRender.
				if (_renderer != value)
				{
					_renderer = value;
					OnRendererChanged(EventArgs.Empty);
					Invalidate();
				}
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// New widgets start visible, enabled, effectively both (no parent yet) and handling mouse
		/// events but not wheel events.
		/// </summary>
		public Widget(WidgetFlags flags = WidgetFlags.None)
		{
			Flags = flags;

			_isVisible = true;
			_isEffectiveVisible = true;
			_isEnabled = true;
			_isEffectiveEnabled = true;

			HandlesMouseEvents = true;
		}

		#endregion

		#region Method

		/// <summary>
		/// Called by the Host setter after the new host is stored; the base does nothing.
		/// </summary>
		protected virtual void AttachToHost(WidgetHost host)
		{

		}

		protected virtual void DetachFromHost(WidgetHost host)
		{

		}

		/// <summary>
		/// Count of 1 after an add means the collection was empty before, which is the only case
		/// that flips HasChildren; the child's bounds are then repainted in this widget's
		/// coordinates.
		/// </summary>
		private void OnChildWidgetAdded(object sender, WidgetEventArgs e)
		{
			e.Widget.Invalidated += OnChildWidgetInvalidated;
			e.Widget.BoundsChanged += OnChildWidgetBoundsChanged;

			if (_children.Count == 1)
			{
				OnHasChildrenChanged(EventArgs.Empty);
			}

			OnWidgetAdded(e);

			Invalidate(e.Widget.Bounds);
		}

		/// <summary>
		/// Count of 0 after a removal means the last child is gone; the area the child occupied is
		/// repainted so it no longer shows.
		/// </summary>
		private void OnChildWidgetRemoved(object sender, WidgetEventArgs e)
		{
			e.Widget.Invalidated -= OnChildWidgetInvalidated;
			e.Widget.BoundsChanged -= OnChildWidgetBoundsChanged;

			if (_children.Count == 0)
			{
				OnHasChildrenChanged(EventArgs.Empty);
			}

			OnWidgetRemoved(e);

			Invalidate(e.Widget.Bounds);
		}

		/// <summary>
		/// Sums the Location of this widget and of every ancestor, the root included, giving the
		/// shift that the bounds-change code applies before comparing rectangles with
		/// HostControl.ClientRectangle.
		/// </summary>
		private Point GetScreenOffset()
		{
			var offset = Location;

			for (var w = Parent; w != null; w = w.Parent)
			{
				offset.Offset(w.Location);
			}

			return offset;
		}

		/// <summary>
		/// Returns the part of this widget's client area left visible by all ancestors, in this
		/// widget's own coordinates: each step shifts the rectangle into the parent's space and
		/// intersects it with the parent's client area. E.g. a 50x50 child at (10,10) in a 40x40
		/// parent gives (10,10,30,30) in the parent, shifted back to (0,0,30,30).
		/// </summary>
		private Rectangle GetWidgetClipRectangle()
		{
			var offset = Point.Empty;
			var clipRectangle = ClientRectangle;

			Widget current = this;
			Widget parent = Parent;

			while (parent != null)
			{
				clipRectangle.Offset(current.Location);
				offset.Offset(current.Location);

				clipRectangle = Rectangle.Intersect(clipRectangle, parent.ClientRectangle);

				current = parent;
				parent = parent.Parent;
			}

			// Undoes the accumulated shift so the result is local again; the root's own Location
			// is never added, since the loop stops when there is no parent.
			clipRectangle.Offset(-offset.X, -offset.Y);

			return clipRectangle;
		}

		/// <summary>
		/// Yields the parts of rectangle not covered by cover: the whole rectangle when they do not
		/// overlap, nothing when cover contains it, otherwise full-width top and bottom strips plus
		/// left and right strips at cover's rows. E.g. rectangle (0,0,100,100) and cover
		/// (20,30,50,40) give (0,0,100,30), (0,70,100,30), (0,30,20,40) and (70,30,30,40).
		/// </summary>
		private static IEnumerable<Rectangle> FindUncoveredAreas(Rectangle rectangle, Rectangle cover)
		{
			cover.Intersect(rectangle);
			
			if (cover.Width <= 0 || cover.Height <= 0)
			{
				yield return rectangle;
			}
			else if (rectangle != cover)
			{
				// top rectangle above intersecting rect
				int top = cover.Y - rectangle.Y;
				
				if (top > 0)
				{
					yield return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, top);
				}

				// bottom rectangle below intersecting rect
				int bottom = rectangle.Bottom - cover.Bottom;
				
				if (bottom > 0)
				{
					yield return new Rectangle(rectangle.X, cover.Bottom, rectangle.Width, bottom);
				}

				// left rectangle on the left of intersecting rect
				int left = cover.X - rectangle.X;
				
				if (left > 0)
				{
					yield return new Rectangle(rectangle.X, cover.Y, left, cover.Height);
				}

				// right rectangle on the right of intersecting rect
				int right = rectangle.Right - cover.Right;
				
				if (right > 0)
				{
					yield return new Rectangle(cover.Right, cover.Y, right, cover.Height);
				}
			}
		}

		/// <summary>
		/// After the pixels of oldArea are scrolled by (dx,dy), two regions still need painting:
		/// the parts of newArea the scrolled pixels did not reach and the parts of oldArea the
		/// widget no longer covers.
		/// </summary>
		private static IEnumerable<Rectangle> GetInvalidRects(Rectangle oldArea, Rectangle newArea, int dx, int dy)
		{
			Rectangle movedOldArea = oldArea;
			movedOldArea.X += dx;
			movedOldArea.Y += dy;

			IEnumerable<Rectangle> areasForInvalidation = FindUncoveredAreas(newArea, movedOldArea);

			// increase for old locations of rectangles out of intersection area with a new,
			// moved rectangle
			return FindUncoveredAreas(oldArea, newArea).Concat(areasForInvalidation);
		}

		/// <summary>
		/// Decides whether a child's move can be shown by copying window pixels instead of
		/// repainting; every check below returns false to fall back to plain invalidation of the
		/// old and new areas.
		/// </summary>
		private bool CanUseOptimizedChildrenScrolling(Widget widget, BoundsChangedEventArgs e, 
			Rectangle newWidgetVisibleArea, Rectangle oldWidgetVisibleArea)
		{
			// when we resize widget, the area for invalidation is minimal to regular change bounds
			// invalidation. But here I suppose that changing size is rare case, compared
			// to changing of location.			
			if (e.SizeChanged)
			{
				return false;
			}

			// mono's user32 has no ScrollWindowEx: there the moved child is repainted instead.
			if (DpiSystemInformation.IsMono)
			{
				return false;
			}
			
			// we need scroll only of currently presented controls
			if (Host == null || Host.Control == null || Host.Control.IsHandleCreated == false ||
				Host.RenderContext == null || Host.RenderContext.Type != WidgetRenderContextType.GdiPlus)
			{
				return false;
			}
			
			// Either the parent or the moving child can opt out through its flags.
			if ((Flags & WidgetFlags.DisableChildrenScrollOptimization) == 
				WidgetFlags.DisableChildrenScrollOptimization)
			{
				return false;
			}
			
			if ((widget.Flags & WidgetFlags.DisableParentScrollOptimization) == 
				WidgetFlags.DisableParentScrollOptimization)
			{
				return false;
			}

			// can optimize only last widget widget in z-order (otherwise scroll invalidate
			// widgets on top of it)
			if (Children.Count == 0 || Children[Children.Count - 1] != widget)
			{
				return false;
			}

			// make sure the widget itself is dirty (do not check "oldWidgetVisibleArea" though)
			if (Host.InvalidRegions.Count != 0)
			{
				for (var i = 0; i < Host.InvalidRegions.Count; i++)
				{
					if (Host.InvalidRegions[i].IntersectsWith(oldWidgetVisibleArea)) { return false; }
				}
			}
			
			return true;
		}

		private void OnChildWidgetBoundsChanged(object sender, BoundsChangedEventArgs e)
		{
			Widget widget = (Widget)sender;

			// A child that is not effectively visible, or a widget without a host, needs no
			// repaint; nothing happens either when this widget is fully clipped by its ancestors.
			if (widget.IsEffectiveVisible == true && Host != null)
			{
				var currentWidgetRect = GetWidgetClipRectangle();

				if (currentWidgetRect.Width > 0 && currentWidgetRect.Height > 0)
				{
					var newRect = widget.Bounds;
					// The event args give the previous bounds from the new ones; both rectangles
					// are then clipped to the part of this widget that is visible.
					var oldRect = e.GetOldBounds(newRect);

					newRect.Intersect(currentWidgetRect);
					oldRect.Intersect(currentWidgetRect);

					if (CanUseOptimizedChildrenScrolling(widget, e, newRect, oldRect))
					{
						// Moving entirely out of view or in from outside has nothing to scroll, so
						// only the visible side is repainted.
						if (newRect.Width <= 0 || newRect.Height <= 0)
						{
							if (oldRect.Width > 0 && oldRect.Height > 0)
							{
								Invalidate(oldRect);
							}
							
							return;
						}
						
						if (oldRect.Width <= 0 || oldRect.Height <= 0)
						{
							Invalidate(newRect);
							return;
						}
						
						var screenOffset = GetScreenOffset();

						// Both rectangles are shifted by this widget's accumulated offset and then
						// clipped to the host control's client area before any window operation.
						newRect.Offset(screenOffset);
						oldRect.Offset(screenOffset);

						var gdiNewRect = newRect;
						var gdiOldRect = oldRect;
					
						var opaqueRect = HostControl.ClientRectangle;

						gdiNewRect = Rectangle.Intersect(gdiNewRect, opaqueRect);
						gdiOldRect = Rectangle.Intersect(gdiOldRect, opaqueRect);

						if (gdiOldRect.Width > 0 && gdiOldRect.Height > 0)
						{
							if (gdiNewRect.Width > 0 && gdiNewRect.Height > 0)
							{
								RECT clipRect = gdiOldRect.ToNative();
								RECT scrollableRect = gdiNewRect.ToNative();
					
								// Widens the second RECT to the bounding box of the old and new
								// areas.
								scrollableRect.Left = Math.Min(scrollableRect.Left, clipRect.Left);
								scrollableRect.Top = Math.Min(scrollableRect.Top, clipRect.Top);
								scrollableRect.Right = Math.Max(scrollableRect.Right, clipRect.Right);
								scrollableRect.Bottom = Math.Max(scrollableRect.Bottom, clipRect.Bottom);

								// Scrolls the old area's pixels by the child's delta, limited to
								// the bounding box of both areas; the strips that still need
								// painting are then invalidated explicitly from GetInvalidRects.
								User32.ScrollWindowEx(HostControl.Handle, e.DeltaX, e.DeltaY, ref clipRect, 
									ref scrollableRect, IntPtr.Zero, IntPtr.Zero, ScrollWindowFlags.None);

								IEnumerable<Rectangle> areasForInvalidation = 
									GetInvalidRects(gdiOldRect, gdiNewRect, e.DeltaX, e.DeltaY);

								foreach (var invalidRect in areasForInvalidation)
								{
									HostControl.Invalidate(invalidRect);
								}
							}
							else
							{
								HostControl.Invalidate(gdiOldRect);
							}
						}
						else if (gdiNewRect.Width > 0 && gdiNewRect.Height > 0)
						{
							HostControl.Invalidate(gdiNewRect);
						}
					}
					else
					{
						// Fallback path: old and new areas are sent together so that overlapping
						// positions can be merged into one invalidation.
						Invalidate(oldRect, newRect);
					}
				}
			}
		}

		/// <summary>
		/// Forwards a child's request upward after shifting it from child to parent coordinates by
		/// the child's Location; the Invalidate call then clips it and raises this widget's own
		/// Invalidated, which its parent in turn receives.
		/// </summary>
		void OnChildWidgetInvalidated(object sender, WidgetInvalidatedEventArgs e)
		{
			Widget widget = (Widget)sender;

			if (widget.IsEffectiveVisible)
			{
				var invalidRect = e.InvalidRect;
				invalidRect.Offset(widget.Location);

				Invalidate(invalidRect);
			}
		}

		/// <summary>
		/// Only this method assigns _parent here; ParentChanged is raised only when the reference
		/// actually changes.
		/// </summary>
		internal void InternalSetParent(Widget parent)
		{
			if (_parent != parent)
			{
				_parent = parent;
				OnParentChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Invalidates everything of this widget that ancestors leave visible; does nothing without
		/// a host, when effectively hidden, or when fully clipped.
		/// </summary>
		public void Invalidate()
		{
			if (Host == null) 
			{
				return;
			}

			CheckForCrossThreadCall();

			if (IsEffectiveVisible)
			{
				var clipRect = GetWidgetClipRectangle();

				if (clipRect.Width > 0 && clipRect.Height > 0)
				{
					// Pooled args are returned in finally, so handlers must not keep the object
					// after the event returns; a nested Invalidate during the raise takes a
					// different instance because the current one is not in the pool.
					var args = EventArgsCache<WidgetInvalidatedEventArgs>.Take();
					args.InvalidRect = clipRect;

					try
					{
						OnInvalidated(args);
					}
					finally
					{
						EventArgsCache<WidgetInvalidatedEventArgs>.Return(args);
					}
				}
			}
		}

		/// <summary>
		/// Merges two rectangles only when they share the same row band (equal Y and Height) or
		/// column band (equal X and Width) and one starts inside the other; touching edges do not
		/// count because the upper bound is exclusive. E.g. (0,10,50,20) and (30,10,50,20) merge to
		/// (0,10,80,20).
		/// </summary>
		private static bool TryMerge(Rectangle invalidRect1, Rectangle invalidRect2, out Rectangle merged)
		{
			bool IsWithin(int value, int min, int max)
				=> value >= min && value < max;

			if ((invalidRect1.Y == invalidRect2.Y && invalidRect1.Height == invalidRect2.Height) && 
				(IsWithin(invalidRect2.X, invalidRect1.X, invalidRect1.Right) ||
					IsWithin(invalidRect1.X, invalidRect2.X, invalidRect2.Right)))
			{
				merged = Rectangle.FromLTRB(
					Math.Min(invalidRect1.X, invalidRect2.X), invalidRect1.Y,
					Math.Max(invalidRect1.Right, invalidRect2.Right), invalidRect1.Bottom);
			
				return true;
			}

			if ((invalidRect1.X == invalidRect2.X && invalidRect1.Width == invalidRect2.Width) && 
				(IsWithin(invalidRect2.Y, invalidRect1.Y, invalidRect1.Bottom) ||
					IsWithin(invalidRect1.Y, invalidRect2.Y, invalidRect2.Bottom))) 
			{
				merged = Rectangle.FromLTRB(
					invalidRect1.X, Math.Min(invalidRect1.Y, invalidRect2.Y), 
					invalidRect1.Right, Math.Max(invalidRect1.Bottom, invalidRect2.Bottom));
				
				return true;
			}

			merged = Rectangle.Empty;
			return false;
		}

		/// <summary>
		/// Used for a moved child: clips both rectangles to this widget's visible area, drops empty
		/// ones, and raises one merged invalidation when possible, otherwise one per non-empty
		/// rectangle.
		/// </summary>
		private void Invalidate(Rectangle invalidRect1, Rectangle invalidRect2)
		{
			if (Host == null)
			{
				return;
			}

			CheckForCrossThreadCall();

			if (IsEffectiveVisible)
			{
				var clipRect = GetWidgetClipRectangle();

				WidgetInvalidatedEventArgs args = null;

				// Takes a pooled args object on first use and reuses it for a second raise; the
				// finally block returns it only if one was taken.
				void InvokeInvalidate(Rectangle rc)
				{
					if (args == null)
					{
						args = EventArgsCache<WidgetInvalidatedEventArgs>.Take();
					}

					args.InvalidRect = rc;
					OnInvalidated(args);
				}

				invalidRect1.Intersect(clipRect);
				invalidRect2.Intersect(clipRect);

				var invalid1 = invalidRect1.Width > 0 && invalidRect1.Height > 0;
				var invalid2 = invalidRect2.Width > 0 && invalidRect2.Height > 0;

				try
				{
					if (invalid1)
					{
						if (invalid2)
						{
							if (TryMerge(invalidRect1, invalidRect2, out var merged))
							{
								InvokeInvalidate(merged);
							}
							else
							{
								InvokeInvalidate(invalidRect1);
								InvokeInvalidate(invalidRect2);
							}
						}
						else
						{
							InvokeInvalidate(invalidRect1);
						}
					}
					else if (invalid2)
					{
						InvokeInvalidate(invalidRect2);
					}
				}
				finally
				{
					if (args != null)
					{
						EventArgsCache<WidgetInvalidatedEventArgs>.Return(args);
					}
				}
			}
		}

		/// <summary>
		/// Clips the requested rectangle, given in this widget's local coordinates, to the area
		/// ancestors leave visible; an empty result raises nothing.
		/// </summary>
		public void Invalidate(Rectangle invalidRect)
		{
			if (Host == null)
			{
				return;
			}

			CheckForCrossThreadCall();

			if (IsEffectiveVisible)
			{
				var clipRect = GetWidgetClipRectangle();
				invalidRect = Rectangle.Intersect(invalidRect, clipRect);

				if (invalidRect.Width > 0 && invalidRect.Height > 0)
				{
					var args = EventArgsCache<WidgetInvalidatedEventArgs>.Take();
					args.InvalidRect = invalidRect;

					try
					{
						OnInvalidated(args);
					}
					finally
					{
						EventArgsCache<WidgetInvalidatedEventArgs>.Return(args);
					}
				}
			}
		}

		/// <summary>
		/// Local coordinates, with right and bottom edges exclusive: (0,0) hits, (Width,0) does
		/// not.
		/// </summary>
		public virtual bool HitTest(int x, int y)
		{
			return x >= 0 && y >= 0 && x < Width && y < Height;
		}

		internal void HandleMouseMove(MouseButtons buttons, int x, int y)
		{
			// A widget that does not handle mouse events passes the event to its parent,
			// converting the point into the parent's coordinates by adding Left and Top; with no
			// parent the event is dropped.
			if (HandlesMouseEvents)
			{
				var args = EventArgsCache<WidgetMouseEventArgs>.Take();

				try
				{
					args.Buttons = buttons;
					args.X = x;
					args.Y = y;
					// Delta is reset because the pooled args may still carry a wheel delta from an
					// earlier raise; the other handlers do the same.
					args.Delta = 0;

					OnMouseMove(args);
				}
				finally
				{
					EventArgsCache<WidgetMouseEventArgs>.Return(args);
				}
			}
			else
			{
				Parent?.HandleMouseMove(buttons, x + Left, y + Top);
			}
		}

		internal void HandleMouseDown(MouseButtons buttons, int x, int y)
		{
			if (HandlesMouseEvents)
			{
				// Any down event decides the pending click: a left-button down arms it, any other
				// button disarms it.
				_clickStarted = (buttons & MouseButtons.Left) == MouseButtons.Left;

				WidgetMouseEventArgs args = EventArgsCache<WidgetMouseEventArgs>.Take();

				try
				{
					args.Buttons = buttons;
					args.X = x;
					args.Y = y;
					args.Delta = 0;

					OnMouseDown(args);
				}
				finally
				{
					EventArgsCache<WidgetMouseEventArgs>.Return(args);
				}
			}
			else
			{
				Parent?.HandleMouseDown(buttons, x + Left, y + Top);
			}
		}

		internal void HandleMouseUp(MouseButtons buttons, int x, int y)
		{
			if (HandlesMouseEvents)
			{
				var args = EventArgsCache<WidgetMouseEventArgs>.Take();

				try
				{
					args.Buttons = buttons;
					args.X = x;
					args.Y = y;
					args.Delta = 0;

					OnMouseUp(args);
				}
				finally
				{
					EventArgsCache<WidgetMouseEventArgs>.Return(args);
				}

				// The Click event is raised when the user presses the left mouse button, 
				// which is documented:
				// http://msdn.microsoft.com/en-us/library/system.windows.forms.control.click.aspx
				if (_clickStarted)
				{
					_clickStarted = false;

					if ((buttons & MouseButtons.Left) == MouseButtons.Left && HitTest(x, y))
					{
						OnClick(EventArgs.Empty);
					}
				}
			}
			else
			{
				Parent?.HandleMouseUp(buttons, x + Left, y + Top);
			}
		}

		internal void HandleMouseDoubleClick(MouseButtons buttons, int x, int y)
		{
			if (HandlesMouseEvents)
			{
				// A double-click cancels any pending click so that the following up does not also
				// raise Click.
				_clickStarted = false;

				var args = EventArgsCache<WidgetMouseEventArgs>.Take();

				try
				{
					args.Buttons = buttons;
					args.X = x;
					args.Y = y;
					args.Delta = 0;

					OnMouseDoubleClick(args);
				}
				finally
				{
					EventArgsCache<WidgetMouseEventArgs>.Return(args);
				}
			}
			else
			{
				Parent?.HandleMouseDoubleClick(buttons, x + Left, y + Top);
			}
		}

		internal void HandleMouseWheel(MouseButtons buttons, int x, int y, int delta)
		{
			// Wheel events need both switches; if either is off the event climbs to the parent
			// with translated coordinates, the same as the other mouse events.
			if (HandlesMouseEvents && HandlesMouseWheelEvents)
			{
				WidgetMouseEventArgs args = EventArgsCache<WidgetMouseEventArgs>.Take();

				try
				{
					args.Buttons = buttons;
					args.X = x;
					args.Y = y;
					args.Delta = delta;

					OnMouseWheel(args);
				}
				finally
				{
					EventArgsCache<WidgetMouseEventArgs>.Return(args);
				}
			}
			else
			{
				Parent?.HandleMouseWheel(buttons, x + Left, y + Top, delta);
			}
		}

		protected virtual void OnRender(System.Drawing.Graphics graphics, Point location, 
			Rectangle clipRectangle)
		{

		}

		/// <summary>
		/// A renderer takes precedence; without one, only a GDI+ context falls back to the Graphics
		/// overload, so other context types draw nothing for this widget.
		/// </summary>
		protected virtual void OnRender(IWidgetRenderContext context, Point location, 
			Rectangle clipRectangle)
		{
			if (Renderer != null)
			{
				Renderer.Render(this, context, location, clipRectangle);
			}
			else if (context is GdiPlusRenderContext gdiContext)
			{
				var graphics = gdiContext.Graphics;

				OnRender(graphics, location, clipRectangle);
			}
		}

		/// <summary>
		/// Checks IsVisible only, since a hidden ancestor stops the walk before reaching this
		/// widget; location is this widget's position in context coordinates and the clip is
		/// narrowed to its rectangle there.
		/// </summary>
		internal void Render(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			if (IsVisible)
			{
				clipRectangle = Rectangle.Intersect(clipRectangle, new Rectangle(location, Size));

				if (clipRectangle.Width > 0 && clipRectangle.Height > 0)
				{
					// The context is notified around this widget's own drawing only; children are
					// drawn afterwards, outside that pair, so they appear above the parent.
					context.BeforeWidgetRender(this, location, clipRectangle);

					OnRender(context, location, clipRectangle);

					context.AfterWidgetRender(this, location, clipRectangle);

					RenderChildren(context, location, clipRectangle);
				}
			}
		}

		private void RenderChildren(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			if (HasChildren)
			{
				// Children are drawn in collection order, so later ones paint over earlier ones;
				// each child gets its absolute location and the part of the parent's clip its
				// rectangle overlaps.
				foreach (Widget child in Children)
				{
					if (child.IsVisible)
					{
						var childLocation = location;
						childLocation.Offset(child.Location);

						var childClipRectangle = Rectangle.Intersect(clipRectangle, 
							new Rectangle(childLocation, child.Size));

						if (childClipRectangle.Width > 0 && childClipRectangle.Height > 0)
						{
							child.Render(context, childLocation, childClipRectangle);
						}
					}
				}
			}
		}

		/// <summary>
		/// Repaints only when a renderer is set and its InvalidateFlags include the given flag;
		/// widgets without a renderer are not repainted for state changes by this path.
		/// </summary>
		private void InvalidateIfRequired(RendererInvalidateFlags flag)
		{
			if (Renderer != null && (Renderer.InvalidateFlags & flag) == flag)
			{
				Invalidate();
			}
		}

		#endregion

		#region EventCacheArgs

		/// <summary>
		/// A per-type static pool: Take pops a previously returned instance or creates a new one,
		/// and Return pushes it back, so callers must fully reset the fields they use before
		/// raising.
		/// </summary>
		sealed class EventArgsCache<T> where T: new()
		{
			public static T Take()
			{
				if (_cache.Count > 0)
				{
					return _cache.Pop();
				}
				else
				{
					return new T();
				}
			}

			public static void Return(T value)
			{
				_cache.Push(value);
			}

			static readonly Stack<T> _cache = new Stack<T>();
		}

		#endregion
	}
}
