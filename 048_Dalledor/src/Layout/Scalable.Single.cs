/*
 * Float values that resolve per dpi. Value wraps a float in a wrapper that DpiUtility scales at
 * GetValue time, either from DefaultDpi or from the dpi it was given. Add and Multiply pass the
 * ForSingle delegates to the generic combinators, which skip null operands. A zero value or zero
 * valueDpi becomes the shared default instance, which yields 0.
 */
namespace Dalledor.Layout;

public static partial class Scalable
{
    internal static partial class Ops
    {
        public static class ForSingle
        {
            public static readonly Func<float, float, float> Add =
                (a, b) => a + b;

            public static readonly Func<float, float, float> Multiply =
                (a, b) => a * b;
        }
    }

    public static IScalable<float> Value(float value)
    {
        return value == 0 ? DefaultImpl<float>.Instance : new ScalableSingleValue(value);
    }

    /// <summary>
    /// Both 0 and -0 compare equal to zero and give the default instance. DefaultDpi selects the
    /// plain wrapper, and any other dpi keeps valueDpi for rescaling.
    /// </summary>
    public static IScalable<float> Value(float value, int valueDpi)
    {
        if (value == 0 || valueDpi == 0)
            return DefaultImpl<float>.Instance;

        return valueDpi == DpiUtility.DefaultDpi
            ? new ScalableSingleValue(value)
            : new ScalableSingleValueForDpi(value, valueDpi);
    }

    public static IScalable<float> Add(IScalable<float>? scalable1, IScalable<float>? scalable2)
    {
        return FromBinaryCommutative(scalable1, scalable2, Ops.ForSingle.Add);
    }

    /// <summary>
    /// An empty or null array gives the default instance, and one non-null entry among nulls is
    /// returned itself.
    /// </summary>
    public static IScalable<float> Add(params IScalable<float>?[] scalables)
    {
        return FromAggregate(scalables, Ops.ForSingle.Add);
    }

    public static IScalable<float> Multiply(IScalable<float>? scalable, float multiplier)
    {
        // Only an exact 1 returns the input unchanged. Any other factor is stored unscaled and
        // applied after the value is resolved.
        return multiplier == 1 ? scalable ?? DefaultImpl<float>.Instance
                               : FromAggregate(scalable, multiplier, Ops.ForSingle.Multiply);
    }

    public static IScalable<float> Multiply(IScalable<float>? scalable1, IScalable<float>? scalable2)
    {
        return FromBinaryCommutative(scalable1, scalable2, Ops.ForSingle.Multiply);
    }

    public static IScalable<float> Multiply(params IScalable<float>?[] scalables)
    {
        return FromAggregate(scalables, Ops.ForSingle.Multiply);
    }

    private sealed class ScalableSingleValue : ScalableValue<float>
    {
        public ScalableSingleValue(float value)
            : base(value)
        {
        }

        public override float GetValue(int dpi)
        {
            return DpiUtility.Scale(Value, dpi);
        }
    }

    private sealed class ScalableSingleValueForDpi : ScalableForDpiValue<float>
    {
        public ScalableSingleValueForDpi(float value, int valueDpi)
            : base(value, valueDpi)
        {
        }

        public override float GetValue(int dpi)
        {
            return DpiUtility.Scale(Value, ValueDpi, dpi);
        }
    }
}
