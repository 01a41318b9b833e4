/*
 * Translates host mouse input into per-widget mouse state and handler calls for a tree of widgets
 * under one root, and forwards the root's repaint requests to a subclass through Invalidate. Each
 * Handle method hit-tests the point with a shared WidgetLocator and picks the last hit in its list
 * that handles mouse events. It converts the point into that widget's coordinates and calls the
 * widget's handler. While a widget is captured, moves, presses and wheel turns go to it instead.
 * UpdateHover marks every hovered widget in a tracker between BeginUpdate and EndUpdate, so
 * IsMouseOver changes only on widgets the mouse entered or left. The Hovered, Pressed and Capture
 * properties each clear their flag on the old widget before setting it on the new one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Выступает в роли адаптера между контекстом рендеринга и иерархией виджетов.
    /// На данный момент, работает в паре с WidgetHost.
    /// </summary>
    public abstract class WidgetAdapter
    {

        private Widget _rootWidget;
        /// <summary>
        /// Starts as Cursors.Default, so the adapter reports the default cursor until some widget
        /// becomes the cursor widget.
        /// </summary>
        private Cursor _cursor = Cursors.Default;
        /// <summary>
        /// Remembers which widgets got IsMouseOver in the last hover pass, so the next pass can
        /// clear it only on those the mouse has left.
        /// </summary>
        private readonly HoveredWidgetsTracker _hoverTracker = new HoveredWidgetsTracker();
        /// <summary>
        /// One locator is reused by every hit test; each use reads Widgets and then calls Clear
        /// before the next hit test runs.
        /// </summary>
        private readonly WidgetLocator _widgetLocator = new WidgetLocator();
        private Widget _hoveredWidget;
        private Widget _pressedWidget;
        private Widget _captureWidget;
        /// <summary>
        /// The widget whose Cursor the adapter mirrors and whose CursorChanged it listens to; it is
        /// assigned only by mouse move, mouse up and mouse leave handling.
        /// </summary>
        private Widget _cursorWidget;
        /// <summary>
        /// Этот метод нужно перегрузить для дальнейшей обработки инвалидных регионов.
        /// </summary>
        /// <param name="invalidRect">Аккумулированный инвалидный регион в пределах рабочей поверхности контрола.</param>
        protected abstract void Invalidate(Rectangle invalidRect);

        public event EventHandler RootWidgetChanged;
        /// <summary>
        /// Вызывает событие RootWidgetChanged.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected virtual void OnRootWidgetChanged(EventArgs e)
        {
            RootWidgetChanged?.Invoke(this, e);
        }

        public event EventHandler CursorChanged;
        /// <summary>
        /// Вызывает событие CursorChanged.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected virtual void OnCursorChanged(EventArgs e)
        {
            CursorChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Инициализирует экземпляр WidgetAdapter.
        /// </summary>
        protected WidgetAdapter()
        {
        }
        /// <summary>
        /// Возвращает или задает корневой виджет.
        /// </summary>
        public Widget RootWidget
        {
            get { return _rootWidget; }
            set
            {
                // Assigning the current root does nothing. Otherwise the old root is detached
                // first, which clears hover, press and capture state from the old tree before the
                // new root starts reporting bounds changes and invalidation.
                if (_rootWidget != value)
                {
                    if (_rootWidget != null)
                    {
                        DetachRootWidget(_rootWidget);
                    }

                    _rootWidget = value;

                    if (_rootWidget != null)
                    {
                        AttachRootWidget(_rootWidget);
                    }

                    // Raised only after a real change, once the old root is detached and the new
                    // one attached.
                    OnRootWidgetChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Возвращает или задает виджет на который в данный момент нацелены (захвачены) все события мыши,
        /// независимо от того, вызваны ли они курсором или какой-либо другой операцией в данный момент времени.
        /// Когда свойство установлено в null, механизм захвата отключается, и диспетчеризуемые события мыши
        /// вновь становятся зависимыми от текущего положения курсора.
        /// </summary>
        public Widget CaptureWidget
        {
            get { return _captureWidget; }
            set
            {
                // The old widget's IsMouseCaptured is cleared before the new one's is set, so
                // among widgets assigned here only the current one carries the flag; null turns
                // capture off.
                if (_captureWidget != value)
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
        /// Возвращает или задает виджет, на котором в данный момент расположен курсор мыши.
        /// </summary>
        public Widget HoveredWidget
        {
            get { return _hoveredWidget; }
            set
            {
                // Same pattern as capture: IsMouseDirectlyOver moves from the old widget to the
                // new one, and assigning the current widget does nothing.
                if (_hoveredWidget != value)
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
        /// Возвращает или задает виджет, который был нажат левой кнопкой мыши.
        /// </summary>
        public Widget PressedWidget
        {
            get { return _pressedWidget; }
            set
            {
                // IsPressed moves from the old widget to the new one; null clears it without
                // setting it anywhere.
                if (_pressedWidget != value)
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
        /// Возвращает или задает виджет, от которого зависит курсор мыши.
        /// </summary>
        private Widget CursorWidget
        {
            get { return _cursorWidget; }
            set
            {
                // Unsubscribing from the old widget stops it from changing the adapter's cursor.
                // After the switch, the cursor is copied from the new widget, or falls back to
                // Cursors.Default when none is set.
                if (_cursorWidget != value)
                {
                    if (_cursorWidget != null)
                    {
                        _cursorWidget.CursorChanged -= OnCursorWidgetCursorChanged;
                    }

                    _cursorWidget = value;

                    if (_cursorWidget != null)
                    {
                        _cursorWidget.CursorChanged += OnCursorWidgetCursorChanged;
                    }

                    Cursor = _cursorWidget != null ? _cursorWidget.Cursor : Cursors.Default;
                }
            }
        }
        /// <summary>
        /// Возвращает текущий курсор.
        /// </summary>
        public Cursor Cursor
        {
            get { return _cursor; }
            private set
            {
                // CursorChanged fires only when the new cursor differs from the current one.
                if (_cursor != value)
                {
                    _cursor = value;
                    OnCursorChanged(EventArgs.Empty);
                }
            }
        }

        private void OnCursorWidgetCursorChanged(object sender, EventArgs e)
        {
            // Only a change on the current cursor widget updates the adapter's cursor.
            if (CursorWidget == sender)
            {
                Cursor = CursorWidget.Cursor;
            }
        }
        /// <summary>
        /// Отключает указанный виджет от адаптера.
        /// </summary>
        /// <param name="rootWidget">Корневой виджет.</param>
        protected virtual void DetachRootWidget(Widget rootWidget)
        {
            // Unsubscribing stops the old root's bounds and invalidation events from reaching
            // Invalidate.
            rootWidget.BoundsChanged -= OnRootWidgetBoundsChanged;
            rootWidget.Invalidated -= OnRootWidgetInvalidated;

            // Reset clears IsMouseOver on every widget the tracker holds; it throws if a hover
            // pass is in progress.
            _hoverTracker.Reset();

            // Going through the properties also clears IsMouseCaptured, IsMouseDirectlyOver and
            // IsPressed on the old tree's widgets.
            CaptureWidget = null;
            HoveredWidget = null;
            PressedWidget = null;
        }
        /// <summary>
        /// Подключает указанный виджет к адаптеру.
        /// </summary>
        /// <param name="rootWidget">Корневой виджет.</param>
        protected virtual void AttachRootWidget(Widget rootWidget)
        {
            rootWidget.BoundsChanged += OnRootWidgetBoundsChanged;
            rootWidget.Invalidated += OnRootWidgetInvalidated;
        }

        private void OnRootWidgetBoundsChanged(object sender, BoundsChangedEventArgs e)
        {
            Widget widget = (Widget)sender;
            Rectangle newBounds = widget.Bounds;
            // Both the area the root left and the area it now covers are repainted. For example, a
            // root moved from (0,0,100,50) to (10,0,100,50) gets two Invalidate calls, one per
            // rectangle.
            Rectangle oldBounds = e.GetOldBounds(newBounds);

            Invalidate(oldBounds);
            Invalidate(newBounds);
        }

        private void OnRootWidgetInvalidated(object sender, WidgetInvalidatedEventArgs e)
        {
            Widget widget = (Widget)sender;
            Rectangle invalidRect = e.InvalidRect;
            // The event gives the rectangle relative to the widget, so it is shifted by the
            // widget's Location; rectangle (5,5,10,10) on a root at (20,30) becomes (25,35,10,10).
            invalidRect.Offset(widget.Location);
            Invalidate(invalidRect);
        }

        /// <summary>
        /// Returns through lastWidget the last mouse-handling hit under location, or null when
        /// there is none. isEnabled turns false if any mouse-handling hit has IsEnabled false;
        /// callers then leave the cursor at the default.
        /// </summary>
        private void UpdateHover(Point location, out Widget lastWidget, out bool isEnabled)
        {
            lastWidget = null;
            isEnabled = true;
            _hoverTracker.BeginUpdate();
            _widgetLocator.Locate(RootWidget, location, true);

            IReadOnlyList<Widget> hit = _widgetLocator.Widgets;
            for (int i = 0; i < hit.Count; i++)
            {
                Widget widget = hit[i];
                if (widget.HandlesMouseEvents)
                {
                    // Without capture, every mouse-handling hit counts as hovered. With capture,
                    // only the captured widget and its whole ancestor chain count, and only while
                    // the captured widget itself is under the point; all other widgets lose
                    // IsMouseOver during a drag.
                    if (CaptureWidget == null)
                    {
                        _hoverTracker.TrackWidget(widget);
                    }
                    else if (widget == CaptureWidget)
                    {
                        Widget parent = widget;
                        do
                        {
                            _hoverTracker.TrackWidget(parent);
                            parent = parent.Parent;
                        }
                        while (parent != null);
                    }

                    lastWidget = widget;

                    if (!lastWidget.IsEnabled)
                    {
                        isEnabled = false;
                    }
                }
            }

            // The locator is cleared for the next hit test. EndUpdate then sets IsMouseOver on the
            // widgets marked in this pass and clears it on the rest.
            _widgetLocator.Clear();
            _hoverTracker.EndUpdate();
        }

        /// <summary>
        /// Each pass follows the same order. BeginUpdate unmarks all entries, TrackWidget marks
        /// widgets and adds new ones, and EndUpdate sets IsMouseOver true on marked widgets. It
        /// sets IsMouseOver false on unmarked widgets and drops them. WidgetVisit objects are
        /// pooled on a stack, so repeated passes reuse them instead of allocating.
        /// </summary>
        private sealed class HoveredWidgetsTracker
        {

            public bool IsUpdating { get; private set; }

            private WidgetVisit AllocateVisit()
            {
                // An empty pool yields a new visit; otherwise the most recently freed one is
                // reused.
                if (_visitsCache.Count == 0)
                {
                    return new WidgetVisit();
                }
                else
                {
                    return _visitsCache.Pop();
                }
            }
            private void FreeVisit(WidgetVisit visit)
            {
                _visitsCache.Push(visit);
            }

            private readonly Dictionary<Widget, WidgetVisit> _hoveredWidgets = new Dictionary<Widget, WidgetVisit>();
            private readonly List<Widget> _widgetsToRemove = new List<Widget>();
            private readonly Stack<WidgetVisit> _visitsCache = new Stack<WidgetVisit>();

            /// <summary>
            /// Инициализирует экземпляр HoveredWidgetsTracker.
            /// </summary>
            public HoveredWidgetsTracker()
            {
            }

            /// <summary>
            /// Начинает заполнение хэша с целью последующего отслеживания изменений при помощи TrackWidget.
            /// </summary>
            public void BeginUpdate()
            {
                // Passes cannot nest; a second BeginUpdate before EndUpdate throws.
                Verify.State.IsFalse(IsUpdating, "Collection is being updated already.");
                IsUpdating = true;

                foreach (WidgetVisit visit in _hoveredWidgets.Values)
                {
                    visit.WasVisited = false;
                }
            }
            /// <summary>
            /// Добавляет в хэш указанный виджет.
            /// </summary>
            /// <param name="widget">Виджет, который следует отслеживать.</param>
            public void TrackWidget(Widget widget)
            {
                Verify.Argument.IsNotNull(widget, "widget");
                Verify.State.IsTrue(IsUpdating, "Collection is not being updated.");

                WidgetVisit visit;
                // A widget tracked twice in one pass keeps one entry; the second call only marks
                // it again.
                if (!_hoveredWidgets.TryGetValue(widget, out visit))
                {
                    visit = AllocateVisit();
                    _hoveredWidgets.Add(widget, visit);
                }

                visit.WasVisited = true;
            }
            /// <summary>
            /// Получает список виджетов, у которых состояние IsMouseOver должно измениться на противоположнее.
            /// </summary>
            public void EndUpdate()
            {
                Verify.State.IsTrue(IsUpdating, "Collection is not being updated.");

                // Widgets to drop are collected in _widgetsToRemove and removed after the loop,
                // because a Dictionary cannot be changed while it is being enumerated.
                foreach (KeyValuePair<Widget, WidgetVisit> pair in _hoveredWidgets)
                {
                    if (pair.Value.WasVisited)
                    {
                        pair.Key.IsMouseOver = true;
                    }
                    else
                    {
                        pair.Key.IsMouseOver = false;
                        _widgetsToRemove.Add(pair.Key);
                        FreeVisit(pair.Value);
                    }
                }

                foreach (Widget widget in _widgetsToRemove)
                {
                    _hoveredWidgets.Remove(widget);
                }
                _widgetsToRemove.Clear();
                // Only after this can Reset or another BeginUpdate run without throwing.
                IsUpdating = false;
            }
            /// <summary>
            /// Удаляет из хэша все виджеты и выставляет для них состояние IsMouseOver в false.
            /// </summary>
            public void Reset()
            {
                // Unlike EndUpdate, every entry is cleared regardless of marks, and all visits go
                // back to the pool.
                Verify.State.IsFalse(IsUpdating, "Collection is being updated.");

                foreach (KeyValuePair<Widget, WidgetVisit> pair in _hoveredWidgets)
                {
                    pair.Key.IsMouseOver = false;
                    _widgetsToRemove.Add(pair.Key);
                    FreeVisit(pair.Value);
                }

                foreach (Widget widget in _widgetsToRemove)
                {
                    _hoveredWidgets.Remove(widget);
                }
                _widgetsToRemove.Clear();
            }

            private sealed class WidgetVisit
            {
                public bool WasVisited { get; set; }
            }

        }

        /// <summary>
        /// Вызывает событие Mouse_Move.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected void HandleMouseMove(MouseEventArgs e)
        {
            // A null argument throws; without a root the event is ignored.
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            Widget hoveredWidget;
            bool isEnabled;
            UpdateHover(e.Location, out hoveredWidget, out isEnabled);

            // With an enabled capture widget, the move always goes to it, even when the pointer is
            // outside it. It counts as hovered only while it is the widget under the pointer, and
            // as pressed only then with the left button held. The cursor widget is left unchanged.
            // A disabled capture widget falls through to normal hover handling.
            if (CaptureWidget != null && CaptureWidget.IsEffectiveEnabled)
            {
                HoveredWidget = CaptureWidget == hoveredWidget ? CaptureWidget : null;
                PressedWidget = CaptureWidget == hoveredWidget && e.Button == MouseButtons.Left ? CaptureWidget : null;
                // PointToClient subtracts Left and Top of the widget and of every ancestor. For a
                // root at (0,0) with a child at (10,20), an event at (15,25) reaches the child as
                // (5,5).
                Point clientLocation = CaptureWidget.PointToClient(e.Location);
                CaptureWidget.HandleMouseMove(e.Button, clientLocation.X, clientLocation.Y);
            }
            else
            {
                HoveredWidget = hoveredWidget;
                // The cursor follows the hovered widget only when no mouse-handling hit is
                // disabled; otherwise it falls back to Cursors.Default.
                CursorWidget = isEnabled ? hoveredWidget : null;

                if (HoveredWidget != null && HoveredWidget.IsEffectiveEnabled)
                {
                    Point clientLocation = HoveredWidget.PointToClient(e.Location);
                    HoveredWidget.HandleMouseMove(e.Button, clientLocation.X, clientLocation.Y);
                }
            }
        }
        /// <summary>
        /// Вызывает событие Mouse_Down.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected void HandleMouseDown(MouseEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            Point location = e.Location;

            // Without capture, the last mouse-handling hit becomes the capture widget, so later
            // moves and the release go to it. If nothing under the point handles mouse events,
            // capture stays null and the press reaches no widget.
            if (CaptureWidget == null)
            {
                Widget lastWidget = null;
                _widgetLocator.Locate(RootWidget, location, true);
                IReadOnlyList<Widget> hit = _widgetLocator.Widgets;
                for (int i = 0; i < hit.Count; i++)
                {
                    Widget widget = hit[i];
                    if (widget.HandlesMouseEvents)
                    {
                        lastWidget = widget;
                    }
                }
                _widgetLocator.Clear();

                CaptureWidget = lastWidget;
            }

            // A disabled capture widget gets no call and is not marked pressed, but it stays
            // captured until mouse up.
            if (CaptureWidget != null && CaptureWidget.IsEffectiveEnabled)
            {
                Point clientLocation = CaptureWidget.PointToClient(e.Location);
                CaptureWidget.HandleMouseDown(e.Button, clientLocation.X, clientLocation.Y);

                // Only the left button marks the widget pressed; other buttons still reach its
                // HandleMouseDown.
                if (e.Button == MouseButtons.Left)
                {
                    PressedWidget = CaptureWidget;
                }
            }
        }

        /// <summary>
        /// Вызывает событие Mouse_Up.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected void HandleMouseUp(MouseEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            Point location = e.Location;
            // Any button release ends capture. The widget is copied and capture and press are
            // cleared before its HandleMouseUp runs, so the handler already sees IsMouseCaptured
            // and IsPressed as false.
            Widget captureWidget = CaptureWidget;

            if (captureWidget != null)
            {
                CaptureWidget = null;
                PressedWidget = null;

                if (captureWidget.IsEffectiveEnabled)
                {
                    Point clientLocation = captureWidget.PointToClient(location);
                    captureWidget.HandleMouseUp(e.Button, clientLocation.X, clientLocation.Y);
                }
            }

            Widget hoveredWidget;
            bool isEnabled;
            // Hover is recomputed without capture, so widgets crossed during a drag update
            // IsMouseOver and the cursor. The hovered widget then gets a move at the release
            // point.
            UpdateHover(e.Location, out hoveredWidget, out isEnabled);

            HoveredWidget = hoveredWidget;
            CursorWidget = isEnabled ? hoveredWidget : null;

            if (HoveredWidget != null && HoveredWidget.IsEffectiveEnabled)
            {
                Point clientLocation = HoveredWidget.PointToClient(e.Location);
                HoveredWidget.HandleMouseMove(e.Button, clientLocation.X, clientLocation.Y);
            }
        }
        /// <summary>
        /// Вызывает событие Mouse_DoubleClick.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected void HandleMouseDoubleClick(MouseEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            Point location = e.Location;
            // Double clicks ignore capture and go to the last mouse-handling hit under the point,
            // if it is effectively enabled.
            Widget lastWidget = null;
            _widgetLocator.Locate(RootWidget, location, true);
            IReadOnlyList<Widget> hit = _widgetLocator.Widgets;
            for (int i = 0; i < hit.Count; i++)
            {
                Widget widget = hit[i];
                if (widget.HandlesMouseEvents)
                {
                    lastWidget = widget;
                }
            }
            _widgetLocator.Clear();

            if (lastWidget != null && lastWidget.IsEffectiveEnabled)
            {
                Point clientLocation = lastWidget.PointToClient(e.Location);
                lastWidget.HandleMouseDoubleClick(e.Button, clientLocation.X, clientLocation.Y);
            }
        }
        /// <summary>
        /// Вызывает событие Mouse_Wheel.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected void HandleMouseWheel(MouseEventArgs e)
        {
            Verify.Argument.IsNotNull(e, "e");

            if (RootWidget == null)
            {
                return;
            }

            Point location = e.Location;

            // While a widget is captured, the wheel goes to it wherever the pointer is; otherwise
            // it goes to the last mouse-handling hit under the pointer, if that hit is effectively
            // enabled.
            if (CaptureWidget != null)
            {
                Point clientLocation = CaptureWidget.PointToClient(location);
                CaptureWidget.HandleMouseWheel(e.Button, clientLocation.X, clientLocation.Y, e.Delta);
            }
            else
            {
                Widget lastWidget = null;
                _widgetLocator.Locate(RootWidget, location, true);
                IReadOnlyList<Widget> hit = _widgetLocator.Widgets;
                for (int i = 0; i < hit.Count; i++)
                {
                    Widget widget = hit[i];
                    if (widget.HandlesMouseEvents)
                    {
                        lastWidget = widget;
                    }
                }
                _widgetLocator.Clear();

                if (lastWidget != null && lastWidget.IsEffectiveEnabled)
                {
                    Point clientLocation = lastWidget.PointToClient(location);
                    lastWidget.HandleMouseWheel(e.Button, clientLocation.X, clientLocation.Y, e.Delta);
                }
            }
        }
        /// <summary>
        /// Вызывает событие Mouse_Leave.
        /// </summary>
        protected void HandleMouseLeave()
        {
            // Clears IsMouseOver on all tracked widgets, the hovered widget and the cursor widget,
            // which resets the cursor to Cursors.Default; capture and pressed state are kept.
            _hoverTracker.Reset();
            HoveredWidget = null;
            CursorWidget = null;
        }

    }
}
