/*
 * Shows an image with editable frames drawn over it: it owns the FrameCollection, tracks which
 * frame is selected, and turns left-button mouse actions into selecting, moving and resizing
 * through a Tracker. A press hit-tests the visible, unlocked frames and starts tracking the
 * nearest one; in Normal draw mode each move updates the frame without constraints; release writes
 * the tracked rectangle back through SetBounds so ratio, range and minimum size apply. Frame and
 * collection changes repaint only while FrameUpdate is true, and a selection change raises one
 * event before and one after the index is stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Verify;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Элемент интерфейса пользователя, отображающий кадр видеопотока с поддержкой рамок.
    /// <para>Разрешение любой рамки в <see cref="FrameImage"/> в пределах за матрицы</para> 
    /// <para><see cref="FramePixel.Matrix">FramePixel.Matrix</see></para>
    /// </summary>
    [ToolboxBitmap(typeof(FrameImage), "Dalledor.Imaging.Resources.image.bmp"), DesignerCategory("")]
    public class FrameImage : VideoImage
    {
        private static readonly ILog Log = LogManager.GetLog<FrameImage>();

        [Category("Frames")]
        public event EventHandler<FrameEventArgs> SelectingFrameIndexChanged;

        [Category("Frames")]
        public event EventHandler<FrameEventArgs> SelectedFrameIndexChanged;

        [Category("Frames")]
        public event EventHandler<FrameEventArgs> SelectedFramePositionChanged;

        [Category("Appearance")]
        public Font CoordsFont { get; set; } = new Font("Verdana", 8);

        public FrameImage()
        {
            _selectedIndex = -1;
            _selectionColor = Color.Red;
            _selectionPenWidth = 2;
            _framePixel = FramePixel.Screen;

            // FrameUpdate gates repaints caused by frame changes, collection changes and
            // FramesVisible; setters such as SelectionColor or FramePixel invalidate regardless.
            this.FrameUpdate = true;

            _framesVisible = true;
            // The tracker is built with CoordConverter and given the control's FramePixel, which
            // the FramePixel setter keeps in step afterwards.
            _tracker = new Tracker(CoordConverter);
            _tracker.FramePixel = _framePixel;
            Frames = new FrameCollection(this);
            _frameValidation = false;
            Frames.FrameChanged += _frames_OnFrameChanged;
        }

        private readonly Tracker _tracker;

        private bool _framesVisible;

        /// <summary>
        /// Определяет, будут ли отображаться рамки в контейнере
        /// <para><b>true</b> - рамки будут отображаться (по умолчанию).</para>
        /// <para><b>false</b> - рамки не будут отображаться.</para>
        /// </summary>
        [Category("Appearance"), DefaultValue(true)]
        public bool FramesVisible
        {
            get { return _framesVisible; }
            set
            {
                if (value == _framesVisible)
                    return;

                _framesVisible = value;
                // Hiding or showing frames repaints only while FrameUpdate is true.
                if (this.FrameUpdate)
                    this.Invalidate();
            }
        }

        private FramePixel _framePixel;

        /// <summary>
        /// Разрешение любой рамки в <see cref="FrameImage"/> в пределах за матрицы
        /// <para><see cref="FramePixel.Matrix">FramePixel.Matrix</see></para>
        /// <para>Разрешение изображения только <see cref="FramePixel.Screen"/></para>
        /// </summary>
        [Category("Behavior"), DefaultValue(FramePixel.Screen),
        Description("Frame position resolution.")]
        public FramePixel FramePixel
        {
            get { return _framePixel; }
            set
            {
                if (value == _framePixel)
                    return;

                // The tracker is updated before the repaint so later mouse handling uses the new
                // pixel mode.
                _framePixel = value;
                _tracker.FramePixel = value;
                this.Invalidate();
            }
        }

        private Color _selectionColor;

        [Category("Appearance"), Description("Selection frame color."),
        DefaultValue(typeof(Color), "Red")]
        public Color SelectionColor
        {
            get { return _selectionColor; }
            set
            {
                if (value == _selectionColor)
                    return;
                _selectionColor = value;
                this.Invalidate();
            }
        }

        private int _selectionPenWidth;

        [Category("Appearance"), Description("Selection frame pen width."),
        DefaultValue(2)]
        public int SelectionPenWidth
        {
            get { return _selectionPenWidth; }
            set
            {
                if (value == _selectionPenWidth)
                    return;
                _selectionPenWidth = value;
                this.Invalidate();
            }
        }

        [Category("Appearance"), Description("Selection marker size."), DefaultValue(5)]
        public int MarkerSize
        {
            get { return _tracker.MarkerSize; }
            set
            {
                if (value == _tracker.MarkerSize)
                    return;
                _tracker.MarkerSize = value;
                this.Invalidate();
            }
        }

        private bool _frameValidation;

        /// <summary>
        /// Проверка фреймов на то, выходят ли они за рамки матрицы.
        /// </summary>
        [Category("Appearance"),
        Description("Проверка фреймов на то, выходят ли они за рамки матрицы."),
        DefaultValue(false)]
        public bool FrameValidation
        {
            get { return _frameValidation; }
            set { _frameValidation = value; }
        }

        [Category("Behavior"),
        Description("Способ отображения трекера."),
        DefaultValue(typeof(TrackerDrawMode), "Normal")]
        public TrackerDrawMode TrackerDrawMode { get; set; }


        private int _selectedIndex;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedFrameIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Valid values run from -1, meaning no selection, to Frames.Count - 1.
                Argument.IsInRange(-1, value, (Frames.Count - 1), "value");
                if (value == _selectedIndex)
                    return;
                // SelectingFrameIndexChanged carries the old index because the field is not yet
                // updated; SelectedFrameIndexChanged then carries the new one, e.g. moving from 0
                // to 2 raises 0 and then 2.
                this.OnSelectingFrameIndexChanged(new FrameEventArgs(SelectedFrameIndex));
                _selectedIndex = value;
                this.OnSelectedFrameIndexChanged(new FrameEventArgs(SelectedFrameIndex));
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Frame SelectedFrame
        {
            get
            {
                if (SelectedFrameIndex < 0)
                    return null;

                // Goes through the collection's locked indexer.
                return Frames[SelectedFrameIndex];
            }
            set
            {
                if (value != null)
                {
                    // A frame not in Frames yields -1, which is checked by Argument.IsFalse; null
                    // clears the selection instead.
                    int frameIndex = Frames.IndexOf(value);
                    Argument.IsFalse((frameIndex == -1), "value", "Рамка не найдена");
                    SelectedFrameIndex = frameIndex;
                }
                else
                {
                    SelectedFrameIndex = -1;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FrameCollection Frames { get; }

        [Category("Appearance"), DefaultValue(true)]
        public bool FrameUpdate { get; set; }

        #region FrameEvents

        private void _frames_OnFrameChanged(object sender, FrameEventArgs args)
        {
            // A selected frame that became hidden is deselected first; the selected index is then
            // -1, so no position event follows for it.
            if (SelectedFrame != null && !SelectedFrame.Visible)
                SelectedFrame = null;
            var handler = SelectedFramePositionChanged;
            // Only the selected frame raises SelectedFramePositionChanged, and for any forwarded
            // change: location, size or visibility.
            if (args.FrameIndex == SelectedFrameIndex && handler != null)
                handler(this, args);
            if (FrameUpdate)
                this.Invalidate();
        }
        #endregion

        #region Xamarine Hack

        protected override void OnPaint(PaintEventArgs args)
        {
            // With validation on, any frame extending past the matrix width or height is moved to
            // 20,20 before painting; its size is kept and the move goes through SetBounds, raising
            // the usual change events.
            if (_frameValidation)
            {
                try
                {
                    foreach (var itFrame in this.Frames)
                    {
                        if (itFrame == null)
                            continue;
                        if (itFrame.Rect.Left > this.Matrix.Width ||
                            itFrame.Rect.Right > this.Matrix.Width ||
                            itFrame.Rect.Top > this.Matrix.Height ||
                            itFrame.Rect.Bottom > this.Matrix.Height)
                            itFrame.Location = new Point(20, 20);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and painting still continues.
                    Log.Warn("Exception in FrameImage.OnPaint().", ex);
                }
            }

            base.OnPaint(args);
        }


        protected override IImageRenderer GetRenderer(ImageRenderer renderer)
        {
            IImageRenderer ir;
            switch (renderer)
            {
                // GDI and GDI+ get frame-aware renderers, Direct3D is refused with
                // NotSupportedException, and any other value falls back to GDI+.
                case ImageRenderer.GDI:
                    ir = new GdiFrameImageRenderer<FrameImage>(this);
                    break;
                case ImageRenderer.GDIPlus:
                    ir = new GdiPlusFrameImageRenderer<FrameImage>(this);
                    break;
                case ImageRenderer.D3D:
                    throw new NotSupportedException();
                default:
                    ir = new GdiPlusFrameImageRenderer<FrameImage>(this);
                    break;
            }
            return ir;
        }

        protected override void OnMouseDown(MouseEventArgs args)
        {
            // Only the left button selects, and only while frames are shown; a click that hits no
            // frame clears the selection.
            if ((args.Button & MouseButtons.Left) == MouseButtons.Left && _framesVisible)
            {
                try
                {
                    Frame frame = HitTestFrame(new Point(args.X, args.Y));
                    SelectedFrame = frame;
                    if (frame != null)
                    {
                        var range = frame.RangeRect;
                        // When the frame's RangeRect is empty the drag is bounded by the whole
                        // control for Screen or the whole matrix for Matrix.
                        if (range.IsEmpty)
                        {
                            switch (FramePixel)
                            {
                                case FramePixel.Screen:
                                    range = new Rectangle(0, 0, Width, Height);
                                    break;
                                case FramePixel.Matrix:
                                    range = new Rectangle(0, 0, Matrix.Width, Matrix.Height);
                                    break;
                            }
                        }
                        // SelectedFrame is already set here, so OnMouseMove and OnMouseUp, which
                        // both check it, follow this drag; the returned cursor is shown.
                        Cursor = _tracker.StartTrack(new Point(args.X, args.Y), frame.Rect,
                            range, frame.MinSize, frame.Specified, frame.Outline, frame.Ratio);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn("Exception in FrameImage.OnMouseDown.", ex);
                }
            }
            // The base runs in every case, so MouseDown subscribers are still notified.
            base.OnMouseDown(args);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0 && SelectedFrame != null)
            {
                try
                {
                    // StopTrack is called on each left release while a frame is selected; bounds
                    // are written only when the tracker reports a change, and through SetBounds so
                    // the final rectangle is constrained.
                    Rectangle frameRect = _tracker.StopTrack();
                    if (_tracker.Changed)
                    {
                        SelectedFrame.SetBounds(frameRect.X, frameRect.Y, frameRect.Width, frameRect.Height, BoundsSpecified.All);
                        Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn("Exception in FrameImage.OnMouseUp.", ex);
                }
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (SelectedFrame != null && _framesVisible)
            {
                try
                {
                    // While tracking in Normal draw mode the frame follows the pointer on each
                    // move; in other modes it stays put until release.
                    if (_tracker.Tracking)
                    {
                        Cursor = _tracker.MoveTrack(e.Location);
                        if (_tracker.Changed && this.TrackerDrawMode == TrackerDrawMode.Normal)
                        {
                            Rectangle frameRect = _tracker.FrameRect;
                            SelectedFrame.SetBoundsUnconstrained(
                                frameRect.X, frameRect.Y, frameRect.Width, frameRect.Height, BoundsSpecified.All);
                            Invalidate();
                        }
                    }
                    else
                    {
                        // Without a drag in progress only the cursor is updated for the pointer's
                        // position relative to the selected frame.
                        Cursor = _tracker.GetCursor(e.Location, SelectedFrame);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn("Exception in FrameImage.OnMouseMove.", ex);
                }
            }
            else
            {
                // The base, and with it the MouseMove event, runs only when no frame is selected
                // or frames are hidden.
                base.OnMouseMove(e);
            }
        }
        #endregion

        protected virtual void OnSelectingFrameIndexChanged(FrameEventArgs args)
        {
            SelectingFrameIndexChanged?.Invoke(this, args);
        }

        protected virtual void OnSelectedFrameIndexChanged(FrameEventArgs args)
        {
            // The repaint is requested before subscribers run.
            this.Invalidate();
            SelectedFrameIndexChanged?.Invoke(this, args);
        }

        private Frame HitTestFrame(Point p)
        {
            Frame result = null;
            // Keeps the hit frame with the smallest tracker distance; on a tie the earlier frame
            // in the collection wins, and no hit returns null.
            int d = Int32.MaxValue;
            foreach (var it in Frames.Where(frame => !frame.Locked && frame.Visible && _tracker.HitTest(p, frame)))
            {
                int range = _tracker.GetDistances(p, it.Rect);
                if (range >= d)
                    continue;
                d = range; result = it;
            }
            return result;
        }

        internal void OnChangeFrameCollection()
        {
            // Called by FrameCollection after each insert, replace, remove or clear.
            if (this.FrameUpdate)
                this.Invalidate();
        }
    }
}
