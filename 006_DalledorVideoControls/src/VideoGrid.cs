/*
 * Hosts one child control per slot of a grid layout and paints a border around each slot that has
 * one, drawing the selected slot's border in its own color. The constructor and the
 * VideoGridLayout setter both pass the layout's geometry through BuildLayout, which asks the
 * factory for controls. SetLayout then parents those controls, hooks their clicks and selects the
 * first slot that is not a large slot. A layout switch raises a cancellable Changing event,
 * detaches the old slots, attaches the new ones and raises Changed with both slot arrays, and only
 * then disposes the old controls, all with window redraw turned off. Resizes push the client size
 * into the shared SlotGrid and recompute every slot's bounds, and painting goes through a GDI
 * context struct that caches pens and brushes, with a GDI+ path on Mono.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Dalledor.GdiPlus;
using Dalledor.Layout;

using Native;

namespace Dalledor.Video.Controls
{
    [DesignerCategory("")]
    public class VideoGrid : Control
    {
        /// <summary>
        /// Handlers live in the base Events list under a static key object, so no delegate field
        /// exists for events that have no subscriber.
        /// </summary>
        public event EventHandler<VideoGridLayoutChangingEventArgs> VideoGridLayoutChanging
        {
            add { Events.AddHandler(VideoGridLayoutChangingEvent, value); }
            remove { Events.RemoveHandler(VideoGridLayoutChangingEvent, value); }
        }

        /// <summary>
        /// Raised before a layout switch; a handler that sets Cancel leaves the current layout,
        /// slots and selection untouched.
        /// </summary>
        protected virtual void OnVideoGridLayoutChanging(VideoGridLayoutChangingEventArgs e)
        {
            ((EventHandler<VideoGridLayoutChangingEventArgs>)Events[VideoGridLayoutChangingEvent])?.Invoke(this, e);
        }

        public event EventHandler<VideoGridLayoutChangedEventArgs> VideoGridLayoutChanged
        {
            add { Events.AddHandler(VideoGridLayoutChangedEvent, value); }
            remove { Events.RemoveHandler(VideoGridLayoutChangedEvent, value); }
        }

        /// <summary>
        /// Raised after the new slots are attached but before the old controls are disposed, so
        /// handlers still get usable old controls; Dispose also raises it, with a null new layout
        /// and an empty new slot array.
        /// </summary>
        protected virtual void OnVideoGridLayoutChanged(VideoGridLayoutChangedEventArgs e)
        {
            ((EventHandler<VideoGridLayoutChangedEventArgs>)Events[VideoGridLayoutChangedEvent])?.Invoke(this, e);
        }

        public event EventHandler SelectedSlotChanged
        {
            add { Events.AddHandler(SelectedSlotChangedEvent, value); }
            remove { Events.RemoveHandler(SelectedSlotChangedEvent, value); }
        }

        protected virtual void OnSelectedSlotChanged(EventArgs e)
        {
            ((EventHandler)Events[SelectedSlotChangedEvent])?.Invoke(this, e);
        }

        public VideoGrid() : this(DefaultVideoGridControlFactory.Instance, KnownVideoGridLayouts.Default)
        {
        }

        /// <summary>
        /// Static keys for the Events list; each event needs a distinct object.
        /// </summary>
        private static readonly object VideoGridLayoutChangingEvent = new object();
        private static readonly object VideoGridLayoutChangedEvent = new object();
        private static readonly object SelectedSlotChangedEvent = new object();

        /// <summary>
        /// Shadowed only to declare the Gray default that the constructor sets; the value is also
        /// the normal border color and the fill used when there are no slots.
        /// </summary>
        [DefaultValue("Gray")]
        public new Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        private Color _selectedBorderColor = Color.CornflowerBlue;


        [DefaultValue("CornflowerBlue")]
        public Color SelectedBorderColor
        {
            get => _selectedBorderColor;
            set
            {
                if (_selectedBorderColor != value)
                {
                    _selectedBorderColor = value;
                    // Only the selected slot's border uses this color, so a repaint is needed only
                    // while a slot is selected.
                    if (SelectedSlot != null)
                    {
                        Invalidate();
                    }
                }
            }
        }

        private readonly IVideoGridControlFactory _controlFactory;
        /// <summary>
        /// Attached slots in the order BuildLayout yields them; this order decides which slot is
        /// selected by default.
        /// </summary>
        private readonly List<VideoGridSlot> _slots;

        private IVideoGridLayout _videoGridLayout;

        private VideoGridSlot _selectedSlot;
        /// <summary>
        /// Shared by every slot to compute its bounds; replaced on each layout switch and resized
        /// in OnSizeChanged.
        /// </summary>
        private SlotGrid _slotGrid;

        public VideoGrid(IVideoGridControlFactory controlFactory, IVideoGridLayout initialLayout)
        {
            Verify.Argument.IsNotNull(controlFactory, nameof(controlFactory));
            Verify.Argument.IsNotNull(initialLayout, nameof(initialLayout));

            _controlFactory = controlFactory;
            _videoGridLayout = initialLayout;
            _slots = new List<VideoGridSlot>();

            // The SlotGrid must exist before SetLayout, because each slot computes its bounds from
            // it while being attached.
            _slotGrid = new SlotGrid(initialLayout.Columns, initialLayout.Rows, ClientSize);

            BackColor = Color.Gray;
            // This selects the first selectable slot and raises SelectedSlotChanged, before any
            // outside handler can be subscribed.
            SetLayout(BuildLayout(initialLayout.GetSlots()));

            // With UserPaint, Opaque and AllPaintingInWmPaint the background is never erased and
            // OnPaint alone draws this control; ResizeRedraw repaints the whole area on every
            // resize.
            SetStyle(ControlStyles.ContainerControl |
                     ControlStyles.UserPaint |
                     ControlStyles.Opaque |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint,
                     true);
        }

        public IReadOnlyList<VideoGridSlot> Slots => _slots;

        public IVideoGridLayout VideoGridLayout
        {
            get => _videoGridLayout;
            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));

                // Reference comparison: assigning the current layout instance again does nothing
                // and raises no event.
                if (_videoGridLayout != value)
                {
                    IVideoGridLayout oldValue = _videoGridLayout;

                    VideoGridLayoutChangingEventArgs args = new VideoGridLayoutChangingEventArgs(oldValue, value);
                    OnVideoGridLayoutChanging(args);
                    if (args.Cancel)
                    {
                        return;
                    }

                    _videoGridLayout = value;

                    // Built before SetLayout so the new slots take their bounds from the new
                    // column and row counts.
                    _slotGrid = new SlotGrid(_videoGridLayout.Columns, _videoGridLayout.Rows, ClientSize);

                    // Snapshot taken before DisposeCurrentLayout clears the list; it feeds the
                    // Changed event and the disposal loop.
                    VideoGridSlot[] oldSlots = _slots.ToArray();
                    // WM_SETREDRAW off stops the window from repainting while children are removed
                    // and added; reading Handle here creates the window handle if it does not
                    // exist yet.
                    User32.SendMessage(Handle, WM.SETREDRAW, (IntPtr)0, IntPtr.Zero);
                    try
                    {
                        // DisposeCurrentLayout clears the selection and SetLayout selects again,
                        // so a switch raises SelectedSlotChanged twice when the new layout has a
                        // selectable slot.
                        DisposeCurrentLayout();
                        SetLayout(BuildLayout(value.GetSlots()));

                        VideoGridSlot[] newSlots = _slots.ToArray();
                        OnVideoGridLayoutChanged(new VideoGridLayoutChangedEventArgs(oldValue, value, 
                                                                                     oldSlots, newSlots));
                        foreach (VideoGridSlot slot in oldSlots)
                        {
                            // Old controls are disposed only after Changed handlers have run.
                            slot.Control.Dispose();
                        }
                    }
                    finally
                    {
                        // Runs even if a step above throws, so redraw is always turned back on and
                        // Refresh repaints the whole control.
                        User32.SendMessage(Handle, WM.SETREDRAW, (IntPtr)1, IntPtr.Zero);
                        Refresh();
                    }
                }
            }
        }

        public VideoGridSlot SelectedSlot
        {
            get => _selectedSlot;
            // Private: outside callers go through SelectSlot, which checks ownership and rejects
            // large slots.
            private set
            {
                if (_selectedSlot != value)
                {
                    VideoGridSlot oldSelectedSlot = _selectedSlot;
                    _selectedSlot = value;

                    // The old slot's flag is cleared before the new one is set, so at most one
                    // slot reports IsSelected.
                    if (oldSelectedSlot != null)
                    {
                        oldSelectedSlot.IsSelected = false;
                    }
                    if (_selectedSlot != null)
                    {
                        _selectedSlot.IsSelected = true;
                    }

                    OnSelectedSlotChanged(EventArgs.Empty);
                    // Border colors depend on which slot is selected, so the whole control is
                    // repainted.
                    Invalidate();
                }
            }
        }

        protected override bool ScaleChildren => false;

        /// <summary>
        /// Null clears the selection. Any other slot must be owned by this grid and still attached,
        /// and large slots are rejected, matching SetLayout, which never hooks their Click; both
        /// failures throw ArgumentException.
        /// </summary>
        public void SelectSlot(VideoGridSlot slot)
        {
            if (slot == null)
            {
                SelectedSlot = slot;
                return;
            }

            if (slot.Owner != this || !slot.IsAttached)
            {
                throw new ArgumentException("Specified slot does not belong to this VideoGrid.", nameof(slot));
            }

            if (slot.Geometry.IsLargeControlSlot)
            {
                throw new ArgumentException("Control from large slot is not selectable.", nameof(slot));
            }

            SelectedSlot = slot;
        }

        /// <summary>
        /// Detaches but does not dispose the controls; callers dispose them after raising
        /// VideoGridLayoutChanged. Click is unhooked so a detached control can no longer change the
        /// selection.
        /// </summary>
        private void DisposeCurrentLayout()
        {
            SelectedSlot = null;
            foreach (VideoGridSlot slot in _slots)
            {
                slot.IsAttached = false;
                slot.Control.Click -= OnVideoImageClick;
                slot.Control.Parent = null;
            }
            _slots.Clear();
        }

        private void SetLayout(IEnumerable<VideoGridSlot> slots)
        {
            foreach (VideoGridSlot slot in slots)
            {
                // Bounds are set before the control joins this control, so it appears at its final
                // place.
                slot.UpdateControlBounds(_slotGrid);
                slot.Control.Parent = this;
                slot.IsAttached = true;
                if (!slot.Geometry.IsLargeControlSlot)
                {
                    slot.Control.Click += OnVideoImageClick;
                }
                _slots.Add(slot);
            }

            // Example: with geometry [large, small, small] the second slot is selected; if every
            // slot is large, or none were built, the selection stays null.
            VideoGridSlot firstSlot = _slots.FirstOrDefault(slot => !slot.Geometry.IsLargeControlSlot);
            if (firstSlot != null)
            {
                SelectSlot(firstSlot);
            }
        }

        private void OnVideoImageClick(object sender, EventArgs e)
        {
            // If the sender is not in the list, slot is null and SelectSlot clears the selection.
            VideoGridSlot slot = _slots.FirstOrDefault(s => s.Control == sender);
            SelectSlot(slot);
        }

        /// <summary>
        /// Lazy: the factory is called only as SetLayout enumerates. A slot whose control the
        /// factory returns as null is skipped, so there can be fewer slots than geometry entries.
        /// </summary>
        private IEnumerable<VideoGridSlot> BuildLayout(IEnumerable<VideoImageSlotGeometry> geometry)
        {
            foreach (VideoImageSlotGeometry slotGeometry in geometry)
            {
                Control slotControl = _controlFactory.CreateControlForSlot(slotGeometry);
                if (slotControl != null)
                {
                    yield return new VideoGridSlot(this, slotControl, slotGeometry);
                }
            }
        }

        /// <summary>
        /// Hides Control.DeviceDpi inside this class only; GetValue scales border thickness with
        /// it.
        /// </summary>
        private new int DeviceDpi => Dalledor.Diagnostics.ExceptionForm.DeviceDpiOf(this);

        /// <summary>
        /// Resolves a slot's scalable border thickness at the current DPI and clamps each negative
        /// side to 0; null means no border. Example: a resolved padding of (-2, 1, 3, -1) becomes
        /// (0, 1, 3, 0).
        /// </summary>
        private Padding GetValue(IScalable<Padding> value)
        {
            if (value == null)
            {
                return Padding.Empty;
            }

            Padding padding = value.GetValue(DeviceDpi);
            if (padding.Left < 0)
            {
                padding.Left = 0;
            }
            if (padding.Top < 0)
            {
                padding.Top = 0;
            }
            if (padding.Right < 0)
            {
                padding.Right = 0;
            }
            if (padding.Bottom < 0)
            {
                padding.Bottom = 0;
            }

            return padding;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Slot bounds are updated before base.OnSizeChanged, so SizeChanged handlers already
            // see laid-out children.
            _slotGrid.Size = ClientSize;
            foreach (VideoGridSlot slot in _slots)
            {
                slot.UpdateControlBounds(_slotGrid);
            }

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Left empty: the control is Opaque and OnPaint draws everything it needs.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                if (_slots.Count == 0)
                {
                    // No slots means no borders to draw, so the damaged area is just filled with
                    // BackColor.
                    e.Graphics.GdiFill(BackColor, e.ClipRectangle);
                    return;
                }

                using (var paintContext = new BorderPaintContext(e.Graphics, e.ClipRectangle, 
                                                                 BackColor, SelectedBorderColor))
                {
                    foreach (VideoGridSlot slot in _slots)
                    {
                        Padding padding = GetValue(slot.Geometry.BorderThickness);
                        if (padding != Padding.Empty)
                        {
                            // Padding.All is 1 only when all four sides equal 1; such a border is
                            // drawn as one outline just outside the control, and any other
                            // thickness as four filled strips.
                            if (padding.All == 1)
                            {
                                paintContext.DrawRectangleBorder(slot.Control.Bounds, SelectedSlot == slot);
                            }
                            else
                            {
                                Rectangle controlBounds = slot.Control.Bounds;

                                paintContext.PrepareComplexBorder(SelectedSlot == slot);
                                // Top and bottom strips span the width plus both side thicknesses,
                                // so they cover the corners. Example: bounds (10,10,100,50) with
                                // padding (2,3,4,5) gives top (8,7,106,3), left (8,10,2,50), right
                                // (110,10,4,50) and bottom (8,60,106,5).
                                paintContext.DrawBorderPart(new Rectangle(controlBounds.X - padding.Left, controlBounds.Y - padding.Top, controlBounds.Width + padding.Horizontal, padding.Top));
                                paintContext.DrawBorderPart(new Rectangle(controlBounds.X - padding.Left, controlBounds.Y, padding.Left, controlBounds.Height));
                                paintContext.DrawBorderPart(new Rectangle(controlBounds.Right, controlBounds.Y, padding.Right, controlBounds.Height));
                                paintContext.DrawBorderPart(new Rectangle(controlBounds.X - padding.Left, controlBounds.Bottom, controlBounds.Width + padding.Horizontal, padding.Bottom));
                            }
                        }
                    }
                }
            }
            catch (ExternalException)
            {
            }
        }

        /// <summary>
        /// Follows the same order as a layout switch: Changed is raised with a null new layout and
        /// an empty new slot array while the old controls still work, then the slots are detached
        /// and their controls disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                VideoGridSlot[] slots = _slots.ToArray();
                OnVideoGridLayoutChanged(new VideoGridLayoutChangedEventArgs(VideoGridLayout, null, slots, Dalledor.Framework.Preallocated<VideoGridSlot>.EmptyArray));

                DisposeCurrentLayout();

                foreach (VideoGridSlot slot in slots)
                {
                    slot.Control.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Stack-only helper for one OnPaint call. It holds the HDC taken from the Graphics,
        /// creates at most one pen and one brush per color on first use, and tracks which pen and
        /// brush are selected into the DC so it can skip redundant SelectObject calls. Dispose must
        /// run to restore the DC and delete the created objects.
        /// </summary>
        private ref struct BorderPaintContext
        {
            public BorderPaintContext(Graphics graphics, Rectangle clip, Color normalColor, Color selectedColor)
            {
                Graphics = graphics;
                // On Mono no HDC is taken and all drawing goes through the Graphics instead.
                Hdc = Widgets.DpiSystemInformation.IsMono ? IntPtr.Zero : graphics.GetHdc();
                Clip = clip;
                NormalColor = normalColor;
                SelectedColor = selectedColor;

                NormalPen = IntPtr.Zero;
                SelectedPen = IntPtr.Zero;
                NormalBrush = IntPtr.Zero;
                SelectedBrush = IntPtr.Zero;
                NullBrush = IntPtr.Zero;
                NullPen = IntPtr.Zero;
                CurrentBrush = IntPtr.Zero;
                CurrentPen = IntPtr.Zero;
                PartColor = normalColor;
            }

            /// <summary>
            /// Zeroes the handle after deleting, so a second call does nothing.
            /// </summary>
            private static void DeleteObject(ref IntPtr @object)
            {
                if (@object != IntPtr.Zero)
                {
                    Gdi32.DeleteObject(@object);
                    @object = IntPtr.Zero;
                }
            }

            /// <summary>
            /// Records the selected pen so later calls can skip reselecting it.
            /// </summary>
            private void SetPen(IntPtr pen)
            {
                Gdi32.SelectObject(Hdc, pen);
                CurrentPen = pen;
            }

            private void SetBrush(IntPtr brush)
            {
                Gdi32.SelectObject(Hdc, brush);
                CurrentBrush = brush;
            }

            /// <summary>
            /// The first call creates the brush and selects it; later calls reselect it only if
            /// another brush is current.
            /// </summary>
            public void SetNormalBrush()
            {
                if (NormalBrush == IntPtr.Zero)
                {
                    SetBrush(NormalBrush = Gdi32.CreateSolidBrush(NormalColor.ToNative()));
                }
                else if (CurrentBrush != NormalBrush)
                {
                    SetBrush(NormalBrush);
                }
            }

            public void SetSelectedBrush()
            {
                if (SelectedBrush == IntPtr.Zero)
                {
                    SetBrush(SelectedBrush = Gdi32.CreateSolidBrush(SelectedColor.ToNative()));
                }
                else if (CurrentBrush != SelectedBrush)
                {
                    SetBrush(SelectedBrush);
                }
            }

            public void SetNormalPen()
            {
                if (NormalPen == IntPtr.Zero)
                {
                    SetPen(NormalPen = Gdi32.CreatePen(PenStyle.PS_SOLID, 1, NormalColor.ToNative()));
                }
                else if (CurrentPen != NormalPen)
                {
                    SetPen(NormalPen);
                }
            }

            public void SetSelectedPen()
            {
                if (SelectedPen == IntPtr.Zero)
                {
                    SetPen(SelectedPen = Gdi32.CreatePen(PenStyle.PS_SOLID, 1, SelectedColor.ToNative()));
                }
                else if (CurrentPen != SelectedPen)
                {
                    SetPen(SelectedPen);
                }
            }

            public void SetNullBrush()
            {
                if (NullBrush == IntPtr.Zero)
                {
                    // Stock objects are not created here, and Dispose does not delete them.
                    SetBrush(NullBrush = Gdi32.GetStockObject(StockObject.NULL_BRUSH));
                }
                else if (CurrentBrush != NullBrush)
                {
                    SetBrush(NullBrush);
                }
            }

            public void SetNullPen()
            {
                if (NullPen == IntPtr.Zero)
                {
                    SetPen(NullPen = Gdi32.GetStockObject(StockObject.NULL_PEN));
                }
                else if (CurrentPen != NullPen)
                {
                    SetPen(NullPen);
                }
            }

            public void DrawRectangleBorder(Rectangle bounds, bool isSelected)
            {
                // Mono maps gdi32 to libgdiplus, which has no CreatePen, CreateSolidBrush or
                // Rectangle: there GDI+ draws the same borders on the Graphics, with no HDC taken.
                if (Widgets.DpiSystemInformation.IsMono)
                {
                    using var pen = new Pen(isSelected ? SelectedColor : NormalColor);
                    Graphics.DrawRectangle(pen, bounds.X - 1, bounds.Y - 1, bounds.Width + 1, bounds.Height + 1);
                    return;
                }
                if (isSelected)
                {
                    SetSelectedPen();
                }
                else
                {
                    SetNormalPen();
                }
                SetNullBrush();

                // GDI Rectangle excludes the right and bottom coordinates, so bounds
                // (10,10,100,50) become Rectangle(9,9,111,61), giving lines at x 9 and 110 and y 9
                // and 60, one pixel outside the control; the null brush leaves the interior
                // unfilled.
                Gdi32.Rectangle(Hdc, bounds.X - 1, bounds.Y - 1, bounds.Right + 1, bounds.Bottom + 1);
            }

            /// <summary>
            /// Selects the brush for the coming strips and a null pen so no outline is added; on
            /// Mono it only records the color.
            /// </summary>
            public void PrepareComplexBorder(bool isSelected)
            {
                if (Widgets.DpiSystemInformation.IsMono)
                {
                    PartColor = isSelected ? SelectedColor : NormalColor;
                    return;
                }
                if (isSelected)
                {
                    SetSelectedBrush();
                }
                else
                {
                    SetNormalBrush();
                }
                SetNullPen();
            }

            public void DrawBorderPart(Rectangle bounds)
            {
                // Parts outside the paint clip are skipped entirely.
                bounds.Intersect(Clip);
                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    if (Widgets.DpiSystemInformation.IsMono)
                    {
                        Graphics.GdiFill(PartColor, bounds);
                        return;
                    }
                    // With a null pen GDI fills one pixel less in each direction, hence the +1:
                    // strip (8,7,106,3) becomes Rectangle(8,7,115,11), filling x 8 to 113 and y 7
                    // to 9.
                    Gdi32.Rectangle(Hdc, bounds.X, bounds.Y, bounds.Right + 1, bounds.Bottom + 1);
                }
            }

            /// <summary>
            /// Stock null objects are selected back first, because a pen or brush still selected
            /// into a DC should not be deleted; the HDC is then returned to the Graphics.
            /// </summary>
            public void Dispose()
            {
                if (Hdc != IntPtr.Zero && CurrentPen != IntPtr.Zero)
                {
                    SetNullPen();
                }
                if (Hdc != IntPtr.Zero && CurrentBrush != IntPtr.Zero)
                {
                    SetNullBrush();
                }
                DeleteObject(ref NormalPen);
                DeleteObject(ref NormalBrush);
                DeleteObject(ref SelectedPen);
                DeleteObject(ref SelectedBrush);
                if (Hdc != IntPtr.Zero)
                {
                    Graphics.ReleaseHdc(Hdc);
                    Hdc = IntPtr.Zero;
                }
            }

            private readonly Graphics Graphics;
            private IntPtr Hdc;
            /// <summary>
            /// The paint clip rectangle; DrawBorderPart intersects every strip with it.
            /// </summary>
            private readonly Rectangle Clip;
            private readonly Color NormalColor;
            private readonly Color SelectedColor;
            private IntPtr NormalPen;
            private IntPtr SelectedPen;
            private IntPtr NormalBrush;
            private IntPtr SelectedBrush;
            private IntPtr NullBrush;
            private IntPtr NullPen;
            private IntPtr CurrentBrush;
            private IntPtr CurrentPen;
            /// <summary>
            /// Used only on Mono, set by PrepareComplexBorder for the following DrawBorderPart
            /// calls.
            /// </summary>
            private Color PartColor;
        }
    }
}
