/*
 * Int values that resolve per dpi. Value wraps an int in a wrapper that DpiUtility scales at
 * GetValue time, from DefaultDpi or from the dpi it was given. Add and Multiply hand the ForInt32
 * delegates to the generic combinators, which drop null operands instead of building nodes. A zero
 * value or zero valueDpi becomes the shared default instance, which yields 0.
 */
namespace Dalledor.Layout;

public static partial class Scalable
{
    internal static partial class Ops
    {
        public static class ForInt32
        {
            public static readonly Func<int, int, int> Add =
                (a, b) => a + b;

            public static readonly Func<int, int, int> Multiply =
                (a, b) => a * b;
        }
    }

    public static IScalable<int> Value(int value)
    {
        return value == 0 ? DefaultImpl<int>.Instance : new ScalableInt32Value(value);
    }

    /// <summary>
    /// A valueDpi of 0 gives the default instance, and DefaultDpi gives the plain wrapper. Any
    /// other dpi keeps valueDpi so GetValue can rescale from it.
    /// </summary>
    public static IScalable<int> Value(int value, int valueDpi)
    {
        if (value == 0 || valueDpi == 0)
            return DefaultImpl<int>.Instance;

        return valueDpi == DpiUtility.DefaultDpi
            ? new ScalableInt32Value(value)
            : new ScalableInt32ValueForDpi(value, valueDpi);
    }

    public static IScalable<int> Add(IScalable<int>? scalable1, IScalable<int>? scalable2)
    {
        return FromBinaryCommutative(scalable1, scalable2, Ops.ForInt32.Add);
    }

    public static IScalable<int> Add(params IScalable<int>?[] scalables)
    {
        return FromAggregate(scalables, Ops.ForInt32.Add);
    }

    public static IScalable<int> Multiply(IScalable<int>? scalable, int multiplier)
    {
        // Only a multiplier of 1 returns the input unchanged. The factor is a fixed int applied
        // after scaling, so it is never scaled itself.
        return multiplier == 1 ? scalable ?? DefaultImpl<int>.Instance
                               : FromAggregate(scalable, multiplier, Ops.ForInt32.Multiply);
    }

    public static IScalable<int> Multiply(IScalable<int>? scalable1, IScalable<int>? scalable2)
    {
        return FromBinaryCommutative(scalable1, scalable2, Ops.ForInt32.Multiply);
    }

    /// <summary>
    /// Nulls in the array are skipped. Multiply(a, null, b) has two non-null entries and becomes
    /// one binary node computing a * b, while Multiply(null, a, null) returns a itself.
    /// </summary>
    public static IScalable<int> Multiply(params IScalable<int>?[] scalables)
    {
        return FromAggregate(scalables, Ops.ForInt32.Multiply);
    }

    private sealed class ScalableInt32Value : ScalableValue<int>
    {
        public ScalableInt32Value(int value)
            : base(value)
        {
        }

        public override int GetValue(int dpi)
        {
            return DpiUtility.Scale(Value, dpi);
        }
    }

    private sealed class ScalableInt32ValueForDpi : ScalableForDpiValue<int>
    {
        public ScalableInt32ValueForDpi(int value, int valueDpi)
            : base(value, valueDpi)
        {
        }

        public override int GetValue(int dpi)
        {
            return DpiUtility.Scale(Value, ValueDpi, dpi);
        }
    }
}
