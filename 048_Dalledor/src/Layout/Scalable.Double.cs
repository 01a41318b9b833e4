/*
 * Double values that resolve per dpi. Value wraps a number as an IScalable<double> scaled through
 * DpiUtility, and Add/Multiply pass the shared ForDouble delegates to FromBinaryCommutative and
 * FromAggregate, which build nodes evaluated on each GetValue call. A zero value or a zero
 * valueDpi collapses to the shared default instance, which gives 0 at every dpi.
 */
namespace Dalledor.Layout;

public static partial class Scalable
{
    internal static partial class Ops
    {
        public static class ForDouble
        {
            /// <summary>
            /// These are static readonly fields, so every sum built here reuses one delegate
            /// instance. ScalableBinaryAggregativeOperation.Equals compares Operation, so two sums
            /// of equal operands can compare equal.
            /// </summary>
            public static readonly Func<double, double, double> Add =
                (a, b) => a + b;

            public static readonly Func<double, double, double> Multiply =
                (a, b) => a * b;
        }
    }

    public static IScalable<double> Value(double value)
    {
        return value == 0 ? DefaultImpl<double>.Instance : new ScalableDoubleValue(value);
    }

    /// <summary>
    /// When valueDpi equals DefaultDpi, the one-argument wrapper is used. Any other nonzero dpi is
    /// kept, so GetValue rescales from valueDpi to the requested dpi.
    /// </summary>
    public static IScalable<double> Value(double value, int valueDpi)
    {
        if (value == 0 || valueDpi == 0)
            return DefaultImpl<double>.Instance;

        return valueDpi == DpiUtility.DefaultDpi
            ? new ScalableDoubleValue(value)
            : new ScalableDoubleValueForDpi(value, valueDpi);
    }

    public static IScalable<double> Add(IScalable<double>? scalable1, IScalable<double>? scalable2)
    {
        return FromBinaryCommutative(scalable1, scalable2, Ops.ForDouble.Add);
    }

    public static IScalable<double> Add(params IScalable<double>?[] scalables)
    {
        return FromAggregate(scalables, Ops.ForDouble.Add);
    }

    public static IScalable<double> Multiply(IScalable<double>? scalable, double multiplier)
    {
        // A multiplier of exactly 1 returns the input unchanged, or the default instance for null.
        // A multiplier of 0 is not special-cased, so it builds a node that multiplies by 0 at
        // every dpi.
        return multiplier == 1 ? scalable ?? DefaultImpl<double>.Instance
                               : FromAggregate(scalable, multiplier, Ops.ForDouble.Multiply);
    }

    public static IScalable<double> Multiply(IScalable<double>? scalable1, IScalable<double>? scalable2)
    {
        return FromBinaryCommutative(scalable1, scalable2, Ops.ForDouble.Multiply);
    }

    public static IScalable<double> Multiply(params IScalable<double>?[] scalables)
    {
        return FromAggregate(scalables, Ops.ForDouble.Multiply);
    }

    private sealed class ScalableDoubleValue : ScalableValue<double>
    {
        public ScalableDoubleValue(double value)
            : base(value)
        {
        }

        public override double GetValue(int dpi)
        {
            return DpiUtility.Scale(Value, dpi);
        }
    }

    private sealed class ScalableDoubleValueForDpi : ScalableForDpiValue<double>
    {
        public ScalableDoubleValueForDpi(double value, int valueDpi)
            : base(value, valueDpi)
        {
        }

        public override double GetValue(int dpi)
        {
            return DpiUtility.Scale(Value, ValueDpi, dpi);
        }
    }
}
