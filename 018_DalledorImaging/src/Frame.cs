using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dalledor.Framework;

namespace Dalledor.Imaging
{
    using Math = System.Math;
    /// <summary>
    /// Rectangular frame (X, Y, Width, Height). Coords and size can have different datum (Screen and Matrix).
    /// </summary>
    public class Frame : ICloneable
    {
        private int _x;
        private int _y;
        private int _width;
        private int _height;
        /// <summary>
        /// Frames start visible; only a real change raises VisibleChanged.
        /// </summary>
        private bool _visible;
        private double _ratio;
        private Size _minSize;
        private Rectangle _rangeRect;

        /// <summary>
        /// Occurs when the component is moved.
        /// </summary>
        public event EventHandler LocationChanged;

        /// <summary>
        /// Occurs when the component is resized.
        /// </summary>
        public event EventHandler SizeChanged;

        /// <summary>
        /// Occurs when the value of the <see cref="Visible"/> property changes.
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// Occurs when frame paint.
        /// </summary>
        public event EventHandler<PaintEventArgs> Paint;

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether frame is visible.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value == _visible)
                    return;

                _visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether paint event is raised and UserPaint is called.
        /// </summary>
        public bool UserPaint { get; set; }

        /// <summary>
        /// Gets or sets the comment (limited text) for frame.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public Point Location
        {
            get { return new Point(_x, _y); }
            set { SetBounds(value.X, value.Y, _width, _height, BoundsSpecified.Location); }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        public Size Size
        {
            get { return new Size(_width, _height); }
            set { SetBounds(_x, _y, value.Width, value.Height, BoundsSpecified.Size); }
        }

        /// <summary>
        /// Gets or sets the minimum size.
        /// </summary>
        public Size MinSize
        {
            get { return _minSize; }
            set
            {
                Verify.Argument.IsNotNegative(value.Width, "MinSize.Width");
                Verify.Argument.IsNotNegative(value.Height, "MinSize.Height");

                // Raising the minimum grows a smaller frame right away; lowering it leaves the
                // size alone.
                if (_minSize != value)
                {
                    _minSize = value;

                    BoundsSpecified specified = BoundsSpecified.None;
                    Size size = Size;
                    if (size.Width < _minSize.Width)
                    {
                        size.Width = _minSize.Width;
                        specified |= BoundsSpecified.Width;
                    }
                    if (size.Height < _minSize.Height)
                    {
                        size.Height = _minSize.Height;
                        specified |= BoundsSpecified.Height;
                    }

                    // Only the grown sides are flagged, so the zero location passed here is
                    // ignored and the frame stays in place.
                    if (specified != BoundsSpecified.None)
                        SetBounds(0, 0, size.Width, size.Height, specified);
                }
            }
        }

        /// <summary>
        /// Gets the rectangle (location and size).
        /// </summary>
        public Rectangle Rect { get { return new Rectangle(Location, Size); } }

        /// <summary>
        /// Gets the width of the frame line.
        /// </summary>
        public int LineWidth { get; }

        /// <summary>
        /// Gets the color of the frame line.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets the outline of the frame line.
        /// </summary>
        public FrameOutline Outline { get; set; }

        /// <summary>
        /// Gets the bit mask indicating whether location or size is specified.
        /// </summary>
        public BoundsSpecified Specified { get; set; }
        
        /// <summary>
        /// Gets the dash style of the frame line.
        /// </summary>
        public DashStyle DashStyle { get; set; }

        /// <summary>
        /// Gets the brash to fill the frame.
        /// </summary>
        public Brush Brush { get; set; }

        /// <summary>
        /// Indicates frame is locked. Locked frame cannot be moved or resized.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Gets the flag indicating showing coordinates.
        /// </summary>
        public BoundsSpecified ShowCoords { get; set; }

        /// <summary>
        /// Determines maximum range for frame (x, y, width and height). If <see cref="Rectangle.Empty"/> then ParentImage.
        /// MatrixRect or ParentImage.ClientRectangle is used (depends on <see cref="FramePixel"/>).
        /// </summary>
        public Rectangle RangeRect
        {
            get
            {
                Rectangle rangeRect = Rectangle.Empty;
                if (ParentImage != null)
                {
                    switch (ParentImage.FramePixel)
                    {
                        case FramePixel.Screen:
                            rangeRect = ParentImage.ClientRectangle;
                            break;

                        case FramePixel.Matrix:
                            rangeRect = ParentImage.MatrixRect;
                            break;
                    }
                }

                // An empty explicit range means no extra limit, only the parent's area.
                if (_rangeRect.IsEmpty)
                    return rangeRect;

                Rectangle result = _rangeRect;
                if (!rangeRect.IsEmpty)
                    result.Intersect(rangeRect);

                return result;
            }

            set { _rangeRect = value; }
        }

        /// <summary>
        /// Controls the aspect ratio for Frame, according to tho width/height which can therefore be larger than the image.
        /// The frame can only be resized by one of its angle anchors now.
        /// </summary>
        public double Ratio
        {
            get { return _ratio; }

            set
            {
                Verify.Argument.IsNotNegative(value, "value");
                if (_ratio != value)
                {
                    _ratio = value;
                    // Setting a positive ratio refits the current bounds at once; setting zero
                    // turns the ratio off without changing the size.
                    if (value > 0)
                        SetBoundsCore(_x, _y, _width, _height, BoundsSpecified.All, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets user data associated with in-process instance of this class.
        /// It is not serialized.
        /// </summary>
        public object Tag { get; set; }

        internal FrameImage ParentImage { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="rect">The <see cref="Rectangle"/>.</param>
        /// <param name="color">The <see cref="Color"/>.</param>
        /// <param name="lineWidth">The line width.</param>
        /// <param name="dashStyle">The <see cref="DashStyle"/>.</param>
        /// <param name="brush">The <see cref="Brush"/>.</param>
        /// <param name="showCoords">Bit mask indicating which coordination is shown.</param>
        /// <param name="specified">Bit mask indicating bounds values for coords and size may be the same at fields, after serialization and deserialization.</param>
        public Frame(Rectangle rect, Color color, int lineWidth, DashStyle dashStyle, Brush brush, BoundsSpecified showCoords, BoundsSpecified specified)
        {
            // The fields are set before SetBounds so that constraints and events see a complete
            // frame.
            _visible = true;
            MinSize = Size.Empty;
            RangeRect = Rectangle.Empty;
            Locked = false;

            Color = color;
            LineWidth = lineWidth;
            DashStyle = dashStyle;
            Brush = brush;
            ShowCoords = showCoords;
            Specified = specified;
            _ratio = 0.0;

            SetBounds(rect.X, rect.Y, rect.Width, rect.Height, BoundsSpecified.All);

            // Outline is set after the bounds, so the constructor always ends with the inner
            // outline.
            Outline = FrameOutline.In;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="rect">The <see cref="Rectangle"/>.</param>
        /// <param name="color">The <see cref="Color"/>.</param>
        /// <param name="lineWidth">The line width.</param>
        /// <param name="dashStyle">The <see cref="DashStyle"/>.</param>
        /// <param name="showCoords">Bit mask indicating which coordination is shown.</param>
        /// <param name="specified">Bit mask indicating bounds values for coords and size may be the same at fields, after serialization and deserialization.</param>
        public Frame(Rectangle rect, Color color, int lineWidth = 1, DashStyle dashStyle = DashStyle.Solid, BoundsSpecified showCoords = BoundsSpecified.None, BoundsSpecified specified = BoundsSpecified.All) :
            this(rect, color, lineWidth, dashStyle, null, showCoords, specified)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="rect">The <see cref="Rectangle"/>.</param>
        public Frame(Rectangle rect) :
            this(rect, Color.LightGreen, 1, DashStyle.Solid, BoundsSpecified.None, BoundsSpecified.All)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="x">The X coordinate.</param>
        /// <param name="y">The Y coordinate.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public Frame(int x, int y, int width, int height) :
            this(new Rectangle(x, y, width, height), Color.LightGreen, 1, DashStyle.Solid, BoundsSpecified.None, BoundsSpecified.All)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="x">The X coordinate.</param>
        /// <param name="y">The Y coordinate.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="showCoords">Bit mask indicating which coordination is shown.</param>
        public Frame(int x, int y, int width, int height, BoundsSpecified showCoords) :
            this(new Rectangle(x, y, width, height), Color.LightGreen, 1, DashStyle.Solid, showCoords, BoundsSpecified.All)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="x">The X coordinate.</param>
        /// <param name="y">The Y coordinate.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="color">The <see cref="Color"/>.</param>
        public Frame(int x, int y, int width, int height, Color color) :
            this(new Rectangle(x, y, width, height), color, 1, DashStyle.Solid, BoundsSpecified.None, BoundsSpecified.All)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="x">The X coordinate.</param>
        /// <param name="y">The Y coordinate.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="color">The <see cref="Color"/>.</param>
        /// <param name="brush">The <see cref="Brush"/>.</param>
        /// <param name="showCoords">Bit mask indicating which coordination is shown.</param>
        public Frame(int x, int y, int width, int height, Color color, Brush brush, BoundsSpecified showCoords) :
            this(new Rectangle(x, y, width, height), color, 1, DashStyle.Solid, brush, showCoords, BoundsSpecified.All)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="x">The X coordinate.</param>
        /// <param name="y">The Y coordinate.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="color">The <see cref="Color"/>.</param>
        /// <param name="showCoords">Bit mask indicating which coordination is shown.</param>
        public Frame(int x, int y, int width, int height, Color color, BoundsSpecified showCoords) :
            this(new Rectangle(x, y, width, height), color, 1, DashStyle.Solid, showCoords, BoundsSpecified.All)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Keeps the current value for any bound not flagged in specified.
        /// </summary>
        private static int GetBoundsValue(int current, int value, BoundsSpecified requested, BoundsSpecified specified)
        {
            return (specified & requested) == 0 ? current : value;
        }

        /// <summary>
        /// Sets the specified bounds of the rectangle.
        /// </summary>
        public void SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
        {
            x = GetBoundsValue(_x, x, BoundsSpecified.X, specified);
            y = GetBoundsValue(_y, y, BoundsSpecified.Y, specified);
            width = GetBoundsValue(_width, width, BoundsSpecified.Width, specified);
            height = GetBoundsValue(_height, height, BoundsSpecified.Height, specified);

            // No constraint pass and no events run when nothing would change.
            if (x != _x || y != _y || width != _width || height != _height)
                SetBoundsCore(x, y, width, height, specified, true);
        }

        /// <summary>
        /// Skips ratio, range and minimum-size rules; used inside the assembly where bounds are set
        /// directly.
        /// </summary>
        internal void SetBoundsUnconstrained(int x, int y, int width, int height, BoundsSpecified specified)
        {
            x = GetBoundsValue(_x, x, BoundsSpecified.X, specified);
            y = GetBoundsValue(_y, y, BoundsSpecified.Y, specified);
            width = GetBoundsValue(_width, width, BoundsSpecified.Width, specified);
            height = GetBoundsValue(_height, height, BoundsSpecified.Height, specified);

            if (x != _x || y != _y || width != _width || height != _height)
                SetBoundsCore(x, y, width, height, specified, false);
        }

        private void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified, bool applyConstraints)
        {
            Rectangle finalRect = applyConstraints ? ApplyBoundsConstraints(x, y, width, height, specified) : new Rectangle(x, y, width, height);

            bool sizeChanged = (finalRect.Width != _width || finalRect.Height != _height);
            bool locationChanged = (finalRect.X != _x || finalRect.Y != _y);

            // Update both location and size before raising any of the events.
            if (locationChanged)
            {
                _x = finalRect.X;
                _y = finalRect.Y;
            }

            if (sizeChanged)
            {
                _width = finalRect.Width;
                _height = finalRect.Height;
            }

            if (locationChanged)
                LocationChanged?.Invoke(this, EventArgs.Empty);

            if (sizeChanged)
                SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        internal Rectangle ApplyBoundsConstraints(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // With a ratio, the side not being set is derived from the one that is; width wins
            // when both are flagged. Example: ratio 1.5, width 30 gives height 20.
            Size scaledMinSize = MinSize;

            if (_ratio > 0.0)
            {
                if ((specified & BoundsSpecified.Width) != 0)
                    height = (int)Math.Round(width / _ratio);
                else if ((specified & BoundsSpecified.Height) != 0)
                    width = (int)Math.Round(height * _ratio);

                // The derived size also acts as a floor here, so clipping to the range cannot
                // break the ratio by shrinking one side.
                scaledMinSize = new Size(Math.Max(scaledMinSize.Width, width), Math.Max(scaledMinSize.Height, height));
            }

            Rectangle rect = new Rectangle(x, y, width, height);
            // Clipping to the range happens before the minimum-size step, so a clipped frame can
            // then grow back.
            if (!RangeRect.IsEmpty)
                rect.Intersect(RangeRect);

            if (!scaledMinSize.IsEmpty)
            {
                // The check compares with the ratio-scaled size, which equals MinSize without a ratio.
                if (rect.Width < scaledMinSize.Width)
                {
                    if (!RangeRect.IsEmpty)
                    {
                        // A frame near the right or bottom limit is moved back so the minimum size
                        // still fits in the range.
                        if (rect.X + scaledMinSize.Width > RangeRect.Right)
                            rect.X = RangeRect.Right - scaledMinSize.Width;
                    }
                    rect.Width = scaledMinSize.Width;
                }

                if (rect.Height < scaledMinSize.Height)
                {
                    if (!RangeRect.IsEmpty)
                    {
                        if (rect.Y + scaledMinSize.Height > RangeRect.Bottom)
                            rect.Y = RangeRect.Bottom - scaledMinSize.Height;
                    }
                    rect.Height = scaledMinSize.Height;
                }
            }

            return rect;
        }

        /// <summary>
        /// Handles the Paint event.
        /// </summary>
        protected virtual void OnPaint(PaintEventArgs args)
        {
            Paint?.Invoke(this, args);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, Outline{1}, Locked={2}", Rect, Outline, Locked);
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates new <see cref="Frame"/> with the same bounds, outline and locking.
        /// </summary>
        public object Clone()
        {
            // A shallow copy: Brush, Tag and the event subscribers are shared with the original.
            return MemberwiseClone();
        }
        #endregion

        internal void RaisePaintEvent(PaintEventArgs args)
        {
            OnPaint(args);
        }

        internal Pen CreatePen()
        {
            // The caller owns the new pen and must dispose it.
            return new Pen(Color, LineWidth) { DashStyle = DashStyle };
        }
    }
}
