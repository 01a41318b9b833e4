/*
 * Models one rectangular frame drawn over an image: its bounds, pen and fill settings, visibility
 * and lock state, plus events that report changes. Bounds changes from the Location, Size, MinSize
 * and Ratio setters, SetBounds and SetBoundsUnconstrained all end in SetBoundsCore, which stores
 * the new rectangle and then raises LocationChanged and SizeChanged. The constrained path first
 * runs ApplyBoundsConstraints, which applies Ratio, RangeRect and MinSize in that order. RangeRect
 * depends on ParentImage, so the same frame is clipped differently once a collection attaches it
 * to an image. Painting is handed to Paint subscribers through the internal RaisePaintEvent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dalledor.Verify;
using System.Globalization;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Представляет элемент дизайна графического интерфейса пользователя.
    /// </summary>
    /// <version version="5.0.2">
    /// <para>Изменения в версии 5.0.2</para>
    /// <para>Добавлены события изменения свойств 
    /// (<see cref="Location">Location</see> и т.д.).</para>
    /// </version>
    public class Frame : ICloneable
    {
        /// <summary>
        /// Свойство <see cref="Location"/> изменилось.
        /// </summary>
        public event EventHandler LocationChanged;

        /// <summary>
        /// Свойство <see cref="Size"/> изменилось.
        /// </summary>
        public event EventHandler SizeChanged;

        /// <summary>
        /// Свойство <see cref="Visible"/> изменилось.
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// Происходит при перерисовке рамки.
        /// </summary>
        public event EventHandler<PaintEventArgs> Paint;

        /// <summary>
        /// Bounds live in four separate fields written only by SetBoundsCore, so Location, Size and
        /// Rect are always rebuilt from them.
        /// </summary>
        private int _x, _y;
        private int _width, _height;
        /// <summary>
        /// New frames start visible.
        /// </summary>
        private bool _visible = true;
        /// <summary>
        /// Width divided by height; zero means no ratio is enforced, because ApplyBoundsConstraints
        /// only reshapes when it is positive.
        /// </summary>
        private double _ratio;

        /// <summary>
        /// Empty means no limit for both fields: an empty minimum skips the minimum-size step, and
        /// an empty stored range makes RangeRect fall back to the parent's range alone.
        /// </summary>
        private Size _minSize = Size.Empty;
        private Rectangle _rangeRect = Rectangle.Empty;

        /// <summary>
        /// Видимо? — <b>true</b> — видимый, иначе — <b>false</b>.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                // Assigning the current value returns early, so VisibleChanged fires only on a
                // real change.
                if (value == _visible)
                    return;

                _visible = value;
                if (VisibleChanged != null)
                    VisibleChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Нужна ли пользовательская перрисовка фрейма? 
        /// <para>Если <b>true</b>, фрейм отрисуется с помощью событие <see cref="Paint"/>
        /// </para>
        /// </summary>
        public bool UserPaint { get; set; }

        /// <summary>
        /// Произвольный текст, присваеваемый фрейму. 
        /// <para>Для отображения текста необходимо присвоить знаечение 
        /// <see cref="ShowCoords"/>, отличное от <see cref="BoundsSpecified.None"/>
        /// </para>
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Позиция рамки.
        /// </summary>
        public Point Location
        {
            get
            {
                return new Point(_x, _y);
            }
            set
            {
                // Only X and Y are marked, so with a positive Ratio neither Width nor Height is
                // specified and the ratio step leaves the size as it is.
                SetBounds(value.X, value.Y, _width, _height,
                    BoundsSpecified.Location);
            }
        }

        /// <summary>
        /// Размер рамки.
        /// </summary>
        public Size Size
        {
            get
            {
                return new Size(_width, _height);
            }
            set
            {
                // With BoundsSpecified.Size and a positive Ratio the Width bit wins in
                // ApplyBoundsConstraints, so the height passed here is replaced by width divided
                // by Ratio.
                SetBounds(_x, _y, value.Width, value.Height,
                    BoundsSpecified.Size);
            }
        }

        /// <summary>
        /// Минимальный размер рамки.
        /// <para>Установка значения, отличного от <see cref="System.Drawing.Size.Empty"/> 
        /// активирует ограничение на минимальный размер рамки</para>
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Ширина меньше нуля (0)
        /// <para>-или-</para>
        /// <para>Высота меньше нуля (0)</para>
        /// </exception>
        public Size MinSize
        {
            get { return _minSize; }
            set
            {
                Argument.IsNotNegative(value.Width, "MinSize.Width");
                Argument.IsNotNegative(value.Height, "MinSize.Height");

                // Validation runs first; an unchanged value then returns without touching the
                // bounds.
                if (_minSize == value)
                    return;
                
                _minSize = value;

                // Only the dimensions now below the new minimum are marked and grown; for example
                // a 40x10 frame given a 20x20 minimum gets just its height raised to 20.
                BoundsSpecified specified = BoundsSpecified.None;

                Size size = this.Size;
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
                // The zero X and Y are ignored because specified never contains X or Y here, so
                // GetBoundsValue keeps the current location.
                if (specified != BoundsSpecified.None)
                    this.SetBounds(0, 0, size.Width, size.Height, specified);
            }
        }

        /// <summary>
        /// Возвращает размер и положение рамки.
        /// </summary>
        public Rectangle Rect 
        {
            get { return new Rectangle(Location, Size); }
        }        

        /// <summary>
        /// Толщина линии рамки.
        /// </summary>
        public int LineWidth
        {
            // There is no setter, so the line width can be set only in the constructor.
            get;
        }

        /// <summary>
        /// Возвращает или задаёт цвет рамки.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Возвращает или задаёт расположение рамки.
        /// </summary>
        public FrameOutline Outline { get; set; }

        /// <summary>
        /// Возвращает или задает свойства, которые были определены.(см. <see cref="BoundsSpecified"/>)
        /// <para>Используется при создании рамки с помощью перетаскивания мыши.</para>
        /// </summary>
        public BoundsSpecified Specified { get; set; }

        /// <summary>
        /// Задает стиль линии рамки. Длину сегментов в пунктирных линиях.
        /// </summary>
        public DashStyle DashStyle { get; set; }

        /// <summary>
        /// Возвращает или задаёт кисть, которой рисуется фон рамки.
        /// </summary>
        public Brush Brush { get; set; }

        /// <summary>
        /// Возвращает или задаёт значение, указывающее, заблокирован ли пользователем фрейм
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Возвращает или задает, следует ли отображать координаты рамки.
        /// </summary>
        public BoundsSpecified ShowCoords { get; set; }

        /// <summary>
        /// Окно в пределах которого можно изменять размер рамки
        /// </summary>
        public Rectangle RangeRect 
        {
            get
            {
                // The parent's range depends on its FramePixel: the client rectangle for Screen,
                // MatrixRect for Matrix, and empty for any other value or when the frame has no
                // parent.
                Rectangle range = Rectangle.Empty;
                if (ParentImage != null)
                {
                    switch (ParentImage.FramePixel)
                    {
                        case FramePixel.Screen:
                            range = ParentImage.ClientRectangle;
                            break;
                        case FramePixel.Matrix:
                            range = ParentImage.MatrixRect;
                            break;
                    }
                }
                // With no stored range the parent's range is returned as is; otherwise both are
                // intersected, e.g. a stored 0,0,500,500 under a 320x240 client area yields
                // 0,0,320,240.
                if (_rangeRect.IsEmpty)
                    return range;

                // Intersect works on a copy, so the stored user range keeps the value that was set.
                Rectangle result = _rangeRect;
                if (!range.IsEmpty)
                    result.Intersect(range);
                return result;
            }
            set
            {
                _rangeRect = value;
            }
        }

        /// <summary>
        /// Возвращает или задает соотношение ширины и высоты рамки
        /// </summary>
        public double Ratio
        {
            get { return _ratio; }
            set
            {
                // The value is passed to Argument.IsNotNegative before anything is stored.
                Argument.IsNotNegative(value, "value");
                if (_ratio == value)
                    return;

                _ratio = value;

                // A positive ratio reshapes the current bounds at once: BoundsSpecified.All
                // includes Width, so the height is recomputed from the width, e.g. width 300 with
                // Ratio 1.5 gives height 200; setting zero only stores it and keeps the size.
                if (value > 0)
                    SetBoundsCore(_x, _y, _width, _height, BoundsSpecified.All, true);
            }
        }

        /// <summary>
        /// Свойство используется для хранения произвольного значения - объекта рамки.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// FrameCollection sets this when the frame is inserted and clears it on removal; RangeRect
        /// reads it.
        /// </summary>
        internal FrameImage ParentImage { get; set; }

        public Frame(Rectangle rect, Color color, int lineWidth, 
            DashStyle dashStyle, Brush brush, BoundsSpecified showCoords, BoundsSpecified specified)
        {
            Color = color; LineWidth = lineWidth; DashStyle = dashStyle;
            Brush = brush;
            ShowCoords = showCoords;
            Specified = specified;
            // Ratio is zero when SetBounds runs below, so the initial rectangle is not reshaped.
            _ratio = 0;

            // All fields start at zero, so a 0,0,0,0 rectangle changes nothing and raises no
            // events; any other rectangle is stored unchanged because MinSize, Ratio and RangeRect
            // are all empty at this point.
            SetBounds(rect.X, rect.Y, rect.Width, rect.Height, BoundsSpecified.All);
            Outline = FrameOutline.In;
        }

        /// <summary>
        /// Chains to the main constructor without a brush; the shorter overloads below fill in
        /// light green, width 1, a solid line, no coordinates and all bounds specified.
        /// </summary>
        public Frame(Rectangle rect, Color color, int lineWidth = 1, 
            DashStyle dashStyle = DashStyle.Solid, 
            BoundsSpecified showCoords = BoundsSpecified.None,
            BoundsSpecified specified = BoundsSpecified.All)
            : this(rect, color, lineWidth, dashStyle, null, showCoords, specified)
        {
        }

        public Frame(Rectangle rect) 
            : this(rect, Color.LightGreen, 1, DashStyle.Solid, BoundsSpecified.None, 
            BoundsSpecified.All)
        {
        }

        public Frame(int x, int y, int width, int height) 
            : this(new Rectangle(x, y, width, height), Color.LightGreen, 1, 
            DashStyle.Solid, BoundsSpecified.None, BoundsSpecified.All)
        {
        }

        public Frame(int x, int y, int width, int height, BoundsSpecified showCoords) 
            : this(new Rectangle(x, y, width, height), Color.LightGreen, 1, 
            DashStyle.Solid, showCoords, BoundsSpecified.All)
        {
        }

        public Frame(int x, int y, int width, int height, Color color) 
            : this(new Rectangle(x, y, width, height), color, 1, 
            DashStyle.Solid, BoundsSpecified.None, BoundsSpecified.All)
        {
        }

        public Frame(int x, int y, int width, int height, Color color, Brush brush, BoundsSpecified showCoords) 
            : this(new Rectangle(x, y, width, height), color, 1, DashStyle.Solid, brush, showCoords, 
            BoundsSpecified.All)
        {
        }

        public Frame(int x, int y, int width, int height, Color color, BoundsSpecified showCoords) 
            : this(new Rectangle(x, y, width, height), color, 1, DashStyle.Solid, showCoords, 
            BoundsSpecified.All)
        {
        }

        /// <summary>
        /// Returns the new value only if its bit is present in specified, e.g. with specified equal
        /// to Location a Width request keeps the current width.
        /// </summary>
        static int GetBoundsValue(int current, int value, BoundsSpecified requested, BoundsSpecified specified)
        {
            if ((specified & requested) != 0)
                return value;
            else
                return current;
        }

        public void SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
        {
            x = GetBoundsValue(_x, x, BoundsSpecified.X, specified);
            y = GetBoundsValue(_y, y, BoundsSpecified.Y, specified);
            width = GetBoundsValue(_width, width, BoundsSpecified.Width, specified);
            height = GetBoundsValue(_height, height, BoundsSpecified.Height, specified);
            // Nothing is stored and no event is raised when the merged bounds equal the current
            // ones, so a call that only repeats the current bounds never re-applies the
            // constraints.
            if (x != _x || y != _y || width != _width || height != _height)
                SetBoundsCore(x, y, width, height, specified, true);
        }

        /// <summary>
        /// Same merge as SetBounds but without ApplyBoundsConstraints, so ratio, range and minimum
        /// size are not enforced; FrameImage uses it while dragging and calls SetBounds on mouse
        /// release.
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

        private void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified, 
            bool applyConstraints)
        {
            var rect = applyConstraints ? ApplyBoundsConstraints(x, y, width, height, specified)
                : new Rectangle(x, y, width, height);

            // Both flags are taken from the constrained rectangle, and all fields are written
            // before either event fires, so a LocationChanged handler already sees the new size.
            bool locationChanged = rect.X != _x || rect.Y != _y;
            bool sizeChanged = rect.Width != _width || rect.Height != _height;

            if (locationChanged)
            {
                _x = rect.X;
                _y = rect.Y;
            }
            if (sizeChanged)
            {
                _width = rect.Width;
                _height = rect.Height;
            }
            // When both parts change, LocationChanged is raised before SizeChanged.
            if (locationChanged)
                if (LocationChanged != null)
                    LocationChanged(this, EventArgs.Empty);
            if (sizeChanged)
                if (SizeChanged != null)
                    SizeChanged(this, EventArgs.Empty);
        }

        internal Rectangle ApplyBoundsConstraints(int x, int y, int width, int height, 
            BoundsSpecified specified)
        {
            var minSize = MinSize;

            // The dependent side is derived from the specified one, Width winning when both are
            // specified: width 160 at ratio 4/3 gives height 120, and with only Height specified a
            // height of 90 gives width 120.
            if (_ratio > 0)
            {
                if ((specified & BoundsSpecified.Width) != 0)
                    height = (int)Math.Round(width / _ratio);
                else if ((specified & BoundsSpecified.Height) != 0)
                    width = (int)Math.Round(height * _ratio);

                minSize = new Size(Math.Max(minSize.Width, width), Math.Max(minSize.Height, height));
            }

            // The rectangle is clipped to RangeRect; Rectangle.Intersect leaves it empty when the
            // two do not overlap.
            Rectangle rect = new Rectangle(x, y, width, height);
            if (!RangeRect.IsEmpty)
                rect.Intersect(RangeRect);

            if (!minSize.IsEmpty)
            {
                // A rectangle narrower than MinSize is widened to it, first shifted left if it
                // would pass the range's right edge: with range right 100, minimum width 30 and a
                // clipped rectangle at x 90 width 10, x becomes 70 and width 30.
                if (rect.Width < this.MinSize.Width)
                {
                    if (!RangeRect.IsEmpty)
                    {
                        if (rect.X + this.MinSize.Width > RangeRect.Right)
                            rect.X = RangeRect.Right - this.MinSize.Width;
                    }
                    rect.Width = this.MinSize.Width;
                }
                // The same adjustment vertically, using the range's bottom edge.
                if (rect.Height < this.MinSize.Height)
                {
                    if (!RangeRect.IsEmpty)
                    {
                        if (rect.Y + this.MinSize.Height > RangeRect.Bottom)
                            rect.Y = RangeRect.Bottom - this.MinSize.Height;
                    }
                    rect.Height = this.MinSize.Height;
                }
            }
            return rect;
        }

        /// <summary>
        /// Derived classes can override this to paint, calling the base to keep raising Paint.
        /// </summary>
        protected virtual void OnPaint(PaintEventArgs args)
        {
            if (Paint != null)
                Paint(this, args);
        }

        /// <summary>
        /// Возвращает строку, содержащую размер и положение рамки.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture, "{0}, Outline{1}, Locked={2}",
                Rect, Outline, Locked);
        }

        #region ICloneable Members

        public object Clone()
        {
            // Shallow copy: the clone shares the Brush, Tag and ParentImage references and keeps
            // the same event subscribers, since field-like events are copied as fields.
            return MemberwiseClone();
        }

        #endregion

        /// <summary>
        /// Lets code in this assembly reach the protected OnPaint.
        /// </summary>
        internal void RaisePaintEvent(PaintEventArgs args)
        {
            OnPaint(args);
        }

        internal Pen CreatePen()
        {
            // A new Pen is created on every call, so the caller owns it and must dispose it.
            return new Pen(Color, LineWidth) { DashStyle = DashStyle };
        }
    }
}
