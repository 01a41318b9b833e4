using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Provides the base class that manages the processing of low-level user interface events
    /// for a <see cref="Widget"/>.
    /// </summary>
    public abstract class WidgetAdapter
    {
        /// <summary>
        /// Stores the root widget controlled by the adapter.
        /// </summary>
        private Widget _rootWidget;

        /// <summary>
        /// Stores the widget currently being hovered.
        /// </summary>
        private Widget _hoveredWidget;

        /// <summary>
        /// Stores the widget currently being pressed.
        /// </summary>
        private Widget _pressedWidget;

        /// <summary>
        /// Stores the widget which captured all mouse events.
        /// </summary>
        private Widget _captureWidget;

        /// <summary>
        /// Stores the widget with the mouse cursor.
        /// </summary>
        private Widget _cursorWidget;

        /// <summary>
        /// Tracks the collection of widgets with <see cref="Widget.IsHovered"/> property set to <c>true</c>.
        /// </summary>
        private readonly HoveredWidgetsTracker _hoverTracker;

        /// <summary>
        /// Represents a helper class encapsulating the operations of locating a best matching child widget at a particular point.
        /// </summary>
        private readonly WidgetLocator _widgetLocator;

        /// <summary>
        /// Stores the cursor of the widget with the mouse cursor.
        /// </summary>
        private Cursor _cursor = Cursors.Default;

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetAdapter"/> class.
        /// </summary>
        protected WidgetAdapter()
        {
            // The tracker and locator are reused for every mouse event so that hit testing and
            // hover tracking allocate nothing per move.
            _hoverTracker = new HoveredWidgetsTracker();
            _widgetLocator = new WidgetLocator();
        }

        /// <summary>
        /// Gets or sets the root widget managed by the adapter.
        /// </summary>
        /// <value>
        /// A <see cref="Widget"/> that represents the root widget managed by the adapter.
        /// </value>
        /// <remarks>
        /// If the <paramref name="value"/> is not <c>null</c>, then <see cref="WidgetAdapter"/> will receive user interface events
        /// from it and from any of its descendants and will raise <see cref="Invalidate(Rectangle)"/> event when a widget is invalidated.
        /// </remarks>
        public Widget RootWidget
        {
            get
            {
                return _rootWidget;
            }
            set
            {
                // Assigning the same root again is a no-op, so handlers are never subscribed twice
                // and RootWidgetChanged fires only on a real change.
                if (!ReferenceEquals(_rootWidget, value))
                {
                    if (_rootWidget != null)
                    {
                        // The old root is detached before the field changes, so its handlers are
                        // removed and the hover, press and capture references into its tree are
                        // cleared first.
                        DetachRootWidget(_rootWidget);
                    }
                    _rootWidget = value;
                    if (_rootWidget != null)
                    {
                        AttachRootWidget(_rootWidget);
                    }
                    // RootWidgetChanged is raised after attaching, so handlers already see the new
                    // root wired up.
                    OnRootWidgetChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the widget that captures all mouse events.
        /// </summary>
        /// <value>
        /// A <see cref="Widget"/> that represents the widget that captures all mouse events.
        /// </value>
        public Widget CaptureWidget
        {
            get
            {
                return _captureWidget;
            }
            set
            {
                // The old widget is cleared before the new one is set, so at most one widget
                // reports IsMouseCaptured at a time.
                if (!ReferenceEquals(_captureWidget, value))
                {
                    if (_captureWidget != null)
                    {
                        _captureWidget.IsMouseCaptured = false;
                    }
                    _captureWidget = value;
                    if (_captureWidget != null)
                    {
                        _captureWidget.IsMouseCaptured = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the widget currently being hovered.
        /// </summary>
        /// <value>
        /// A <see cref="Widget"/> that represents the widget currently being hovered.
        /// </value>
        public Widget HoveredWidget
        {
            get
            {
                return _hoveredWidget;
            }
            set
            {
                // As with capture, only one widget at a time has IsMouseDirectlyOver set to true.
                if (!ReferenceEquals(_hoveredWidget, value))
                {
                    if (_hoveredWidget != null)
                    {
                        _hoveredWidget.IsMouseDirectlyOver = false;
                    }
                    _hoveredWidget = value;
                    if (_hoveredWidget != null)
                    {
                        _hoveredWidget.IsMouseDirectlyOver = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the widget currently being pressed.
        /// </summary>
        /// <value>
        /// A <see cref="Widget"/> that represents the widget currently being pressed.
        /// </value>
        public Widget PressedWidget
        {
            get
            {
                return _pressedWidget;
            }
            set
            {
                // Only one widget at a time has IsPressed set to true.
                if (!ReferenceEquals(_pressedWidget, value))
                {
                    if (_pressedWidget != null)
                    {
                        _pressedWidget.IsPressed = false;
                    }
                    _pressedWidget = value;
                    if (_pressedWidget != null)
                    {
                        _pressedWidget.IsPressed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the widget with the mouse cursor.
        /// </summary>
        /// <value>
        /// A <see cref="Widget"/> that represents the widget with the mouse cursor.
        /// </value>
        private Widget CursorWidget
        {
            get
            {
                return _cursorWidget;
            }
            set
            {
                if (!ReferenceEquals(_cursorWidget, value))
                {
                    if (_cursorWidget != null)
                    {
                        // Only the current cursor widget stays subscribed, so a cursor change on a
                        // widget the mouse has left is ignored.
                        _cursorWidget.CursorChanged -= OnCursorWidgetCursorChanged;
                    }
                    _cursorWidget = value;
                    if (_cursorWidget != null)
                    {
                        _cursorWidget.CursorChanged += OnCursorWidgetCursorChanged;
                    }
                    // With no cursor widget the adapter falls back to the default cursor.
                    Cursor = _cursorWidget != null ? _cursorWidget.Cursor : Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Gets the cursor for the widget with the mouse cursor managed by the adapter.
        /// </summary>
        /// <value>
        /// A <see cref="Cursor"/> that represents the cursor for the widget with the mouse cursor.
        /// </value>
        public Cursor Cursor
        {
            get
            {
                return _cursor;
            }
            private set
            {
                // CursorChanged is raised only when the cursor object really changes, so repeated
                // mouse moves over one widget do not reset it.
                if (_cursor != value)
                {
                    _cursor = value;
                    OnCursorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the root widget being managed by the adapter has changed.
        /// </summary>
        /// <remarks>
        /// To handle this event, create an event handler and attach it to the event. When the event is raised,
        /// the handler will be executed.
        /// </remarks>
        public event EventHandler RootWidgetChanged;

        /// <summary>
        /// Occurs when the cursor for the widget with the mouse cursor managed by the adapter has changed.
        /// </summary>
        /// <remarks>
        /// To handle this event, create an event handler and attach it to the event. When the event is raised,
        /// the handler will be executed.
        /// </remarks>
        public event EventHandler CursorChanged;

        /// <summary>
        /// Raises the <see cref="RootWidgetChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that provides the event arguments.
        /// </param>
        /// <remarks>
        /// Override this method to provide custom processing for the <see cref="RootWidgetChanged"/> event.
        /// Call this base method from a derived class to invoke the event handlers registered with <see cref="RootWidgetChanged"/> event.
        /// </remarks>
        protected virtual void OnRootWidgetChanged(EventArgs e)
        {
            RootWidgetChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="CursorChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that provides the event arguments.
        /// </param>
        /// <remarks>
        /// Override this method to provide custom processing for the <see cref="CursorChanged"/> event.
        /// Call this base method from a derived class to invoke the event handlers registered with <see cref="CursorChanged"/> event.
        /// </remarks>
        protected virtual void OnCursorChanged(EventArgs e)
        {
            CursorChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Receives a notification from the widget with the mouse cursor when it has changed the cursor.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        private void OnCursorWidgetCursorChanged(object sender, EventArgs e)
        {
            // A late notification from a widget that is no longer the cursor widget is ignored.
            if (ReferenceEquals(CursorWidget, sender))
            {
                Cursor = CursorWidget.Cursor;
            }
        }

        /// <summary>
        /// Detaches the <see cref="RootWidget"/> from the adapter.
        /// </summary>
        /// <param name="rootWidget">
        /// A <see cref="Widget"/> that represents the root widget to detach from the adapter.
        /// </param>
        /// <remarks>
        /// Override this method to provide custom processing when the <see cref="RootWidget"/> is being detached from the adapter.
        /// </remarks>
        protected virtual void DetachRootWidget(Widget rootWidget)
        {
            // Both root events are unsubscribed, so a detached tree can no longer invalidate the
            // adapter.
            rootWidget.BoundsChanged -= OnRootWidgetBoundsChanged;
            rootWidget.Invalidated -= OnRootWidgetInvalidated;

            // Make sure no service widget references are left.
            _hoverTracker.Reset();
            // Capture, hover and press are cleared here, but CursorWidget is not, so the cursor
            // widget keeps its subscription until the next mouse move or leave.
            CaptureWidget = null;
            HoveredWidget = null;
            PressedWidget = null;
        }

        /// <summary>
        /// Attaches a <see cref="RootWidget"/> to the adapter.
        /// </summary>
        /// <param name="rootWidget">
        /// A <see cref="Widget"/> that represents the root widget to attach to the adapter.
        /// </param>
        /// <remarks>
        /// Override this method to provide custom processing when the <see cref="RootWidget"/> is being attached to the adapter.
        /// </remarks>
        protected virtual void AttachRootWidget(Widget rootWidget)
        {
            rootWidget.BoundsChanged += OnRootWidgetBoundsChanged;
            rootWidget.Invalidated += OnRootWidgetInvalidated;
        }

        /// <summary>
        /// Receives a notification from the <see cref="RootWidget"/> when it has changed its bounds.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="BoundsChangedEventArgs"/> that contains the event data.
        /// </param>
        private void OnRootWidgetBoundsChanged(object sender, BoundsChangedEventArgs e)
        {
            var newBounds = ((Widget)sender).Bounds;
            // Both the old and new rectangles are invalidated, so the area the root moved away
            // from is repainted as well as the area it moved to.
            var oldBounds = e.GetOldBounds(newBounds);

            Invalidate(oldBounds);
            Invalidate(newBounds);
        }

        /// <summary>
        /// Receives a notification from the <see cref="RootWidget"/> when it has invalidated a region of itself or a child widget.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="WidgetInvalidatedEventArgs"/> that contains the event data.
        /// </param>
        private void OnRootWidgetInvalidated(object sender, WidgetInvalidatedEventArgs e)
        {
            var rootWidget = (Widget)sender;

            var invalidRect = e.InvalidRect;
            // The rectangle comes in the root's own coordinates and is shifted by the root's
            // location into host coordinates, e.g. (5,5,10,10) at root location (20,30) becomes
            // (25,35,10,10).
            invalidRect.Offset(rootWidget.Location);

            Invalidate(invalidRect);
        }

        /// <summary>
        /// Invalidates a portion of the <see cref="RootWidget"/> managed by the adapter.
        /// </summary>
        /// <param name="invalidRect">
        /// A <see cref="Rectangle"/> that represents the area to invalidate.
        /// </param>
        protected abstract void Invalidate(Rectangle invalidRect);

        /// <summary>
        /// Handles a mouse move event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="MouseEventArgs"/> that contains the event data.
        /// </param>
        protected void HandleMouseMove(MouseEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            var absoluteLocation = e.Location;

            Widget targetWidget = null;
            var isCursorEnabled = true;

            // Every widget not tracked between BeginUpdate and EndUpdate loses IsMouseOver, so
            // each move rebuilds the hovered set from the hit path.
            _hoverTracker.BeginUpdate();

            // The locator lists the hit widgets from outermost to innermost, so the last one that
            // handles mouse events becomes the target.
            _widgetLocator.Locate(RootWidget, absoluteLocation, true);
            var widgets = _widgetLocator.Widgets;
            for (var i = 0; i < widgets.Count; i++)
            {
                var currentWidget = widgets[i];
                if (currentWidget.HandlesMouseEvents)
                {
                    // Update the cache of tracked hovered widgets.
                    if (CaptureWidget == null)
                    {
                        // Without capture, each widget on the hit path that handles mouse events
                        // is marked as hovered.
                        _hoverTracker.TrackWidget(currentWidget);
                    }
                    else if (ReferenceEquals(currentWidget, CaptureWidget))
                    {
                        // When capturing, the path to the root (and thus the entire tree) needs to be tracked.
                        var widget = currentWidget;
                        // Under capture, only the captured widget and its ancestors stay hovered,
                        // and only while the pointer is over the captured widget; other widgets
                        // under the pointer are not marked.
                        do
                        {
                            _hoverTracker.TrackWidget(widget);
                            widget = widget.Parent;
                        }
                        while (widget != null);
                    }

                    targetWidget = currentWidget;
                    if (!targetWidget.IsEnabled)
                    {
                        // If any widget on the hit path that handles mouse events is disabled, the
                        // cursor falls back to the default for this move.
                        isCursorEnabled = false;
                    }
                }
            }
            // The locator's list is cleared after every use so it holds no widget references
            // between events.
            _widgetLocator.Clear();

            _hoverTracker.EndUpdate();

            // A captured, enabled widget receives every move, even outside its bounds, and is
            // hovered or pressed only while the pointer is over it.
            if (CaptureWidget != null && CaptureWidget.IsEffectiveEnabled)
            {
                HoveredWidget = ReferenceEquals(CaptureWidget, targetWidget) ? CaptureWidget : null;
                PressedWidget = ReferenceEquals(CaptureWidget, targetWidget) && e.Button == MouseButtons.Left ? CaptureWidget : null;

                var location = CaptureWidget.PointToClient(e.Location);
                CaptureWidget.HandleMouseMove(e.Button, location.X, location.Y);
                return;
            }

            // CursorWidget is not updated under capture, so the cursor stays as it was when
            // capture began.
            HoveredWidget = targetWidget;
            CursorWidget = isCursorEnabled ? targetWidget : null;

            // Disabled widgets still become hovered, but they do not receive move events.
            if (HoveredWidget != null && HoveredWidget.IsEffectiveEnabled)
            {
                var location = HoveredWidget.PointToClient(e.Location);
                HoveredWidget.HandleMouseMove(e.Button, location.X, location.Y);
            }
        }

        /// <summary>
        /// Handles a mouse down event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="MouseEventArgs"/> that contains the event data.
        /// </param>
        protected void HandleMouseDown(MouseEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            var absoluteLocation = e.Location;

            // Determine the target widget for mouse down event.
            if (CaptureWidget == null)
            {
                Widget targetWidget = null;
                _widgetLocator.Locate(RootWidget, absoluteLocation, true);
                var widgets = _widgetLocator.Widgets;
                for (var i = 0; i < widgets.Count; i++)
                {
                    var currentWidget = widgets[i];
                    if (currentWidget.HandlesMouseEvents)
                    {
                        targetWidget = currentWidget;
                    }
                }
                _widgetLocator.Clear();

                // Capture is taken on any button press, so the pressed widget receives the moves
                // and the up event that follow.
                CaptureWidget = targetWidget;
            }

            // Propagate the event.
            if (CaptureWidget != null && CaptureWidget.IsEffectiveEnabled)
            {
                var location = CaptureWidget.PointToClient(e.Location);
                CaptureWidget.HandleMouseDown(e.Button, location.X, location.Y);
                if (e.Button == MouseButtons.Left)
                {
                    // Only the left button marks a widget as pressed.
                    PressedWidget = CaptureWidget;
                }
            }
        }

        /// <summary>
        /// Handles a mouse up event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="MouseEventArgs"/> that contains the event data.
        /// </param>
        protected void HandleMouseUp(MouseEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            var absoluteLocation = e.Location;

            var currentWidget = CaptureWidget;
            // Capture is always released; the mouse up event is only delivered if the captured
            // widget is still enabled.
            if (currentWidget != null)
            {
                // Capture and press state are cleared before the widget's handler runs, so the
                // handler already sees the widget as released.
                CaptureWidget = null;
                PressedWidget = null;
                if (currentWidget.IsEffectiveEnabled)
                {
                    var location = currentWidget.PointToClient(absoluteLocation);
                    currentWidget.HandleMouseUp(e.Button, location.X, location.Y);
                }
            }
        }

        /// <summary>
        /// Handles a mouse double click event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="MouseEventArgs"/> that contains the event data.
        /// </param>
        protected void HandleMouseDoubleClick(MouseEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            var absoluteLocation = e.Location;

            Widget targetWidget = null;
            _widgetLocator.Locate(RootWidget, absoluteLocation, true);
            var widgets = _widgetLocator.Widgets;
            for (var i = 0; i < widgets.Count; i++)
            {
                var currentWidget = widgets[i];
                if (currentWidget.HandlesMouseEvents)
                {
                    targetWidget = currentWidget;
                }
            }
            _widgetLocator.Clear();

            if (targetWidget != null && targetWidget.IsEffectiveEnabled)
            {
                var location = targetWidget.PointToClient(absoluteLocation);
                targetWidget.HandleMouseDoubleClick(e.Button, location.X, location.Y);
            }
        }

        /// <summary>
        /// Handles a mouse wheel event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="MouseEventArgs"/> that contains the event data.
        /// </param>
        protected void HandleMouseWheel(MouseEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            var absoluteLocation = e.Location;

            // A captured widget receives the wheel even if it is disabled.
            if (CaptureWidget != null)
            {
                var location = CaptureWidget.PointToClient(absoluteLocation);
                CaptureWidget.HandleMouseWheel(e.Button, location.X, location.Y, e.Delta);
                return;
            }

            Widget targetWidget = null;
            _widgetLocator.Locate(RootWidget, absoluteLocation, true);
            var widgets = _widgetLocator.Widgets;
            for (var i = 0; i < widgets.Count; i++)
            {
                var currentWidget = widgets[i];
                if (currentWidget.HandlesMouseEvents)
                {
                    targetWidget = currentWidget;
                }
            }
            _widgetLocator.Clear();

            if (targetWidget != null && targetWidget.IsEffectiveEnabled)
            {
                var location = targetWidget.PointToClient(absoluteLocation);
                targetWidget.HandleMouseWheel(e.Button, location.X, location.Y, e.Delta);
            }
        }

        /// <summary>
        /// Handles a mouse leave event.
        /// </summary>
        protected void HandleMouseLeave()
        {
            // Hover state is cleared when the pointer leaves, but capture and press are kept until
            // mouse up.
            _hoverTracker.Reset();
            HoveredWidget = null;
            CursorWidget = null;
        }

        /// <summary>
        /// Implements the logic of tracking the widgets with <see cref="Widget.IsMouseOver"/> property set to <c>true</c>.
        /// </summary>
        private sealed class HoveredWidgetsTracker
        {
            /// <summary>
            /// Maps the hovered widgets to a corresponding tracking state data.
            /// </summary>
            private readonly Dictionary<Widget, WidgetVisit> _hoveredWidgets;

            /// <summary>
            /// Stores a temporary collection of widgets which are no longer hovered.
            /// </summary>
            private readonly List<Widget> _widgetsToRemove;

            /// <summary>
            /// Stores the cache of unused <see cref="WidgetVisit"/> instances.
            /// </summary>
            private readonly Stack<WidgetVisit> _visitsCache;

            /// <summary>
            /// Initializes a new instance of the <see cref="HoveredWidgetsTracker"/> class.
            /// </summary>
            public HoveredWidgetsTracker()
            {
                _hoveredWidgets = new Dictionary<Widget, WidgetVisit>();
                _widgetsToRemove = new List<Widget>();
                _visitsCache = new Stack<WidgetVisit>();
            }

            /// <summary>
            /// Gets the value indicating whether the collection is currently being updated.
            /// </summary>
            /// <value>
            /// <c>true</c> if the collection is currently being updated; otherwise, <c>false</c>.
            /// </value>
            public bool IsUpdating { get; private set; }

            /// <summary>
            /// Returns a <see cref="WidgetVisit"/> instance from cache or allocates a new one if cache is empty.
            /// </summary>
            /// <returns>
            /// A <see cref="WidgetVisit"/> instance.
            /// </returns>
            private WidgetVisit AllocateVisit()
            {
                // WidgetVisit instances are pooled, so hover tracking does not allocate new
                // objects during steady mouse movement.
                return _visitsCache.Count == 0 ? new WidgetVisit() : _visitsCache.Pop();
            }

            /// <summary>
            /// Returns the specified <see cref="WidgetVisit"/> instance to cache.
            /// </summary>
            /// <param name="visit">
            /// A <see cref="WidgetVisit"/> instance to return.
            /// </param>
            private void FreeVisit(WidgetVisit visit)
            {
                _visitsCache.Push(visit);
            }

            /// <summary>
            /// Notifies the tracker when it is being updated.
            /// </summary>
            /// <remarks>
            /// This method must be called before tracking the widgets.
            /// </remarks>
            public void BeginUpdate()
            {
                // Begin and end calls may not nest. Every tracked widget starts the pass as
                // unvisited.
                Verify.State.IsFalse(IsUpdating, "Collection is being updated already.");

                IsUpdating = true;

                foreach (var entry in _hoveredWidgets.Values)
                {
                    entry.WasVisited = false;
                }
            }

            /// <summary>
            /// Invalidates the <see cref="Widget.IsMouseOver"/> property for all tracked widgets which should no longer be hovered.
            /// </summary>
            public void EndUpdate()
            {
                Verify.State.IsTrue(IsUpdating, "Collection is not being updated.");

                foreach (var entry in _hoveredWidgets)
                {
                    if (entry.Value.WasVisited)
                    {
                        // IsMouseOver is set to true again on each pass; unvisited widgets are set
                        // to false and removed.
                        entry.Key.IsMouseOver = true;
                    }
                    else
                    {
                        entry.Key.IsMouseOver = false;

                        // Removal is deferred to a second loop because a dictionary cannot be
                        // changed while it is being enumerated.
                        _widgetsToRemove.Add(entry.Key);
                        FreeVisit(entry.Value);
                    }
                }
                foreach (var widget in _widgetsToRemove)
                {
                    _hoveredWidgets.Remove(widget);
                }
                _widgetsToRemove.Clear();

                IsUpdating = false;
            }

            /// <summary>
            /// Notifies the tracker that the specified widget should be hovered.
            /// </summary>
            /// <param name="widget">
            /// A <see cref="Widget"/> instance to track.
            /// </param>
            public void TrackWidget(Widget widget)
            {
                Verify.Argument.IsNotNull(widget, "widget");
                Verify.State.IsTrue(IsUpdating, "Collection is not being updated.");

                WidgetVisit visit;
                if (!_hoveredWidgets.TryGetValue(widget, out visit))
                {
                    visit = AllocateVisit();
                    _hoveredWidgets.Add(widget, visit);
                }

                visit.WasVisited = true;
            }

            /// <summary>
            /// Resets the state of the <see cref="Widget.IsMouseOver"/> property for all tracked widgets.
            /// </summary>
            public void Reset()
            {
                // A reset during an update pass would break the visit flags, so it is refused.
                Verify.State.IsFalse(IsUpdating, "Collection is being updated.");

                foreach (var entry in _hoveredWidgets)
                {
                    entry.Key.IsMouseOver = false;

                    _widgetsToRemove.Add(entry.Key);
                    FreeVisit(entry.Value);
                }
                foreach (var widget in _widgetsToRemove)
                {
                    _hoveredWidgets.Remove(widget);
                }
                _widgetsToRemove.Clear();
            }

            /// <summary>
            /// Encapsulates the state data for tracking a widget which is being hovered in a wifget tree.
            /// </summary>
            private sealed class WidgetVisit
            {
                /// <summary>
                /// Gets or sets the value indicating whether a corresponding widget was visited during a widget tree traversal.
                /// </summary>
                /// <value>
                /// <c>true</c> if a corresponding widget was visited during a widget tree traversal; otherwise, <c>false</c>.
                /// </value>
                public bool WasVisited { get; set; }
            }
        }
    }
}
