/*
 * Repeats the Drawing layer for the geometry types of Dalledor.Primitives and adds the
 * double-precision PointD, SizeD and RectangleD. The top-level Value, Add and Multiply overloads
 * forward to the Primitives factories, or to the generic combinators with the delegates in
 * Primitives.Ops. The factories send Empty values or a zero valueDpi to the default instance.
 * Otherwise they pick a DefaultDpi-based wrapper or one that keeps its own dpi, or build composite
 * values whose parts are all read at the requested dpi. Nothing here caches: every GetValue call
 * recomputes from the stored value or parts.
 */
using Dalledor.Primitives;

namespace Dalledor.Layout;

public static partial class Scalable
{
    /// <summary>
    /// Point here is the Dalledor.Primitives type. Routing matches the System.Drawing overloads:
    /// Empty gives the default instance.
    /// </summary>
    public static IScalable<Point> Value(Point value)
    {
        // Forwards to Primitives.Point, which applies the Empty check, so an empty point never
        // gets a wrapper.
        return Primitives.Point(value);
    }

    public static IScalable<Point> Value(Point value, int valueDpi)
    {
        // valueDpi is the dpi the point was measured at. A value of 0 gives the default instance,
        // as an empty point does.
        return Primitives.Point(value, valueDpi);
    }

    /// <summary>
    /// A null offset returns the point scalable itself. A null point with a non-null offset goes
    /// through FromAggregate and yields the default instance, so the offset is lost.
    /// </summary>
    public static IScalable<Point> Add(IScalable<Point>? scalable1, IScalable<Size>? scalable2)
    {
        return scalable2 == null ? scalable1 ?? DefaultImpl<Point>.Instance
                                 : FromAggregate<Point, Size>(scalable1, scalable2, Primitives.Ops.ForPoint.AddSize);
    }

    public static IScalable<Size> Value(Size value)
    {
        return Primitives.Size(value);
    }

    public static IScalable<Size> Value(Size value, int valueDpi)
    {
        return Primitives.Size(value, valueDpi);
    }

    public static IScalable<Size> Add(IScalable<Size>? scalable1, IScalable<Size>? scalable2)
    {
        // Null operands are absorbed: with one side null the other side is returned as is, and two
        // non-null sizes build one addition node.
        return FromBinaryCommutative(scalable1, scalable2, Primitives.Ops.ForSize.Add);
    }

    public static IScalable<Size> Add(params IScalable<Size>?[] scalables)
    {
        // Zero or one entry returns directly, two non-null entries build a binary node, and more
        // than two use a left-to-right fold that skips nulls.
        return FromAggregate(scalables, Primitives.Ops.ForSize.Add);
    }

    public static IScalable<Size> Multiply(IScalable<Size>? scalable, int multiplier)
    {
        // A multiplier of 1 returns the input unchanged. Any other factor, 0 included, builds a
        // node that applies this type's * operator after scaling.
        return multiplier == 1 ? scalable ?? DefaultImpl<Size>.Instance
                               : FromAggregate(scalable, multiplier, Primitives.Ops.ForSize.Multiply);
    }

    public static IScalable<Rectangle> Value(Rectangle value)
    {
        return Primitives.Rectangle(value);
    }

    public static IScalable<Rectangle> Value(Rectangle value, int valueDpi)
    {
        return Primitives.Rectangle(value, valueDpi);
    }

    public static IScalable<PointF> Value(PointF value)
    {
        return Primitives.Point(value);
    }

    public static IScalable<PointF> Value(PointF value, int valueDpi)
    {
        return Primitives.Point(value, valueDpi);
    }

    /// <summary>
    /// The float variant is routed exactly like the int one, including the loss of the offset when
    /// the point is null.
    /// </summary>
    public static IScalable<PointF> Add(IScalable<PointF>? scalable1, IScalable<SizeF>? scalable2)
    {
        return scalable2 == null ? scalable1 ?? DefaultImpl<PointF>.Instance
                                 : FromAggregate<PointF, SizeF>(scalable1, scalable2, Primitives.Ops.ForPointF.AddSize);
    }

    public static IScalable<SizeF> Value(SizeF value)
    {
        return Primitives.Size(value);
    }

    public static IScalable<SizeF> Value(SizeF value, int valueDpi)
    {
        return Primitives.Size(value, valueDpi);
    }

    public static IScalable<SizeF> Add(IScalable<SizeF>? scalable1, IScalable<SizeF>? scalable2)
    {
        return FromBinaryCommutative(scalable1, scalable2, Primitives.Ops.ForSizeF.Add);
    }

    public static IScalable<SizeF> Add(params IScalable<SizeF>?[] scalables)
    {
        return FromAggregate(scalables, Primitives.Ops.ForSizeF.Add);
    }

    public static IScalable<SizeF> Multiply(IScalable<SizeF>? scalable, float multiplier)
    {
        // The float is compared with == 1, so only an exact 1 skips the multiplication node.
        return multiplier == 1 ? scalable ?? DefaultImpl<SizeF>.Instance
                               : FromAggregate(scalable, multiplier, Primitives.Ops.ForSizeF.Multiply);
    }

    public static IScalable<RectangleF> Value(RectangleF value)
    {
        return Primitives.Rectangle(value);
    }

    public static IScalable<RectangleF> Value(RectangleF value, int valueDpi)
    {
        return Primitives.Rectangle(value, valueDpi);
    }

    public static IScalable<PointD> Value(PointD value)
    {
        return Primitives.Point(value);
    }

    public static IScalable<PointD> Value(PointD value, int valueDpi)
    {
        return Primitives.Point(value, valueDpi);
    }

    public static IScalable<PointD> Add(IScalable<PointD>? scalable1, IScalable<SizeD>? scalable2)
    {
        // PointD plus SizeD follows the same null rules. Both are resolved at the same dpi before
        // the addition delegate runs.
        return scalable2 == null ? scalable1 ?? DefaultImpl<PointD>.Instance
                                 : FromAggregate<PointD, SizeD>(scalable1, scalable2, Primitives.Ops.ForPointD.AddSize);
    }

    public static IScalable<SizeD> Value(SizeD value)
    {
        return Primitives.Size(value);
    }

    public static IScalable<SizeD> Value(SizeD value, int valueDpi)
    {
        return Primitives.Size(value, valueDpi);
    }

    public static IScalable<SizeD> Add(IScalable<SizeD>? scalable1, IScalable<SizeD>? scalable2)
    {
        // The double-precision sizes share FromBinaryCommutative with the other types; only the
        // delegate differs.
        return FromBinaryCommutative(scalable1, scalable2, Primitives.Ops.ForSizeD.Add);
    }

    public static IScalable<SizeD> Add(params IScalable<SizeD>?[] scalables)
    {
        return FromAggregate(scalables, Primitives.Ops.ForSizeD.Add);
    }

    public static IScalable<SizeD> Multiply(IScalable<SizeD>? scalable, double multiplier)
    {
        // The double multiplier is compared with == 1, so a value such as 0.9999999 still builds a
        // node.
        return multiplier == 1 ? scalable ?? DefaultImpl<SizeD>.Instance
                               : FromAggregate(scalable, multiplier, Primitives.Ops.ForSizeD.Multiply);
    }

    public static IScalable<RectangleD> Value(RectangleD value)
    {
        return Primitives.Rectangle(value);
    }

    public static IScalable<RectangleD> Value(RectangleD value, int valueDpi)
    {
        return Primitives.Rectangle(value, valueDpi);
    }

    public static partial class Primitives
    {
        /// <summary>
        /// Factories for the Dalledor.Primitives types. Empty is compared against each type's own
        /// Empty and maps to DefaultImpl.
        /// </summary>
        public static IScalable<Point> Point(Point value)
        {
            // Point alone would bind to this class's Point method group, so the type's Empty is
            // reached through the full Dalledor.Primitives name.
            return value == Dalledor.Primitives.Point.Empty ? DefaultImpl<Point>.Instance : new ScalablePointValue(value);
        }

        public static IScalable<Point> Point(Point value, int valueDpi)
        {
            // valueDpi 0 and an empty point both give the default instance. DefaultDpi uses the
            // plain wrapper, and any other dpi keeps valueDpi for rescaling.
            if (value == Dalledor.Primitives.Point.Empty || valueDpi == 0)
                return DefaultImpl<Point>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalablePointValue(value)
                : new ScalablePointForDpiValue(value, valueDpi);
        }

        /// <summary>
        /// x and y are stored without a null check and are first read when GetValue runs.
        /// </summary>
        public static IScalable<Point> Point(IScalable<int> x, IScalable<int> y)
        {
            return new ScalablePointFromValues(x, y);
        }

        public static IScalable<Size> Size(Size value)
        {
            // Size is also the name of a method group here, so Empty is taken from the fully
            // qualified type.
            return value == Dalledor.Primitives.Size.Empty ? DefaultImpl<Size>.Instance : new ScalableSizeValue(value);
        }

        public static IScalable<Size> Size(Size value, int valueDpi)
        {
            if (value == Dalledor.Primitives.Size.Empty || valueDpi == 0)
                return DefaultImpl<Size>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalableSizeValue(value)
                : new ScalableSizeForDpiValue(value, valueDpi);
        }

        /// <summary>
        /// Width and height may come from unrelated scalables, for example a system metric and a
        /// constant, and are read at the same dpi.
        /// </summary>
        public static IScalable<Size> Size(IScalable<int> width, IScalable<int> height)
        {
            return new ScalableSizeFromValues(width, height);
        }

        public static IScalable<Rectangle> Rectangle(Rectangle value)
        {
            // Rectangle is qualified for the same reason as Point and Size. Only a value equal to
            // this type's Empty skips the wrapper.
            return value == Dalledor.Primitives.Rectangle.Empty ? DefaultImpl<Rectangle>.Instance : new ScalableRectangleValue(value);
        }

        public static IScalable<Rectangle> Rectangle(Rectangle value, int valueDpi)
        {
            if (value == Dalledor.Primitives.Rectangle.Empty || valueDpi == 0)
                return DefaultImpl<Rectangle>.Instance;

            // The choice between the two wrappers depends only on whether valueDpi equals
            // DefaultDpi.
            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalableRectangleValue(value)
                : new ScalableRectangleForDpiValue(value, valueDpi);
        }

        /// <summary>
        /// The four components are resolved separately, so each can scale by its own rule before
        /// the rectangle is assembled.
        /// </summary>
        public static IScalable<Rectangle> Rectangle(IScalable<int> x, IScalable<int> y, IScalable<int> width, IScalable<int> height)
        {
            return new ScalableRectangleFromValues(x, y, width, height);
        }

        /// <summary>
        /// The location and size are read at the same dpi and then unpacked field by field into the
        /// rectangle.
        /// </summary>
        public static IScalable<Rectangle> Rectangle(IScalable<Point> location, IScalable<Size> size)
        {
            return new ScalableRectangleFromLocationAndSize(location, size);
        }

        /// <summary>
        /// The rectangle is built from four independently scaled edges through this type's
        /// FromLTRB.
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
            // No method here is named PointF, so PointF.Empty resolves without qualification.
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
        /// Pairs with float scalables such as the result of Scalable.Value(2.5f).
        /// </summary>
        public static IScalable<PointF> Point(IScalable<float> x, IScalable<float> y)
        {
            return new ScalablePointFFromValues(x, y);
        }

        public static IScalable<SizeF> Size(SizeF value)
        {
            // SizeF also has no same-named method here, so its Empty is used unqualified.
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

        /// <summary>
        /// Both dimensions are stored as given and read at the same dpi in GetValue.
        /// </summary>
        public static IScalable<SizeF> Size(IScalable<float> width, IScalable<float> height)
        {
            return new ScalableSizeFFromValues(width, height);
        }

        public static IScalable<RectangleF> Rectangle(RectangleF value)
        {
            // Only a rectangle equal to RectangleF.Empty maps to the default instance.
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
            // Each of the four float components is evaluated on its own at the dpi passed to
            // GetValue.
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

        public static IScalable<PointD> Point(PointD value)
        {
            // PointD is reached unqualified, since no method here shares its name.
            return value == PointD.Empty ? DefaultImpl<PointD>.Instance : new ScalablePointDValue(value);
        }

        public static IScalable<PointD> Point(PointD value, int valueDpi)
        {
            // A zero valueDpi returns the default instance, as for the other types, before the dpi
            // choice is made.
            if (value == PointD.Empty || valueDpi == 0)
                return DefaultImpl<PointD>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalablePointDValue(value)
                : new ScalablePointDForDpiValue(value, valueDpi);
        }

        public static IScalable<PointD> Point(IScalable<double> x, IScalable<double> y)
        {
            // Double components such as Scalable.Value(2.5) fit here; each coordinate is resolved
            // at the same dpi.
            return new ScalablePointDFromValues(x, y);
        }

        public static IScalable<SizeD> Size(SizeD value)
        {
            // An empty SizeD maps to the shared default instance.
            return value == SizeD.Empty ? DefaultImpl<SizeD>.Instance : new ScalableSizeDValue(value);
        }

        public static IScalable<SizeD> Size(SizeD value, int valueDpi)
        {
            if (value == SizeD.Empty || valueDpi == 0)
                return DefaultImpl<SizeD>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalableSizeDValue(value)
                : new ScalableSizeDForDpiValue(value, valueDpi);
        }

        public static IScalable<SizeD> Size(IScalable<double> width, IScalable<double> height)
        {
            // Width and height are kept as separate scalables, so either one can be a constant or
            // a computed value.
            return new ScalableSizeDFromValues(width, height);
        }

        public static IScalable<RectangleD> Rectangle(RectangleD value)
        {
            // Only a rectangle equal to RectangleD.Empty skips the wrapper.
            return value == RectangleD.Empty ? DefaultImpl<RectangleD>.Instance : new ScalableRectangleDValue(value);
        }

        public static IScalable<RectangleD> Rectangle(RectangleD value, int valueDpi)
        {
            if (value == RectangleD.Empty || valueDpi == 0)
                return DefaultImpl<RectangleD>.Instance;

            return valueDpi == DpiUtility.DefaultDpi
                ? new ScalableRectangleDValue(value)
                : new ScalableRectangleDForDpiValue(value, valueDpi);
        }

        public static IScalable<RectangleD> Rectangle(IScalable<double> x, IScalable<double> y, IScalable<double> width, IScalable<double> height)
        {
            // X, Y, Width and Height are resolved in that order and passed to the four-value
            // RectangleD constructor.
            return new ScalableRectangleDFromValues(x, y, width, height);
        }

        public static IScalable<RectangleD> Rectangle(IScalable<PointD> location, IScalable<SizeD> size)
        {
            // The location and size are resolved at one dpi and unpacked into the rectangle's
            // fields.
            return new ScalableRectangleDFromLocationAndSize(location, size);
        }

        public static IScalable<RectangleD> RectangleFromLTRB(IScalable<double> left,
                                                              IScalable<double> top,
                                                              IScalable<double> right,
                                                              IScalable<double> bottom)
        {
            // The edges are scaled separately and combined with RectangleD.FromLTRB.
            return new ScalableRectangleDFromLTRB(left, top, right, bottom);
        }

        /// <summary>
        /// Stores a point defined at DefaultDpi, which DpiUtility scales to the requested dpi on
        /// each call.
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
        /// from ValueDpi.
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
        /// Composite point: X is resolved before Y, both at the dpi given to GetValue.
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

        /// <summary>
        /// Stores a size defined at DefaultDpi and scales it on every GetValue call.
        /// </summary>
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

        /// <summary>
        /// Keeps the size together with the dpi it was measured at, and rescales from that dpi to
        /// the requested one.
        /// </summary>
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
        /// The two dimensions are resolved independently, and nothing keeps them non-negative.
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

        /// <summary>
        /// Scales a whole rectangle from DefaultDpi through one DpiUtility call per GetValue.
        /// </summary>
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

        /// <summary>
        /// Rescales a rectangle measured at ValueDpi to the requested dpi.
        /// </summary>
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
        /// The four components are evaluated in field order and passed straight to the constructor.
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
                // Location is read before size, both at the same dpi.
                Point location = Location.GetValue(dpi);
                Size size = Size.GetValue(dpi);

                // The four-value constructor takes X and Y from the location and Width and Height
                // from the size.
                return new Rectangle(location.X, location.Y, size.Width, size.Height);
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
                // The type's FromLTRB is called after all four edges are resolved.
                return Dalledor.Primitives.Rectangle.FromLTRB(Left.GetValue(dpi), Top.GetValue(dpi), Right.GetValue(dpi), Bottom.GetValue(dpi));
            }
        }

        /// <summary>
        /// The float point is scaled from DefaultDpi on every call.
        /// </summary>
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

        /// <summary>
        /// The float point is rescaled from the dpi it was measured at.
        /// </summary>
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

        /// <summary>
        /// The float coordinates are resolved separately at the same dpi.
        /// </summary>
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

        /// <summary>
        /// The float size is scaled from DefaultDpi each time GetValue runs.
        /// </summary>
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

        /// <summary>
        /// Keeps ValueDpi with the float size so GetValue can rescale from it.
        /// </summary>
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

        /// <summary>
        /// Composes a float size from two float scalables read at the same dpi.
        /// </summary>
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

        /// <summary>
        /// The float rectangle is scaled from DefaultDpi by one DpiUtility call.
        /// </summary>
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

        /// <summary>
        /// The float rectangle is rescaled from its own ValueDpi.
        /// </summary>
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

        /// <summary>
        /// Four float components are resolved in field order before the rectangle is built.
        /// </summary>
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

        /// <summary>
        /// Location and size are read at the same dpi and then unpacked field by field, like the
        /// int version.
        /// </summary>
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
                PointF location = Location.GetValue(dpi);
                SizeF size = Size.GetValue(dpi);

                return new RectangleF(location.X, location.Y, size.Width, size.Height);
            }
        }

        /// <summary>
        /// The four float edges are resolved, then combined by RectangleF.FromLTRB.
        /// </summary>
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
                return RectangleF.FromLTRB(Left.GetValue(dpi), Top.GetValue(dpi), Right.GetValue(dpi), Bottom.GetValue(dpi));
            }
        }

        /// <summary>
        /// The double point is scaled from DefaultDpi on each call.
        /// </summary>
        private sealed class ScalablePointDValue : ScalableValue<PointD>
        {
            public ScalablePointDValue(PointD value)
                : base(value)
            {
            }

            public override PointD GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, dpi);
            }
        }

        /// <summary>
        /// The double point is rescaled from ValueDpi to the requested dpi.
        /// </summary>
        private sealed class ScalablePointDForDpiValue : ScalableForDpiValue<PointD>
        {
            public ScalablePointDForDpiValue(PointD value, int valueDpi)
                : base(value, valueDpi)
            {
            }

            public override PointD GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, ValueDpi, dpi);
            }
        }

        /// <summary>
        /// The double coordinates are resolved separately, X first, then combined into a PointD.
        /// </summary>
        private sealed class ScalablePointDFromValues : IScalable<PointD>
        {
            public ScalablePointDFromValues(IScalable<double> x, IScalable<double> y)
            {
                X = x;
                Y = y;
            }

            private IScalable<double> X { get; }
            private IScalable<double> Y { get; }

            public PointD GetValue(int dpi)
            {
                return new PointD(X.GetValue(dpi), Y.GetValue(dpi));
            }
        }

        /// <summary>
        /// The double size is scaled from DefaultDpi on each call.
        /// </summary>
        private sealed class ScalableSizeDValue : ScalableValue<SizeD>
        {
            public ScalableSizeDValue(SizeD value)
                : base(value)
            {
            }

            public override SizeD GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, dpi);
            }
        }

        /// <summary>
        /// The double size is rescaled from the dpi it was measured at.
        /// </summary>
        private sealed class ScalableSizeDForDpiValue : ScalableForDpiValue<SizeD>
        {
            public ScalableSizeDForDpiValue(SizeD value, int valueDpi)
                : base(value, valueDpi)
            {
            }

            public override SizeD GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, ValueDpi, dpi);
            }
        }

        /// <summary>
        /// Composes a SizeD from two double scalables read at the same dpi.
        /// </summary>
        private sealed class ScalableSizeDFromValues : IScalable<SizeD>
        {
            public ScalableSizeDFromValues(IScalable<double> width, IScalable<double> height)
            {
                Width = width;
                Height = height;
            }

            private IScalable<double> Width { get; }
            private IScalable<double> Height { get; }

            public SizeD GetValue(int dpi)
            {
                return new SizeD(Width.GetValue(dpi), Height.GetValue(dpi));
            }
        }

        /// <summary>
        /// The double rectangle is scaled from DefaultDpi by one DpiUtility call.
        /// </summary>
        private sealed class ScalableRectangleDValue : ScalableValue<RectangleD>
        {
            public ScalableRectangleDValue(RectangleD value)
                : base(value)
            {
            }

            public override RectangleD GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, dpi);
            }
        }

        /// <summary>
        /// The double rectangle is rescaled from its own ValueDpi.
        /// </summary>
        private sealed class ScalableRectangleDForDpiValue : ScalableForDpiValue<RectangleD>
        {
            public ScalableRectangleDForDpiValue(RectangleD value, int valueDpi)
                : base(value, valueDpi)
            {
            }

            public override RectangleD GetValue(int dpi)
            {
                return DpiUtility.Scale(Value, ValueDpi, dpi);
            }
        }

        /// <summary>
        /// Four double components are evaluated in field order before construction.
        /// </summary>
        private sealed class ScalableRectangleDFromValues : IScalable<RectangleD>
        {
            public ScalableRectangleDFromValues(IScalable<double> x, IScalable<double> y, IScalable<double> width, IScalable<double> height)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }

            private IScalable<double> X { get; }
            private IScalable<double> Y { get; }
            private IScalable<double> Width { get; }
            private IScalable<double> Height { get; }

            public RectangleD GetValue(int dpi)
            {
                return new RectangleD(X.GetValue(dpi), Y.GetValue(dpi), Width.GetValue(dpi), Height.GetValue(dpi));
            }
        }

        private sealed class ScalableRectangleDFromLocationAndSize : IScalable<RectangleD>
        {
            public ScalableRectangleDFromLocationAndSize(IScalable<PointD> location, IScalable<SizeD> size)
            {
                Location = location;
                Size = size;
            }

            private IScalable<PointD> Location { get; }
            private IScalable<SizeD> Size { get; }

            public RectangleD GetValue(int dpi)
            {
                // Location is resolved before size, both at the same dpi.
                PointD location = Location.GetValue(dpi);
                SizeD size = Size.GetValue(dpi);

                // The fields are copied one by one, so X and Y come from the location and Width
                // and Height from the size.
                return new RectangleD(location.X, location.Y, size.Width, size.Height);
            }
        }

        /// <summary>
        /// The double edges are scaled separately and joined by RectangleD.FromLTRB.
        /// </summary>
        private sealed class ScalableRectangleDFromLTRB : IScalable<RectangleD>
        {
            public ScalableRectangleDFromLTRB(IScalable<double> left, IScalable<double> top, IScalable<double> right, IScalable<double> bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            private IScalable<double> Left { get; }
            private IScalable<double> Top { get; }
            private IScalable<double> Right { get; }
            private IScalable<double> Bottom { get; }

            public RectangleD GetValue(int dpi)
            {
                return RectangleD.FromLTRB(Left.GetValue(dpi), Top.GetValue(dpi), Right.GetValue(dpi), Bottom.GetValue(dpi));
            }
        }
    }

    public static partial class Primitives
    {
        // Operations for optimized implementation
        internal static class Ops
        {
            public static class ForPoint
            {
                /// <summary>
                /// Relies on the + operator defined between this Point type and this Size type.
                /// </summary>
                public static readonly Func<Point, Size, Point> AddSize =
                    (a, b) => a + b;
            }

            public static class ForSize
            {
                /// <summary>
                /// Relies on this Size type's * operator with an int factor, applied after the size
                /// is scaled.
                /// </summary>
                public static readonly Func<Size, int, Size> Multiply =
                    (a, b) => a * b;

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
                /// Uses this SizeF type's * operator with a float factor.
                /// </summary>
                public static readonly Func<SizeF, float, SizeF> Multiply =
                    (a, b) => a * b;

                public static readonly Func<SizeF, SizeF, SizeF> Add =
                    (a, b) => a + b;
            }

            public static class ForPointD
            {
                /// <summary>
                /// Adds a SizeD offset to a PointD through the operator the two types define.
                /// </summary>
                public static readonly Func<PointD, SizeD, PointD> AddSize =
                    (a, b) => a + b;
            }

            public static class ForSizeD
            {
                /// <summary>
                /// Uses this SizeD type's * operator with a double factor.
                /// </summary>
                public static readonly Func<SizeD, double, SizeD> Multiply =
                    (a, b) => a * b;

                public static readonly Func<SizeD, SizeD, SizeD> Add =
                    (a, b) => a + b;
            }
        }
    }
}
