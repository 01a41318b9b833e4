/*
 * Scalable support for Windows Forms Padding. Unlike the numeric types, it does not use the
 * generic combinators. It has its own node classes built on the abstract bases in Scalable, with
 * Padding addition and a side-by-side multiply. Empty padding, a zero valueDpi, null operands and
 * a zero int multiplier all collapse to the default instance, a zero Padding at every dpi.
 */
using System.Windows.Forms;

namespace Dalledor.Layout;

public static partial class Scalable
{
    public static IScalable<Padding> Value(Padding value)
    {
        // Only a padding equal to Padding.Empty, all four sides zero, maps to the default
        // instance.
        return value == Padding.Empty ? DefaultImpl<Padding>.Instance : new PaddingValue(value);
    }

    public static IScalable<Padding> Value(Padding value, int valueDpi)
    {
        if (value == Padding.Empty || valueDpi == 0)
            return DefaultImpl<Padding>.Instance;

        return valueDpi == DpiUtility.DefaultDpi
            ? new PaddingValue(value)
            : new PaddingForDpiValue(value, valueDpi);
    }

    public static IScalable<Padding> Add(IScalable<Padding>? scalable1, IScalable<Padding>? scalable2)
    {
        // A null side is treated as absent: (null, b) returns b and (a, null) returns a, so no
        // node is built.
        if (scalable1 == null)
            return scalable2 ?? DefaultImpl<Padding>.Instance;

        if (scalable2 == null)
            return scalable1;

        return new PaddingSum2Value(scalable1, scalable2);
    }

    public static IScalable<Padding> Add(params IScalable<Padding>?[] scalables)
    {
        if (scalables == null || scalables.Length == 0)
            return DefaultImpl<Padding>.Instance;

        if (scalables.Length == 1)
            return scalables[0] ?? DefaultImpl<Padding>.Instance;

        if (scalables.Length == 2)
            return Add(scalables[0], scalables[1]);

        // Three or more entries keep the whole array, nulls included. PaddingSumValue skips the
        // nulls while summing, so Add(a, null, b) still gives a + b.
        return new PaddingSumValue(scalables);
    }

    public static IScalable<Padding> Multiply(IScalable<Padding>? scalable, int multiplier)
    {
        // A null scalable or a factor of 0 returns the default instance, a zero Padding, without
        // building a node.
        if (scalable == null || multiplier == 0)
            return DefaultImpl<Padding>.Instance;

        if (multiplier == 1)
            return scalable ?? DefaultImpl<Padding>.Instance; 
        
        return new PaddingMulInt32Value(scalable, multiplier);
    }

    /// <summary>
    /// Both operands are needed. If either is null, the result is the default instance, not the
    /// other operand.
    /// </summary>
    public static IScalable<Padding> Multiply(IScalable<Padding>? scalable, IScalable<int>? multiplier)
    {
        if (scalable == null || multiplier == null)
            return DefaultImpl<Padding>.Instance;

        return new PaddingMulScalableInt32Value(scalable, multiplier);
    }

    private sealed class PaddingValue : ScalableValue<Padding>
    {
        public PaddingValue(Padding value)
            : base(value)
        {
        }

        public override Padding GetValue(int dpi)
        {
            return DpiUtility.Scale(Value, dpi);
        }
    }

    private sealed class PaddingForDpiValue : ScalableForDpiValue<Padding>
    {
        public PaddingForDpiValue(Padding value, int valueDpi)
            : base(value, valueDpi)
        {
        }

        public override Padding GetValue(int dpi)
        {
            return DpiUtility.Scale(Value, ValueDpi, dpi);
        }
    }

    private sealed class PaddingMulInt32Value : ScalableMultiplicatedValue<Padding, int>
    {
        public PaddingMulInt32Value(IScalable<Padding> value, int multiplier)
            : base(value, multiplier)
        {
        }

        protected override Padding Multiply(Padding a, int b)
        {
            // Multiplies each side separately: Padding(1, 2, 3, 4) times 3 gives (3, 6, 9, 12).
            return new Padding(a.Left * b, a.Top * b, a.Right * b, a.Bottom * b);
        }
    }

    private sealed class PaddingMulScalableInt32Value : ScalableMulScalableValue<Padding, int>
    {
        public PaddingMulScalableInt32Value(IScalable<Padding> value, IScalable<int> multiplier)
            : base(value, multiplier)
        {
        }

        protected override Padding Multiply(Padding a, int b)
        {
            // This is the same side-by-side multiply, with the factor read at the same dpi as the
            // padding.
            return new Padding(a.Left * b, a.Top * b, a.Right * b, a.Bottom * b);
        }
    }

    private sealed class PaddingSum2Value : ScalableSumOf2Values<Padding>
    {
        public PaddingSum2Value(IScalable<Padding> value1, IScalable<Padding> value2)
            : base(value1, value2)
        {
        }

        protected override Padding Add(Padding value1, Padding value2)
        {
            // Padding's + operator adds side by side: (1, 2, 3, 4) + (1, 1, 1, 1) = (2, 3, 4, 5).
            return value1 + value2;
        }
    }

    private sealed class PaddingSumValue : ScalableSumValue<Padding>
    {
        public PaddingSumValue(IScalable<Padding>?[] values)
            : base(values)
        {
        }

        protected override Padding Add(Padding value1, Padding value2)
        {
            return value1 + value2;
        }
    }
}
