/*
 * Gives System.Drawing geometry, bitmaps and fonts the IScalable form used across Scalable. The
 * Drawing factories handle Point, Size and Rectangle and their F variants. An Empty value or a
 * zero valueDpi maps to the shared default instance; otherwise the factory picks a
 * DefaultDpi-based wrapper or one that keeps its own dpi, or composes the value from component
 * scalables all read at the same dpi. The top-level Value, Add and Multiply overloads forward to
 * those factories, or to the generic combinators with the delegates in Drawing.Ops. Bitmaps and
 * fonts go through CachedScalable, so each is rescaled once per dpi and then reused.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Versioning;

namespace Dalledor.Layout;

public static partial class Scalable
{
    /// <summary>
    /// There is no Empty shortcut here: a null bitmap throws. Every non-null bitmap gets a new
    /// cache whose DefaultDpi entry is the bitmap passed in.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static IScalable<Bitmap> Value(Bitmap bitmap)
    {
        if (bitmap == null)
            throw new ArgumentNullException(nameof(bitmap));

        return new Drawing.BitmapValue(bitmap);
    }

    /// <summary>
    /// A null font throws. A non-null font gets its own cache, so its size is rescaled once for
    /// each dpi requested.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static IScalable<Font> Value(Font font)
    {
        if (font == null)
            throw new ArgumentNullException(nameof(font));

        return new Drawing.FontValue(font);
    }

    public static IScalable<Point> Value(Point value)
    {
        return Drawing.Point(value);
    }

    public static IScalable<Point> Value(Point value, int valueDpi)
    {
        return Drawing.Point(value, valueDpi);
    }

    /// <summary>
    /// A null offset returns the point scalable itself. A null point with a non-null offset goes
    /// through FromAggregate, which returns the default instance, so the offset is dropped.
    /// Otherwise each dpi computes point + size, for example (5, 5) + (3, 2) = (8, 7).
    /// </summary>
    public static IScalable<Point> Add(IScalable<Point>? scalable1, IScalable<Size>? scalable2)
    {
        return scalable2 == null ? scalable1 ?? DefaultImpl<Point>.Instance
                                 : FromAggregate<Point, Size>(scalable1, scalable2, Drawing.Ops.ForPoint.AddSize);
    }

    public static IScalable<Size> Value(Size value)
    {
        return Drawing.Size(value);
    }

    public static IScalable<Size> Value(Size value, int valueDpi)
    {
        return Drawing.Size(value, valueDpi);
    }

    /// <summary>
    /// Null operands are absorbed by FromBinaryCommutative. Two sizes add component-wise after
    /// scaling, for example (3, 4) + (1, 2) = (4, 6).
    /// </summary>
    public static IScalable<Size> Add(IScalable<Size>? scalable1, IScalable<Size>? scalable2)
    {
        return FromBinaryCommutative(scalable1, scalable2, Drawing.Ops.ForSize.Add);
    }

    public static IScalable<Size> Add(params IScalable<Size>?[] scalables)
    {
        return FromAggregate(scalables, Drawing.Ops.ForSize.Add);
    }

    /// <summary>
    /// A multiplier of 1 returns the input as is. Other factors, including 0, build a node that
    /// multiplies both dimensions after scaling: a size that scales to (10, 4), times 3, gives (30,
    /// 12).
    /// </summary>
    public static IScalable<Size> Multiply(IScalable<Size>? scalable, int multiplier)
    {
        return multiplier == 1 ? scalable ?? DefaultImpl<Size>.Instance
                               : FromAggregate(scalable, multiplier, Drawing.Ops.ForSize.Multiply);
    }

    public static IScalable<Rectangle> Value(Rectangle value)
    {
        return Drawing.Rectangle(value);
    }

    public static IScalable<Rectangle> Value(Rectangle value, int valueDpi)
    {
        return Drawing.Rectangle(value, valueDpi);
    }

    public static IScalable<PointF> Value(PointF value)
    {
        return Drawing.Point(value);
    }

    public static IScalable<PointF> Value(PointF value, int valueDpi)
    {
        return Drawing.Point(value, valueDpi);
    }

    /// <summary>
    /// This follows the same routing as the integer overload. A null point with a non-null offset
    /// again yields the default instance.
    /// </summary>
    public static IScalable<PointF> Add(IScalable<PointF>? scalable1, IScalable<SizeF>? scalable2)
    {
        return scalable2 == null ? scalable1 ?? DefaultImpl<PointF>.Instance
                                 : FromAggregate<PointF, SizeF>(scalable1, scalable2, Drawing.Ops.ForPointF.AddSize);
    }

    public static IScalable<SizeF> Value(SizeF value)
    {
        return Drawing.Size(value);
    }

    public static IScalable<SizeF> Value(SizeF value, int valueDpi)
    {
        return Drawing.Size(value, valueDpi);
    }

    public static IScalable<SizeF> Add(IScalable<SizeF>? scalable1, IScalable<SizeF>? scalable2)
    {
        return FromBinaryCommutative(scalable1, scalable2, Drawing.Ops.ForSizeF.Add);
    }

    public static IScalable<SizeF> Add(params IScalable<SizeF>?[] scalables)
    {
        return FromAggregate(scalables, Drawing.Ops.ForSizeF.Add);
    }

    /// <summary>
    /// The float is compared with == 1, so only an exact 1 skips the multiplication node.
    /// </summary>
    public static IScalable<SizeF> Multiply(IScalable<SizeF>? scalable, float multiplier)
    {
        return multiplier == 1 ? scalable ?? DefaultImpl<SizeF>.Instance
                               : FromAggregate(scalable, multiplier, Drawing.Ops.ForSizeF.Multiply);
    }

    public static IScalable<RectangleF> Value(RectangleF value)
    {
        return Drawing.Rectangle(value);
    }

    public static IScalable<RectangleF> Value(RectangleF value, int valueDpi)
    {
        return Drawing.Rectangle(value, valueDpi);
    }

    public static partial class Drawing
    {
        public static IScalable<Point> Point(Point value)
        {
            // Inside this class, Point binds to the Point method group and System binds to
            // Scalable.System, so the framework type has to be written through global::.
            return value == global::System.Drawing.Point.Empty ? DefaultImpl<Point>.Instance : new ScalablePointValue(value);
        }

        /// <summary>
        /// A valueDpi of 0 is treated like an empty value. DefaultDpi uses the plain wrapper, and
        /// any other dpi keeps valueDpi for rescaling at GetValue.
        /// </summary>
        public static IScalable<Point> Point(Point value, int valueDpi)
        {
            if (value == global::System.Drawing.Point.Empty || valueDpi == 0)
                return DefaultImpl<Point>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalablePointValue(value)
                : new ScalablePointForDpiValue(value, valueDpi);
        }

        /// <summary>
        /// There is no null check here: x and y are stored as given and are first dereferenced when
        /// GetValue runs.
        /// </summary>
        public static IScalable<Point> Point(IScalable<int> x, IScalable<int> y)
        {
            return new ScalablePointFromValues(x, y);
        }

        public static IScalable<Size> Size(Size value)
        {
            return value == global::System.Drawing.Size.Empty ? DefaultImpl<Size>.Instance : new ScalableSizeValue(value);
        }

        public static IScalable<Size> Size(Size value, int valueDpi)
        {
            if (value == global::System.Drawing.Size.Empty || valueDpi == 0)
                return DefaultImpl<Size>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalableSizeValue(value)
                : new ScalableSizeForDpiValue(value, valueDpi);
        }

        /// <summary>
        /// Width and height can come from different sources, such as a system metric and a
        /// constant. Both are read at the dpi passed to GetValue.
        /// </summary>
        public static IScalable<Size> Size(IScalable<int> width, IScalable<int> height)
        {
            return new ScalableSizeFromValues(width, height);
        }

        public static IScalable<Rectangle> Rectangle(Rectangle value)
        {
            return value == global::System.Drawing.Rectangle.Empty ? DefaultImpl<Rectangle>.Instance : new ScalableRectangleValue(value);
        }

        public static IScalable<Rectangle> Rectangle(Rectangle value, int valueDpi)
        {
            if (value == global::System.Drawing.Rectangle.Empty || valueDpi == 0)
                return DefaultImpl<Rectangle>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalableRectangleValue(value)
                : new ScalableRectangleForDpiValue(value, valueDpi);
        }

        /// <summary>
        /// Each of the four components is resolved separately at the same dpi. Nothing is clamped,
        /// so a negative width from a component passes straight into the Rectangle.
        /// </summary>
        public static IScalable<Rectangle> Rectangle(IScalable<int> x, IScalable<int> y, IScalable<int> width, IScalable<int> height)
        {
            return new ScalableRectangleFromValues(x, y, width, height);
        }

        /// <summary>
        /// The location and size scalables are evaluated at the same dpi and joined with the
        /// Rectangle(Point, Size) constructor. Location supplies X and Y, and size supplies Width
        /// and Height.
        /// </summary>
        public static IScalable<Rectangle> Rectangle(IScalable<Point> location, IScalable<Size> size)
        {
            return new ScalableRectangleFromLocationAndSize(location, size);
        }

        /// <summary>
        /// Rectangle.FromLTRB derives the size from the edges. Left 10, top 20, right 110 and
        /// bottom 70 give X 10, Y 20, Width 100, Height 50. Each edge is scaled on its own, so the
        /// size comes from scaled edges rather than from a scaled size.
        /// </summary>
        public static IScalable<Rectangle> RectangleFromLTRB(IScalable<int> left,
                                                             IScalable<int> top,
                                                             IScalable<int> right,
                                                             IScalable<int> bottom)
        {
            return new ScalableRectangleFromLTRB(left, top, right, bottom);
        }

        public static IScalable<PointF> Point(PointF value)
        {
            // No method here is named PointF, so PointF.Empty resolves without global::.
            return value == PointF.Empty ? DefaultImpl<PointF>.Instance : new ScalablePointFValue(value);
        }

        public static IScalable<PointF> Point(PointF value, int valueDpi)
        {
            if (value == PointF.Empty || valueDpi == 0)
                return DefaultImpl<PointF>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalablePointFValue(value)
                : new ScalablePointFForDpiValue(value, valueDpi);
        }

        /// <summary>
        /// This is the float form of the composite point. Its components pair with float scalables
        /// such as Scalable.Value(1.5f).
        /// </summary>
        public static IScalable<PointF> Point(IScalable<float> x, IScalable<float> y)
        {
            return new ScalablePointFFromValues(x, y);
        }

        public static IScalable<SizeF> Size(SizeF value)
        {
            return value == SizeF.Empty ? DefaultImpl<SizeF>.Instance : new ScalableSizeFValue(value);
        }

        public static IScalable<SizeF> Size(SizeF value, int valueDpi)
        {
            if (value == SizeF.Empty || valueDpi == 0)
                return DefaultImpl<SizeF>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalableSizeFValue(value)
                : new ScalableSizeFForDpiValue(value, valueDpi);
        }

        public static IScalable<SizeF> Size(IScalable<float> width, IScalable<float> height)
        {
            return new ScalableSizeFFromValues(width, height);
        }

        /// <summary>
        /// RectangleF equality compares all four fields, so only a rectangle that is entirely zero
        /// maps to the default instance. A zero-size rectangle at a nonzero location gets a
        /// wrapper.
        /// </summary>
        public static IScalable<RectangleF> Rectangle(RectangleF value)
        {
            return value == RectangleF.Empty ? DefaultImpl<RectangleF>.Instance : new ScalableRectangleFValue(value);
        }

        public static IScalable<RectangleF> Rectangle(RectangleF value, int valueDpi)
        {
            if (value == RectangleF.Empty || valueDpi == 0)
                return DefaultImpl<RectangleF>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalableRectangleFValue(value)
                : new ScalableRectangleFForDpiValue(value, valueDpi);
        }

        public static IScalable<RectangleF> Rectangle(IScalable<float> x, IScalable<float> y, IScalable<float> width, IScalable<float> height)
        {
            return new ScalableRectangleFFromValues(x, y, width, height);
        }

        public static IScalable<RectangleF> Rectangle(IScalable<PointF> location, IScalable<SizeF> size)
        {
            return new ScalableRectangleFFromLocationAndSize(location, size);
        }

        public static IScalable<RectangleF> RectangleFromLTRB(IScalable<float> left,
                                                              IScalable<float> top,
                                                              IScalable<float> right,
                                                              IScalable<float> bottom)
        {
            return new ScalableRectangleFFromLTRB(left, top, right, bottom);
        }

        /// <summary>
        /// Each new dpi draws the original, stretched, into a new bitmap whose size is
        /// DpiUtility.Scale of the original width and height. The result stays in the cache, and
        /// the same Bitmap is handed to every later caller for that dpi, so disposing it would
        /// affect those later calls.
        /// </summary>
        [SupportedOSPlatform("windows")]
        internal sealed class BitmapValue : CachedScalable<Bitmap>
        {
            public BitmapValue(Bitmap bitmap)
                : base(bitmap)
            {
            }

            protected override Bitmap Scale(Bitmap original, int dpi)
            {
                int width = DpiUtility.Scale(original.Width, dpi);
                int height = DpiUtility.Scale(original.Height, dpi);

                Bitmap bitmap = new Bitmap(width, height);

                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // Clearing to transparent fixes the background that the stretched image is
                    // composited onto.
                    graphics.Clear(Color.Transparent);

                    var destRect = new Rectangle(0, 0, width, height);

                    // DrawImage with a destination rectangle stretches the whole source to width
                    // by height, using the Graphics object's default interpolation.
                    graphics.DrawImage(original, destRect);

                    // Returning inside the using block still disposes the Graphics, while the
                    // Bitmap it drew on is passed on to the cache.
                    return bitmap;
                }
            }
        }

        /// <summary>
        /// Only the size is rescaled; family and style are copied from the original. Each scaled
        /// Font is created once per dpi and then shared from the cache.
        /// </summary>
        [SupportedOSPlatform("windows")]
        internal sealed class FontValue : CachedScalable<Font>
        {
            public FontValue(Font font)
                : base(font)
            {
            }

            protected override Font Scale(Font original, int dpi)
            {
                // Linear in dpi: a 9 pt font at 144 dpi becomes 9 * 144 / 96 = 13.5. The float
                // overload does not round, so the fraction is kept.
                float size = DpiUtility.Scale(original.Size, dpi);

                // The three-argument constructor uses the point unit, so the original font's unit
                // is not carried over.
                return new Font(original.FontFamily, size, original.Style);
            }
        }

        /// <summary>
        /// Holds a Point defined at DefaultDpi, which GetValue scales to the requested dpi through
        /// DpiUtility.
        /// </summary>
        private sealed class ScalablePointValue : ScalableValue<Point>
        {
            public ScalablePointValue(Point value)
                : base(value)
            {
            }

            public override Point GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, dpi);
            }
        }

        /// <summary>
        /// Used when the point was measured at a dpi other than DefaultDpi. GetValue rescales it
        /// from ValueDpi to the requested dpi.
        /// </summary>
        private sealed class ScalablePointForDpiValue : ScalableForDpiValue<Point>
        {
            public ScalablePointForDpiValue(Point value, int valueDpi)
                : base(value, valueDpi)
            {
            }

            public override Point GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, ValueDpi, dpi);
            }
        }

        /// <summary>
        /// Composes a Point from two int scalables evaluated at the same dpi, X first and then Y,
        /// so each coordinate can follow its own rule.
        /// </summary>
        private sealed class ScalablePointFromValues : IScalable<Point>
        {
            public ScalablePointFromValues(IScalable<int> x, IScalable<int> y)
            {
                X = x;
                Y = y;
            }

            private IScalable<int> X { get; }
            private IScalable<int> Y { get; }

            public Point GetValue(int dpi)
            {
                return new Point(X.GetValue(dpi), Y.GetValue(dpi));
            }
        }

        private sealed class ScalableSizeValue : ScalableValue<Size>
        {
            public ScalableSizeValue(Size value)
                : base(value)
            {
            }

            public override Size GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, dpi);
            }
        }

        private sealed class ScalableSizeForDpiValue : ScalableForDpiValue<Size>
        {
            public ScalableSizeForDpiValue(Size value, int valueDpi)
                : base(value, valueDpi)
            {
            }

            public override Size GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, ValueDpi, dpi);
            }
        }

        /// <summary>
        /// Width and height are resolved independently, and nothing keeps them non-negative.
        /// </summary>
        private sealed class ScalableSizeFromValues : IScalable<Size>
        {
            public ScalableSizeFromValues(IScalable<int> width, IScalable<int> height)
            {
                Width = width;
                Height = height;
            }

            private IScalable<int> Width { get; }
            private IScalable<int> Height { get; }

            public Size GetValue(int dpi)
            {
                return new Size(Width.GetValue(dpi), Height.GetValue(dpi));
            }
        }

        private sealed class ScalableRectangleValue : ScalableValue<Rectangle>
        {
            public ScalableRectangleValue(Rectangle value)
                : base(value)
            {
            }

            public override Rectangle GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, dpi);
            }
        }

        private sealed class ScalableRectangleForDpiValue : ScalableForDpiValue<Rectangle>
        {
            public ScalableRectangleForDpiValue(Rectangle value, int valueDpi)
                : base(value, valueDpi)
            {
            }

            public override Rectangle GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, ValueDpi, dpi);
            }
        }

        /// <summary>
        /// X, Y, Width and Height are evaluated in that order at dpi and passed to the four-int
        /// Rectangle constructor.
        /// </summary>
        private sealed class ScalableRectangleFromValues : IScalable<Rectangle>
        {
            public ScalableRectangleFromValues(IScalable<int> x, IScalable<int> y, IScalable<int> width, IScalable<int> height)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }

            private IScalable<int> X { get; }
            private IScalable<int> Y { get; }
            private IScalable<int> Width { get; }
            private IScalable<int> Height { get; }

            public Rectangle GetValue(int dpi)
            {
                return new Rectangle(X.GetValue(dpi), Y.GetValue(dpi), Width.GetValue(dpi), Height.GetValue(dpi));
            }
        }

        private sealed class ScalableRectangleFromLocationAndSize : IScalable<Rectangle>
        {
            public ScalableRectangleFromLocationAndSize(IScalable<Point> location, IScalable<Size> size)
            {
                Location = location;
                Size = size;
            }

            private IScalable<Point> Location { get; }
            private IScalable<Size> Size { get; }

            public Rectangle GetValue(int dpi)
            {
                return new Rectangle(Location.GetValue(dpi), Size.GetValue(dpi));
            }
        }

        private sealed class ScalableRectangleFromLTRB : IScalable<Rectangle>
        {
            public ScalableRectangleFromLTRB(IScalable<int> left, IScalable<int> top, IScalable<int> right, IScalable<int> bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            private IScalable<int> Left { get; }
            private IScalable<int> Top { get; }
            private IScalable<int> Right { get; }
            private IScalable<int> Bottom { get; }

            public Rectangle GetValue(int dpi)
            {
                // FromLTRB runs after all four edges are resolved. A bottom above the top gives a
                // negative height: top 50 and bottom 20 give Height -30.
                return global::System.Drawing.Rectangle.FromLTRB(Left.GetValue(dpi), Top.GetValue(dpi), Right.GetValue(dpi), Bottom.GetValue(dpi));
            }
        }

        private sealed class ScalablePointFValue : ScalableValue<PointF>
        {
            public ScalablePointFValue(PointF value)
                : base(value)
            {
            }

            public override PointF GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, dpi);
            }
        }

        private sealed class ScalablePointFForDpiValue : ScalableForDpiValue<PointF>
        {
            public ScalablePointFForDpiValue(PointF value, int valueDpi)
                : base(value, valueDpi)
            {
            }

            public override PointF GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, ValueDpi, dpi);
            }
        }

        private sealed class ScalablePointFFromValues : IScalable<PointF>
        {
            public ScalablePointFFromValues(IScalable<float> x, IScalable<float> y)
            {
                X = x;
                Y = y;
            }

            private IScalable<float> X { get; }
            private IScalable<float> Y { get; }

            public PointF GetValue(int dpi)
            {
                return new PointF(X.GetValue(dpi), Y.GetValue(dpi));
            }
        }

        private sealed class ScalableSizeFValue : ScalableValue<SizeF>
        {
            public ScalableSizeFValue(SizeF value)
                : base(value)
            {
            }

            public override SizeF GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, dpi);
            }
        }

        private sealed class ScalableSizeFForDpiValue : ScalableForDpiValue<SizeF>
        {
            public ScalableSizeFForDpiValue(SizeF value, int valueDpi)
                : base(value, valueDpi)
            {
            }

            public override SizeF GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, ValueDpi, dpi);
            }
        }

        private sealed class ScalableSizeFFromValues : IScalable<SizeF>
        {
            public ScalableSizeFFromValues(IScalable<float> width, IScalable<float> height)
            {
                Width = width;
                Height = height;
            }

            private IScalable<float> Width { get; }
            private IScalable<float> Height { get; }

            public SizeF GetValue(int dpi)
            {
                return new SizeF(Width.GetValue(dpi), Height.GetValue(dpi));
            }
        }

        private sealed class ScalableRectangleFValue : ScalableValue<RectangleF>
        {
            public ScalableRectangleFValue(RectangleF value)
                : base(value)
            {
            }

            public override RectangleF GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, dpi);
            }
        }

        private sealed class ScalableRectangleFForDpiValue : ScalableForDpiValue<RectangleF>
        {
            public ScalableRectangleFForDpiValue(RectangleF value, int valueDpi)
                : base(value, valueDpi)
            {
            }

            public override RectangleF GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, ValueDpi, dpi);
            }
        }

        private sealed class ScalableRectangleFFromValues : IScalable<RectangleF>
        {
            public ScalableRectangleFFromValues(IScalable<float> x, IScalable<float> y, IScalable<float> width, IScalable<float> height)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }

            private IScalable<float> X { get; }
            private IScalable<float> Y { get; }
            private IScalable<float> Width { get; }
            private IScalable<float> Height { get; }

            public RectangleF GetValue(int dpi)
            {
                return new RectangleF(X.GetValue(dpi), Y.GetValue(dpi), Width.GetValue(dpi), Height.GetValue(dpi));
            }
        }

        private sealed class ScalableRectangleFFromLocationAndSize : IScalable<RectangleF>
        {
            public ScalableRectangleFFromLocationAndSize(IScalable<PointF> location, IScalable<SizeF> size)
            {
                Location = location;
                Size = size;
            }

            private IScalable<PointF> Location { get; }
            private IScalable<SizeF> Size { get; }

            public RectangleF GetValue(int dpi)
            {
                // RectangleF(PointF, SizeF) takes X and Y from the location and Width and Height
                // from the size.
                return new RectangleF(Location.GetValue(dpi), Size.GetValue(dpi));
            }
        }

        private sealed class ScalableRectangleFFromLTRB : IScalable<RectangleF>
        {
            public ScalableRectangleFFromLTRB(IScalable<float> left, IScalable<float> top, IScalable<float> right, IScalable<float> bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            private IScalable<float> Left { get; }
            private IScalable<float> Top { get; }
            private IScalable<float> Right { get; }
            private IScalable<float> Bottom { get; }

            public RectangleF GetValue(int dpi)
            {
                // FromLTRB subtracts in float, so left 1.5 and right 4 give Width 2.5.
                return RectangleF.FromLTRB(Left.GetValue(dpi), Top.GetValue(dpi), Right.GetValue(dpi), Bottom.GetValue(dpi));
            }
        }
    }

    public static partial class Drawing
    {
        // Operations for optimized implementation
        internal static class Ops
        {
            /// <summary>
            /// The System.Drawing Point + Size operator offsets X by Width and Y by Height.
            /// </summary>
            public static class ForPoint
            {
                public static readonly Func<Point, Size, Point> AddSize =
                    (a, b) => a + b;
            }

            public static class ForSize
            {
                /// <summary>
                /// Multiplies each dimension by the integer factor: (7, 3) times 2 gives (14, 6).
                /// </summary>
                public static readonly Func<Size, int, Size> Multiply =
                    (a, b) => new Size(a.Width * b, a.Height * b);

                public static readonly Func<Size, Size, Size> Add =
                    (a, b) => a + b;
            }

            public static class ForPointF
            {
                public static readonly Func<PointF, SizeF, PointF> AddSize =
                    (a, b) => a + b;
            }

            public static class ForSizeF
            {
                /// <summary>
                /// Multiplies each dimension by the float factor: (1.5, 2) times 3 gives (4.5, 6).
                /// </summary>
                public static readonly Func<SizeF, float, SizeF> Multiply =
                    (a, b) => new SizeF(a.Width * b, a.Height * b);

                /// <summary>
                /// SizeF addition is component-wise: (1.5, 2) + (0.5, 1) = (2, 3).
                /// </summary>
                public static readonly Func<SizeF, SizeF, SizeF> Add =
                    (a, b) => a + b;
            }
        }
    }
}
