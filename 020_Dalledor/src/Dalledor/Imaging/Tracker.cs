/*
 * Drives a mouse drag that moves or resizes a rectangular frame, starting with a hit test that
 * finds which corner, edge or interior part the pointer grabbed. StartTrack records the starting
 * frame, the pointer, the allowed range, the minimum size, the permitted bounds and the aspect
 * ratio. Each MoveTrack call rebuilds the frame from that starting state and the total pointer
 * offset, and StopTrack ends the session and returns the normalized frame. The frame is kept in
 * matrix coordinates, while pointer positions and hit tests use screen coordinates, converted
 * through CoordConverter unless FramePixel is Screen. The edge helpers clamp the frame to the
 * range and the minimum size, and ConstraintRatio then refits it to the ratio.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Verify;

namespace Dalledor.Imaging
{
    using Math = System.Math;
    /// <summary>
    /// Holds one tracking session at a time. StartTrack must come before MoveTrack, and StartTrack
    /// cannot be called again until StopTrack clears Tracking.
    /// </summary>
    internal sealed class Tracker
    {
        #region Delegates

        public delegate void DrawHandler(Rectangle rect);

        #endregion

        #region Private Members

        /// <summary>
        /// Maps between screen and matrix coordinates. It is bypassed entirely when FramePixel is
        /// Screen.
        /// </summary>
        private readonly CoordConverter _converter;
        /// <summary>
        /// Current frame in matrix coordinates, rewritten by MoveTrack. It can hold a negative
        /// width or height if one was passed to StartTrack, and FrameRect normalizes that on read.
        /// </summary>
        private Rectangle _frameRect;
        /// <summary>
        /// Area the frame may not leave while tracking, in matrix coordinates. An empty rectangle
        /// turns off every range check in this class.
        /// </summary>
        private Rectangle _matrixRange;
        /// <summary>
        /// Minimum width and height enforced by the edge constraints, already widened by FixMinSize
        /// to agree with the ratio. An empty size turns the check off.
        /// </summary>
        private Size _minSize;
        /// <summary>
        /// Pointer position at StartTrack. Every MoveTrack measures its offset from here rather
        /// than from the previous move, so rounding errors do not build up over a long drag.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Bounds the caller allows to change. MoveTrack ignores the parts of the offset whose
        /// flags are not set here.
        /// </summary>
        private BoundsSpecified _specified;
        /// <summary>
        /// Part of the frame grabbed at StartTrack. It stays fixed for the whole drag and chooses
        /// how MoveTrack applies the offset.
        /// </summary>
        private TrackerHit _marker;
        /// <summary>
        /// Outline mode passed to the converter whenever a frame is turned into screen coordinates
        /// for hit tests and distances.
        /// </summary>
        private FrameOutline _outline;
        /// <summary>
        /// Screen rectangle of the starting frame, set by StartTrack and cleared by StopTrack.
        /// </summary>
        private Rectangle _startRect = Rectangle.Empty;
        /// <summary>
        /// Frame as it was at StartTrack, in matrix coordinates. Each MoveTrack starts over from
        /// this value.
        /// </summary>
        private Rectangle _startFrameRect = Rectangle.Empty;
        /// <summary>
        /// Required width-to-height ratio. Zero or a negative value means no ratio constraint is
        /// applied.
        /// </summary>
        private double _ratio;

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns _frameRect with width and height made non-negative by swapping the edges on any
        /// axis whose stored size is negative. For example, X=10 with Width=-4 gives X=6 and
        /// Width=4.
        /// </summary>
        public Rectangle FrameRect
        {
            get
            {
                Point p1 = Point.Empty;
                Point p2 = Point.Empty;

                if(_frameRect.Width >= 0)
                {
                    p1.X = _frameRect.Left;
                    p2.X = _frameRect.Right;
                }
                else
                {
                    p1.X = _frameRect.Right;
                    p2.X = _frameRect.Left;
                }

                if(_frameRect.Height >= 0)
                {
                    p1.Y = _frameRect.Top;
                    p2.Y = _frameRect.Bottom;
                }
                else
                {
                    p1.Y = _frameRect.Bottom;
                    p2.Y = _frameRect.Top;
                }

                return new Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
            }
        }

        /// <summary>
        /// Размер маркера в пикселах (для захвата)
        /// </summary>
        public int MarkerSize { get; set; }

        /// <summary>
        /// Set when MoveTrack stores a frame that differs from the one it held. Only StartTrack
        /// clears it.
        /// </summary>
        public bool Changed { get; private set; }

        /// <summary>
        /// True between StartTrack and StopTrack.
        /// </summary>
        public bool Tracking { get; private set; }

        /// <summary>
        /// In Screen mode coordinates pass through unconverted, so the frame, the range and the
        /// pointer must all be in the same screen space.
        /// </summary>
        public FramePixel FramePixel { get; set; }

        #endregion


        #region Constructors

        /// <summary>
        /// Requires a non-null converter. It defaults to a MarkerSize of 5 pixels and to matrix
        /// coordinates.
        /// </summary>
        public Tracker(CoordConverter converter)
        {
            Argument.IsNotNull(converter, nameof(converter));
            _converter = converter;
            MarkerSize = 5;
            FramePixel = FramePixel.Matrix;
        }

        #endregion

        /// <summary>
        /// Begins a drag. State.IsFalse guards against starting twice, then the method stores the
        /// starting state and hit-tests the pointer against the normalized frame to pick the
        /// grabbed part. If the pointer misses the frame, the marker is None and later moves leave
        /// the frame at its starting value.
        /// </summary>
        public Cursor StartTrack(Point mousePoint, Rectangle frameRect, Rectangle range, Size minSize, BoundsSpecified specified, FrameOutline outline, double ratio)
        {
            State.IsFalse(Tracking, "Tracking is already started");
            Changed = false;
            _startFrameRect = frameRect;
            _frameRect = frameRect;
            _specified = specified;
            _matrixRange = range;
            _outline = outline;
            _ratio = ratio;
            // The minimum size is reconciled with the ratio once, before any move, so that the
            // edge constraints and the ratio fitting work from the same minimums.
            _minSize = FixMinSize(minSize, ratio);
            _startPoint = mousePoint;
            _startRect = ConvertMatrixToScreen(FrameRect, _outline);
            // The hit test uses the normalized FrameRect, so a frame passed with a negative size
            // still gets the correct corners.
            _marker = HitTest(mousePoint, FrameRect, specified);
            Tracking = true;
            return GetCursor(_marker);
        }

        /// <summary>
        /// Raises each minimum to the value the other minimum implies under the ratio. For example,
        /// 10x10 with ratio 2 gives width max(10, 20)=20 and height max(10, 5)=10, so 20x10. A
        /// ratio of zero or less returns the size unchanged.
        /// </summary>
        private static Size FixMinSize(Size size, double ratio)
        {
            if(ratio > 0)
            {
                var width = (int)Math.Round(size.Height * ratio);
                var height = (int)Math.Round(size.Width / ratio);
                size = new Size(Math.Max(size.Width, width), Math.Max(size.Height, height));
            }
            return size;
        }

        /// <summary>
        /// Returns the cursor for hovering over a frame that is not being dragged, using that
        /// frame's own permitted bounds. It uses the outline mode from the last StartTrack.
        /// </summary>
        public Cursor GetCursor(Point p, Frame frame)
        {
            return GetCursor(HitTest(p, frame.Rect, frame.Specified));
        }

        /// <summary>
        /// Rebuilds the frame from the starting frame and the total pointer offset, applies the
        /// edge and range rules for the grabbed part, then refits the ratio. It returns Cursors.No
        /// while the pointer is outside the screen image of the range, but the clamped frame is
        /// still updated.
        /// </summary>
        public Cursor MoveTrack(Point mousePoint)
        {
            State.IsTrue(Tracking, "Не вызван метод StartTrack()");
            // This flag only changes the returned cursor. It never stops the frame from updating.
            bool range = true;

            if (!_matrixRange.IsEmpty)
            {
                if (ConvertMatrixToScreen(_matrixRange, FrameOutline.Normal).Contains(mousePoint) == false)
                    range = false;
            }

            // Определяем смещение в координатах матрицы с учетом текущего масштаба
            SizeF size = ConvertScreenToMatrix(_startPoint, mousePoint);
            // Rounding away from zero treats both directions alike: 0.5 becomes 1 and -0.5 becomes
            // -1.
            int dx = (int) Math.Round(size.Width, MidpointRounding.AwayFromZero);
            int dy = (int) Math.Round(size.Height, MidpointRounding.AwayFromZero);
            // Starting from the original frame makes every move absolute instead of cumulative.
            Rectangle frect = _startFrameRect;

            // With no offset the stored frame reverts to the starting frame, so Changed is not raised by jitter.
            if (dx == 0 && dy == 0)
            {
                _frameRect = _startFrameRect;
                return GetCursor(_marker);
            }

            // A None marker, meaning the pointer missed the frame, matches no case and leaves
            // frect at the starting frame.
            switch (_marker)
            {
                case TrackerHit.Middle:         // Перемещение
                    int x = frect.X;
                    int y = frect.Y;

                    // Each axis moves only if its own location flag is permitted, so a drag can be
                    // locked to a single axis.
                    if (CheckSpecified(BoundsSpecified.X))
                        x = frect.X + dx;

                    if (CheckSpecified(BoundsSpecified.Y))
                        y = frect.Y + dy;

                    frect = new Rectangle(x, y, frect.Width, frect.Height);

                    // Clamping here shifts the frame and keeps its size. Because the left and top
                    // checks run first, a frame larger than the range ends up aligned with the
                    // right or bottom edge of the range.
                    if (!_matrixRange.IsEmpty)                         // Задано ограничение
                    {
                        if (frect.Left < _matrixRange.Left)
                            frect.X = _matrixRange.X;

                        if (frect.Top < _matrixRange.Top)
                            frect.Y = _matrixRange.Y;

                        if (frect.Right > _matrixRange.Right)
                            frect.X = _matrixRange.Right - frect.Width;

                        if (frect.Bottom > _matrixRange.Bottom)
                            frect.Y = _matrixRange.Bottom - frect.Height;
                    }
                    break;
                // Moving the left edge keeps the right edge where it is. For example, X=10, W=50
                // and dx=5 give X=15 and W=45, and Right stays at 60.
                case TrackerHit.Left:                               // Изменятеся левая граница
                    if (CheckSpecified(BoundsSpecified.Width))
                    {
                        frect = new Rectangle(frect.X + dx, frect.Y, frect.Width - dx, frect.Height);
                        ConstraintLeft(ref frect);
                    }
                    break;
                case TrackerHit.Right:                              // Изменятеся правая граница
                    if (CheckSpecified(BoundsSpecified.Width))
                    {
                        frect = new Rectangle(frect.X, frect.Y, frect.Width + dx, frect.Height);
                        ConstraintRight(ref frect);
                    }
                    break;
                case TrackerHit.Top:                                // Изменятеся верхняя граница
                    // Only this case also requires dy to be non-zero. A purely horizontal drag on
                    // the top edge skips ConstraintTop and keeps the starting frame.
                    if (CheckSpecified(BoundsSpecified.Height) && dy != 0)
                    {
                        frect = new Rectangle(frect.X, frect.Y + dy, frect.Width, frect.Height - dy);
                        ConstraintTop(ref frect);
                    }
                    break;
                case TrackerHit.Bottom:                             // Изменятеся нижняя граница
                    if (CheckSpecified(BoundsSpecified.Height))
                    {
                        frect = new Rectangle(frect.X, frect.Y, frect.Width, frect.Height + dy);
                        ConstraintBottom(ref frect);
                    }
                    break;
                // A corner drag needs both Width and Height permitted. If either is missing, the
                // corner leaves the frame at its starting value.
                case TrackerHit.TopLeft:
                    if (CheckSpecified(BoundsSpecified.Width) && CheckSpecified(BoundsSpecified.Height))
                    {
                        frect = new Rectangle(frect.X + dx, frect.Y + dy, frect.Width - dx, frect.Height - dy);
                        // Only the constraints for the two moving edges run. Each one keeps the
                        // opposite edge fixed where it can.
                        ConstraintTop(ref frect);
                        ConstraintLeft(ref frect);
                    }
                    break;
                case TrackerHit.BottomRight:
                    if (CheckSpecified(BoundsSpecified.Width) && CheckSpecified(BoundsSpecified.Height))
                    {
                        frect = new Rectangle(frect.X, frect.Y, frect.Width + dx, frect.Height + dy);
                        ConstraintBottom(ref frect);
                        ConstraintRight(ref frect);
                    }
                    break;
                case TrackerHit.TopRight:
                    if (CheckSpecified(BoundsSpecified.Width) && CheckSpecified(BoundsSpecified.Height))
                    {
                        frect = new Rectangle(frect.X, frect.Y + dy, frect.Width + dx, frect.Height - dy);
                        ConstraintTop(ref frect);
                        ConstraintRight(ref frect);
                    }
                    break;
                case TrackerHit.BottomLeft:
                    if (CheckSpecified(BoundsSpecified.Width) && CheckSpecified(BoundsSpecified.Height))
                    {
                        frect = new Rectangle(frect.X + dx, frect.Y, frect.Width - dx, frect.Height + dy);
                        ConstraintBottom(ref frect);
                        ConstraintLeft(ref frect);
                    }
                    break;
            }

            // Ratio fitting runs after the edge constraints and may resize the frame again. It
            // calls the same constraints to stay inside the range.
            ConstraintRatio(ref frect, _marker);

            // Changed becomes true only when the frame actually differs and is not reset here. It
            // therefore reports whether any move during the drag altered the frame.
            if (_frameRect != frect)
            {
                _frameRect = frect;
                Changed = true;
            }

            return range ? GetCursor(_marker) : Cursors.No;
        }

        /// <summary>
        /// Возвращает координаты матрицы 
        /// </summary>
        public Rectangle StopTrack()
        {
            // With no drag active this returns Rectangle.Empty and leaves the state untouched.
            if(Tracking)
            {
                _startRect = Rectangle.Empty;
                Tracking = false;
                return FrameRect;
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Проверяет попадание в маркер
        /// </summary>
        public bool HitTest(Point p, Frame frame)
        {
            // The test uses Location only, so GetMarkerSize gives zero for both axes and no corner
            // or edge can match. Only the interior counts, including the extra pixel on the right
            // and bottom, and the frame's own Specified is ignored.
            return HitTest(p, frame.Rect, BoundsSpecified.Location) != TrackerHit.None;
        }

        /// <summary>
        /// Gives the distance in screen pixels from the point to the nearest of the frame's four
        /// edge lines, each measured along one axis. The edges are treated as infinite lines, so a
        /// point far beyond a corner can still score close to zero.
        /// </summary>
        public int GetDistances(Point point, Rectangle frect)
        {
            Rectangle rect = ConvertMatrixToScreen(frect, _outline);
            int xLeft   = Math.Abs(rect.Left   - point.X);
            int xRight  = Math.Abs(rect.Right  - point.X);
            int yTop    = Math.Abs(rect.Top    - point.Y);
            int yBottom = Math.Abs(rect.Bottom - point.Y);

            return Math.Min(Math.Min(xLeft, xRight), Math.Min(yTop, yBottom));
        }

        #region Private Methods

        /// <summary>
        /// Returns the offset from p1 to p2: the raw pixel difference in Screen mode, otherwise the
        /// value scaled by the converter.
        /// </summary>
        private SizeF ConvertScreenToMatrix(Point p1, Point p2)
        {
            if (FramePixel == FramePixel.Screen)
                return new SizeF(p2.X - p1.X, p2.Y - p1.Y);

            return _converter.ConvertScreenToMatrix(p1, p2);
        }

        /// <summary>
        /// In Screen mode the rectangle is returned as is and outline is ignored.
        /// </summary>
        private Rectangle ConvertMatrixToScreen(Rectangle rect, FrameOutline outline)
        {
            if(FramePixel == FramePixel.Screen)
                return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);

            return _converter.ConvertMatrixToScreen(rect, outline);
        }

        /// <summary>
        /// True when any bit of the given flags is permitted, so BoundsSpecified.Location passes if
        /// either X or Y is set. GetMarkerSize, by contrast, requires all bits.
        /// </summary>
        private bool CheckSpecified(BoundsSpecified specified)
        {
            return (_specified & specified) != 0;
        }

        /// <summary>
        /// Refits rect so that width is about height times _ratio. It changes the dimension that
        /// the grabbed part did not drive, or for corners the one in excess, then reruns the edge
        /// constraints. If those cut the new dimension, it shrinks the other dimension to match,
        /// and the edges on the grabbed side move while the opposite edges stay fixed. It returns
        /// true when it changed a dimension.
        /// </summary>
        private bool ConstraintRatio(ref Rectangle rect, TrackerHit marker)
        {
            if (_ratio <= 0)
                return false;

            switch (marker)
            {
                // A move keeps the size, so no ratio fitting is done.
                case TrackerHit.Middle:
                    return false;
                case TrackerHit.Top:
                    // Dragging the top edge sets the height, and the width follows to the right
                    // because X is kept. For example, ratio 1.5 and height 40 give width 60.
                    var width = (int) Math.Round(rect.Height * _ratio);
                    if (rect.Width != width)
                    {
                        rect.Width = width;
                        ConstraintRight(ref rect);
                        ConstraintLeft(ref rect);
                        // If the range or the minimum size clipped the width, the height is
                        // recomputed from it and the top edge moves down so the bottom stays
                        // fixed.
                        if (rect.Width != width)
                        {
                            var ht = (int)Math.Round(rect.Width / _ratio);
                            var dh = rect.Height - ht;
                            rect.Y += dh;
                            rect.Height -= dh;
                        }
                        return true;
                    }
                    break;
                case TrackerHit.Bottom:
                {
                    // Same fitting as for the top edge, except that a clipped width shortens the
                    // frame from the bottom and the top edge stays fixed.
                    var wd = (int) Math.Round(rect.Height * _ratio);
                    if (rect.Width != wd)
                    {
                        rect.Width = wd;
                        ConstraintRight(ref rect);
                        ConstraintLeft(ref rect);
                        if (rect.Width != wd)
                        {
                            var ht = (int)Math.Round(rect.Width / _ratio);
                            var dh = rect.Height - ht;
                            rect.Height -= dh;
                        }
                        return true;
                    }
                    break;
                }
                case TrackerHit.TopLeft:
                {
                    // For example, ratio 2 with a 100x20 drag gives ht=50, wd=40, dw=60 and
                    // dh=-30. Since dw is not less than dh, the width becomes 40 and X moves right
                    // by 60, keeping the right edge. A 40x50 drag gives dw=-60 and dh=30, so the
                    // height becomes 20 instead.
                    var ht = (int) Math.Round(rect.Width / _ratio);
                    var wd = (int) Math.Round(rect.Height * _ratio);
                    var dw = rect.Width - wd;
                    var dh = rect.Height - ht;
                    if (dh != 0 || dw != 0)
                    {
                        if (dw < dh)
                        {
                            // The top-left corner anchors the bottom-right corner, so Y, and X
                            // below, shift by however much the size shrinks.
                            rect.Y += dh;
                            rect.Height = ht;
                            ConstraintTop(ref rect);
                            ConstraintBottom(ref rect);
                            // If clamping changed the height, the width is refitted to it, and X
                            // moves to keep the right edge.
                            if (rect.Height != ht)
                            {
                                wd = (int) Math.Round(rect.Height * _ratio);
                                dw = rect.Width - wd;
                                rect.X += dw;
                                rect.Width -= dw;
                            }
                        }
                        else
                        {
                            rect.X += dw;
                            rect.Width = wd;
                            ConstraintLeft(ref rect);
                            ConstraintRight(ref rect);
                            if (rect.Width != wd)
                            {
                                ht = (int) Math.Round(rect.Width / _ratio);
                                dh = rect.Height - ht;
                                rect.Y += dh;
                                rect.Height -= dh;
                            }
                        }
                        return true;
                    }
                    break;
                }
                case TrackerHit.BottomLeft:
                {
                    // Same fitting as the top-left corner, but the top edge stays fixed, so only X
                    // shifts.
                    var ht = (int) Math.Round(rect.Width / _ratio);
                    var wd = (int) Math.Round(rect.Height * _ratio);
                    var dw = rect.Width - wd;
                    var dh = rect.Height - ht;
                    if (dh != 0 || dw != 0)
                    {
                        if (dw < dh)
                        {
                            rect.Height = ht;
                            ConstraintTop(ref rect);
                            ConstraintBottom(ref rect);
                            if (rect.Height != ht)
                            {
                                wd = (int) Math.Round(rect.Height * _ratio);
                                dw = rect.Width - wd;
                                rect.X += dw;
                                rect.Width -= dw;
                            }
                        }
                        else
                        {
                            rect.X += dw;
                            rect.Width = wd;
                            ConstraintLeft(ref rect);
                            ConstraintRight(ref rect);
                            if (rect.Width != wd)
                            {
                                ht = (int) Math.Round(rect.Width / _ratio);
                                dh = rect.Height - ht;
                                rect.Height -= dh;
                            }
                        }
                        return true;
                    }
                    break;
                }
                case TrackerHit.TopRight:
                {
                    // The top-right corner anchors the bottom-left corner. Y shifts with any
                    // height change and X never moves.
                    var ht = (int) Math.Round(rect.Width / _ratio);
                    var wd = (int) Math.Round(rect.Height * _ratio);
                    var dw = rect.Width - wd;
                    var dh = rect.Height - ht;
                    if (dh != 0 || dw != 0)
                    {
                        if (dw < dh)
                        {
                            rect.Y += dh;
                            rect.Height = ht;
                            ConstraintTop(ref rect);
                            ConstraintBottom(ref rect);
                            if (rect.Height != ht)
                            {
                                wd = (int) Math.Round(rect.Height * _ratio);
                                dw = rect.Width - wd;
                                rect.Width -= dw;
                            }
                        }
                        else
                        {
                            rect.Width = wd;
                            ConstraintLeft(ref rect);
                            ConstraintRight(ref rect);
                            if (rect.Width != wd)
                            {
                                ht = (int) Math.Round(rect.Width / _ratio);
                                dh = rect.Height - ht;
                                rect.Y += dh;
                                rect.Height -= dh;
                            }
                        }
                        return true;
                    }
                    break;
                }
                case TrackerHit.BottomRight:
                {
                    // The bottom-right corner anchors the top-left corner, so only the sizes
                    // change.
                    var ht = (int) Math.Round(rect.Width / _ratio);
                    var wd = (int) Math.Round(rect.Height * _ratio);
                    var dw = rect.Width - wd;
                    var dh = rect.Height - ht;
                    if (dh != 0 || dw != 0)
                    {
                        if (dw < dh)
                        {
                            rect.Height = ht;
                            ConstraintTop(ref rect);
                            ConstraintBottom(ref rect);
                            if (rect.Height != ht)
                            {
                                wd = (int) Math.Round(rect.Height * _ratio);
                                dw = rect.Width - wd;
                                rect.Width -= dw;
                            }
                        }
                        else
                        {
                            rect.Width = wd;
                            ConstraintLeft(ref rect);
                            ConstraintRight(ref rect);
                            if (rect.Width != wd)
                            {
                                ht = (int) Math.Round(rect.Width / _ratio);
                                dh = rect.Height - ht;
                                rect.Height -= dh;
                            }
                        }
                        return true;
                    }
                    break;
                }
                case TrackerHit.Right:
                {
                    // A side edge sets the width and the height follows from the ratio, keeping
                    // the top edge. If the range clips that height, the width is trimmed back to
                    // match it, keeping X.
                    var ht = (int) Math.Round(rect.Width / _ratio);
                    if (rect.Height != ht)
                    {
                        rect.Height = ht;
                        ConstraintBottom(ref rect);
                        ConstraintTop(ref rect);
                        if (rect.Height != ht)
                        {
                            var wd = (int) Math.Round(rect.Height * _ratio);
                            var dw = rect.Width - wd;
                            rect.Width -= dw;
                        }
                        return true;
                    }
                    break;
                }
                case TrackerHit.Left:
                {
                    // Same as the right edge, except that trimming the width moves X so the right
                    // edge stays fixed.
                    var ht = (int) Math.Round(rect.Width / _ratio);
                    if (rect.Height != ht)
                    {
                        rect.Height = ht;
                        ConstraintBottom(ref rect);
                        ConstraintTop(ref rect);
                        if (rect.Height != ht)
                        {
                            var wd = (int) Math.Round(rect.Height * _ratio);
                            var dw = rect.Width - wd;
                            rect.X += dw;
                            rect.Width -= dw;
                        }
                        return true;
                    }
                    break;
                }
            }

            // A None marker, or a frame that already fits the ratio, leaves rect unchanged and
            // reports false.
            return false;
        }

        /// <summary>
        /// Repairs a frame whose left edge moved, keeping the right edge where possible. The
        /// minimum width is applied last, so it wins over the range. For example, Right=60, a
        /// minimum width of 20 and the left edge dragged to 55 give X=40 and W=20.
        /// </summary>
        private void ConstraintLeft(ref Rectangle rect)
        {
            // Dragging the left edge past the right one would make the width zero or less.
            // Collapsing to width 1 at the right edge stops the frame from flipping over.
            if (rect.Left >= rect.Right)
            {
                rect.X = rect.Right - 1;
                rect.Width = 1;
            }

            // Pulls the left edge in to the range and shrinks the width by the same amount, so the
            // right edge does not move.
            if (!_matrixRange.IsEmpty && rect.Left < _matrixRange.Left)
            {
                rect.Width -= _matrixRange.Left - rect.Left;
                rect.X = _matrixRange.Left;
            }

            if (!_minSize.IsEmpty && rect.Width < _minSize.Width)
            {
                rect.X = rect.Right - _minSize.Width;
                rect.Width = _minSize.Width;
            }
        }

        /// <summary>
        /// Mirror of ConstraintLeft for the right edge. X is held fixed and only Width changes.
        /// </summary>
        private void ConstraintRight(ref Rectangle rect)
        {
            if (rect.Left >= rect.Right)
                rect.Width = 1;

            if (!_matrixRange.IsEmpty && rect.Right > _matrixRange.Right)
                rect.Width = _matrixRange.Right - rect.Left;

            if (!_minSize.IsEmpty && rect.Width < _minSize.Width)
                rect.Width = _minSize.Width;
        }

        /// <summary>
        /// Vertical counterpart of ConstraintLeft. It keeps the bottom edge fixed and moves Y
        /// whenever the height is corrected.
        /// </summary>
        private void ConstraintTop(ref Rectangle rect)
        {
            if (rect.Top >= rect.Bottom)
            {
                rect.Y = rect.Bottom - 1;
                rect.Height = 1;
            }


            if (!_matrixRange.IsEmpty && rect.Top < _matrixRange.Top)
            {
                rect.Height -= _matrixRange.Top - rect.Top;
                rect.Y = _matrixRange.Top;
            }

            if (!_minSize.IsEmpty && rect.Height < _minSize.Height)
            {
                rect.Y = rect.Bottom - _minSize.Height;
                rect.Height = _minSize.Height;
            }
        }

        /// <summary>
        /// Vertical counterpart of ConstraintRight. Y is held fixed and only Height changes.
        /// </summary>
        private void ConstraintBottom(ref Rectangle rect)
        {
            if (rect.Top >= rect.Bottom)
                rect.Height = 1;

            if (!_matrixRange.IsEmpty && rect.Bottom > _matrixRange.Bottom)
                rect.Height = _matrixRange.Bottom - rect.Top;

            if (!_minSize.IsEmpty && rect.Height < _minSize.Height)
                rect.Height = _minSize.Height;
        }

        /// <summary>
        /// Returns the grip thickness along one axis: MarkerSize when every bit of side is allowed,
        /// otherwise 0, which turns off the edges and corners that resize that axis.
        /// </summary>
        private int GetMarkerSize(BoundsSpecified specified, BoundsSpecified side)
        {
            if ((specified & side) != side)
                return 0;

            return MarkerSize;
        }

        /// <summary>
        /// Half-open interval: the minimum is included and the maximum is not.
        /// </summary>
        private static bool IsInRange(int value, int inclusiveMin, int exclusiveMax)
        {
            return (value >= inclusiveMin && value < exclusiveMax);
        }

        /// <summary>
        /// Classifies a screen point against the frame's screen rectangle, widened by one pixel on
        /// the right and bottom so points on those coordinates count. Corners are tested before
        /// edges and edges before the interior, so overlapping grips resolve to a corner, and Left
        /// beats Right and Top beats Bottom on very small frames. Middle needs X or Y permitted;
        /// otherwise interior points give None.
        /// </summary>
        private TrackerHit HitTest(Point p, Rectangle frect, BoundsSpecified specified)
        {
            int mWidth  = GetMarkerSize(specified, BoundsSpecified.Width);
            int mHeight = GetMarkerSize(specified, BoundsSpecified.Height);

            Rectangle rect = ConvertMatrixToScreen(frect, _outline);
            int left   = rect.X;
            int top    = rect.Y;
            int right  = rect.Right + 1;
            int bottom = rect.Bottom + 1;

            // With MarkerSize 5 and left=100, this grip covers x from 100 to 104, and likewise 5
            // pixels down from the top.
            if (IsInRange(p.X, left, left + mWidth) && IsInRange(p.Y, top, top + mHeight))                  // Левый верхний угол
                return TrackerHit.TopLeft;

            if (IsInRange(p.X, right - mWidth, right) && IsInRange(p.Y, top, top + mHeight))                // Правый верхний угол
                return TrackerHit.TopRight;

            if (IsInRange(p.X, left, left + mWidth) && IsInRange(p.Y, bottom - mHeight, bottom))            // Левый нижний угол
                return TrackerHit.BottomLeft;

            if (IsInRange(p.X, right - mWidth, right) && IsInRange(p.Y, bottom - mHeight, bottom))          // Правый нижний угол
                return TrackerHit.BottomRight;

            // The side grips span the whole height, but any point already claimed by a corner test
            // above never reaches this check.
            if (IsInRange(p.X, left, left + mWidth) && IsInRange(p.Y, top, bottom))            // Левая сторона
                return TrackerHit.Left;

            if (IsInRange(p.X, right - mWidth, right) && IsInRange(p.Y, top, bottom))          // Правая сторона
                return TrackerHit.Right;

            if (IsInRange(p.X, left, right) && IsInRange(p.Y, top, top + mHeight))             // Верхняя сторона
                return TrackerHit.Top;

            if (IsInRange(p.X, left, right) && IsInRange(p.Y, bottom - mHeight, bottom))       // Нижняя сторона
                return TrackerHit.Bottom;

            // The interior also includes the grip bands, but those were claimed by the earlier
            // tests whenever the grip size on that axis is non-zero.
            if (IsInRange(p.X, left, right) && IsInRange(p.Y, top, bottom) &&
                (specified & BoundsSpecified.Location) != 0)                        // Внутри
                return TrackerHit.Middle;

            return TrackerHit.None;
        }

        /// <summary>
        /// Maps the grabbed part to the matching resize cursor. None and any other value get the
        /// default cursor.
        /// </summary>
        private static Cursor GetCursor(TrackerHit hit)
        {
            Cursor cur;

            switch (hit)
            {
                case TrackerHit.Middle:
                    cur = Cursors.SizeAll;
                    break;
                case TrackerHit.Left:
                case TrackerHit.Right:
                    cur = Cursors.SizeWE;
                    break;
                case TrackerHit.Top:
                case TrackerHit.Bottom:
                    cur = Cursors.SizeNS;
                    break;
                case TrackerHit.TopLeft:
                case TrackerHit.BottomRight:
                    cur = Cursors.SizeNWSE;
                    break;
                case TrackerHit.TopRight:
                case TrackerHit.BottomLeft:
                    cur = Cursors.SizeNESW;
                    break;
                default:
                    cur = Cursors.Default;
                    break;
            }

            return cur;
        }

        #endregion
    }
}
