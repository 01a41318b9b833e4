/*
 * Core of the Scalable layer: each IScalable<T> produces its value on demand from GetValue(dpi),
 * and the factories here build trees of such nodes. Leaf nodes hold a constant, a delegate, a
 * value defined at DefaultDpi or at its own dpi, or a per-dpi cache. Operation nodes hold their
 * operand scalables plus a Func and evaluate them in order on every GetValue call. The internal
 * From helpers treat a null operand as absent, returning the other operand or the shared
 * DefaultImpl instead of building a node. The typed partial files plug their Ops delegates into
 * these helpers.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Runtime.Versioning;

namespace Dalledor.Layout;

public static partial class Scalable
{
    /// <summary>
    /// Unlike Value, the result ignores dpi entirely. It is never collapsed to the default
    /// instance, even for zero or null.
    /// </summary>
    public static IScalable<T> Constant<T>(T value)
    {
        return new ConstantImpl<T>(value);
    }

    /// <summary>
    /// The delegate runs on every GetValue call with the requested dpi. Nothing is cached, so
    /// repeated calls repeat its work.
    /// </summary>
    public static IScalable<T> Value<T>(Func<int, T> getValue)
    {
        return new FuncScalable<T>(getValue ?? throw new ArgumentNullException(nameof(getValue)));
    }

    internal static IScalable<T0> FromAggregate<T0, T1>(IScalable<T0>? argument0, IScalable<T1>? argument1, Func<T0, T1, T0>? operation)
    {
        // If either operand is null, the result is the default instance; the other operand is not
        // returned, since its type need not be T0.
        return argument0 == null || argument1 == null ? DefaultImpl<T0>.Instance : new ScalableBinaryAggregativeOperation<T0, T1, T0>(argument0, argument1, operation!);
    }

    internal static IScalable<T> FromBinaryCommutative<T>(IScalable<T>? argument0, IScalable<T>? argument1, Func<T, T, T>? operation)
    {
        // Nulls are absorbed: (null, b) returns b, (a, null) returns a, and (null, null) returns
        // the default instance. Only two non-null operands build a node, and they keep their order
        // for Operation.
        if (argument1 == null)
            return argument0 ?? DefaultImpl<T>.Instance;

        return argument0 == null ? argument1 : new ScalableBinaryAggregativeOperation<T, T, T>(argument0, argument1, operation!);
    }

    internal static IScalable<T0> FromAggregate<T0, T1>(IScalable<T0>? argument0, T1 argument1, Func<T0, T1, T0>? operation)
    {
        // The scalar is stored as is and applied at every dpi without being scaled; only argument0
        // follows the dpi.
        return argument0 == null ? DefaultImpl<T0>.Instance : new ScalableScalarBinaryAggregativeOperation<T0, T1, T0>(argument0, argument1, operation!);
    }

    /// <summary>
    /// Zero or one entry returns directly. Otherwise the scan below picks a node by the number of
    /// non-null entries.
    /// </summary>
    internal static IScalable<T> FromAggregate<T>(IScalable<T>?[]? arguments, Func<T, T, T> operation)
    {
        if (arguments == null || arguments.Length == 0)
            return DefaultImpl<T>.Instance;

        if (arguments.Length == 1)
            return arguments[0] ?? DefaultImpl<T>.Instance;

        const int maxNonNullArguments = 2;

        int i1 = -1, i2 = -1;
        int countOfNonNull = 0;

        // The scan stops at the third non-null entry, because from then on the whole-array node is
        // used anyway.
        for (int i = 0; i < arguments.Length; i++)
        {
            if (arguments[i] != null)
            {
                ++countOfNonNull;

                if (countOfNonNull > maxNonNullArguments)
                    break;

                if (countOfNonNull == 1)
                    i1 = i;

                if (countOfNonNull == 2)
                    i2 = i;
            }
        }

        // Exactly one non-null entry is returned itself: [null, a, null] gives a.
        if (countOfNonNull == 1)
            return arguments[i1]!;

        // Two non-null entries become a binary node over just those two. For [a, null, b], the
        // scan sets i1 = 0 and i2 = 2, and the node computes Operation(a, b).
        if (countOfNonNull == maxNonNullArguments)
            return new ScalableBinaryAggregativeOperation<T, T, T>(arguments[i1]!, arguments[i2]!, operation);

        // Three or more non-null entries, or none, keep the whole array. [null, null] arrives here
        // with a count of 0 and yields default(T) at every dpi.
        return new ScalableScalarAggregativeOperation<T>(arguments, operation);
    }

    internal static IScalable<T1> FromUnary<T0, T1>(IScalable<T0>? argument, Func<T0, T1>? operation)
    {
        // A null argument gives the default instance of the result type. Otherwise Operation runs
        // on each GetValue after the argument is resolved.
        return argument == null ? DefaultImpl<T1>.Instance : new ScalableUnaryOperation<T0, T1>(argument, operation!);
    }

    internal static IScalable<T> FromUnary<T>(IScalable<T>? argument, Func<T, T>? operation)
    {
        return argument == null ? DefaultImpl<T>.Instance : new ScalableUnaryOperation<T, T>(argument, operation!);
    }

    /// <summary>
    /// Equality and hash use only the stored value, so two constants holding equal values compare
    /// equal.
    /// </summary>
    private sealed class ConstantImpl<T> : IScalable<T>
    {
        public ConstantImpl(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public T GetValue(int dpi) => Value;

        [ExcludeFromCodeCoverage]
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;

        [ExcludeFromCodeCoverage]
        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is ConstantImpl<T> impl && EqualityComparer<T>.Default.Equals(impl.Value, Value);
        }
    }

    /// <summary>
    /// One shared instance per T, returned by the factories for empty, zero or null input. It
    /// yields default(T) at every dpi, which is null for reference types.
    /// </summary>
    private sealed class DefaultImpl<T> : IScalable<T>
    {
        public static IScalable<T> Instance { get; } = new DefaultImpl<T>();

        public T GetValue(int dpi)
        {
            return default!;
        }
    }

    private sealed class FuncScalable<T> : IScalable<T>
    {
        public FuncScalable(Func<int, T> func)
        {
            Func = func;
        }

        private Func<int, T> Func { get; }

        public T GetValue(int dpi)
        {
            return Func(dpi);
        }
    }

    /// <summary>
    /// Memoizes Scale results per dpi. The constructor seeds the cache with the original at
    /// DefaultDpi, so that dpi returns the instance passed in, never a scaled copy. Any other dpi
    /// calls Scale once and keeps the result for the object's lifetime, and every caller asking for
    /// that dpi gets the same instance.
    /// </summary>
    internal abstract class CachedScalable<T> : IScalable<T>
    {
        private readonly T _original;
        private readonly Dictionary<int, T> _cache = new Dictionary<int, T>();

        protected abstract T Scale(T original, int dpi);

        public CachedScalable(T original)
        {
            _original = original;
            _cache.Add(DpiUtility.DefaultDpi, original);
        }

        public T GetValue(int dpi)
        {
            if (!_cache.TryGetValue(dpi, out T? value))
            {
                // A miss always scales _original, never a cached result, so each dpi is derived
                // from the unscaled source.
                value = Scale(_original, dpi);
                _cache.Add(dpi, value);
            }

            return value;
        }
    }

    /// <summary>
    /// Base for values defined at DefaultDpi; subclasses supply the scaling in GetValue. Equality
    /// and hash look only at the stored value, and ToString prints it.
    /// </summary>
    internal abstract class ScalableValue<T> : IScalable<T>
    {
        protected ScalableValue(T value)
        {
            Value = value;
        }

        protected T Value { get; }

        public abstract T GetValue(int dpi);

        [ExcludeFromCodeCoverage]
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;

        [ExcludeFromCodeCoverage]
        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is ScalableValue<T> t && EqualityComparer<T>.Default.Equals(t.Value, Value);
        }

        [ExcludeFromCodeCoverage]
        public override string ToString() => $"{Value}";
    }

    /// <summary>
    /// Also keeps the dpi the value was measured at. Equality requires both the value and ValueDpi
    /// to match, and ToString prints the value, then " @ ", then the dpi in invariant digits.
    /// </summary>
    internal abstract class ScalableForDpiValue<T> : IScalable<T>
    {
        protected ScalableForDpiValue(T value, int valueDpi)
        {
            Value = value;
            ValueDpi = valueDpi;
        }

        protected T Value { get; }
        protected int ValueDpi { get; }

        public abstract T GetValue(int dpi);

        [ExcludeFromCodeCoverage]
        public override int GetHashCode() => HashCode.Combine(Value, ValueDpi);

        [ExcludeFromCodeCoverage]
        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is ScalableForDpiValue<T> t &&
                   EqualityComparer<T>.Default.Equals(t.Value, Value) &&
                   t.ValueDpi == ValueDpi;
        }

        [ExcludeFromCodeCoverage]
        public override string ToString() => $"{Value} @ {ValueDpi.ToString(CultureInfo.InvariantCulture)}";
    }

    /// <summary>
    /// Pairs a scalable with a fixed multiplier of the same type T. GetValue resolves the scalable
    /// at dpi and applies the subclass's Multiply, leaving the multiplier unscaled.
    /// </summary>
    internal abstract class ScalableMultiplicatedValue<T> : IScalable<T>
    {
        protected ScalableMultiplicatedValue(IScalable<T> value, T multiplier)
        {
            Value = value;
            Multiplier = multiplier;
        }

        protected IScalable<T> Value { get; }
        protected T Multiplier { get; }

        public T GetValue(int dpi)
        {
            T value = Value.GetValue(dpi);
            return Multiply(value, Multiplier);
        }

        protected abstract T Multiply(T a, T b);

        public override int GetHashCode() => HashCode.Combine(Value, Multiplier);

        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is ScalableMultiplicatedValue<T> t && Equals(t.Value, Value) &&
                   EqualityComparer<T>.Default.Equals(t.Multiplier, Multiplier);
        }
    }

    /// <summary>
    /// Same as the one-parameter form, but the multiplier has its own type V, such as an int factor
    /// applied to a Padding.
    /// </summary>
    internal abstract class ScalableMultiplicatedValue<T, V> : IScalable<T>
    {
        protected ScalableMultiplicatedValue(IScalable<T> value, V multiplier)
        {
            Value = value;
            Multiplier = multiplier;
        }

        protected IScalable<T> Value { get; }
        protected V Multiplier { get; }

        public T GetValue(int dpi)
        {
            T value = Value.GetValue(dpi);
            return Multiply(value, Multiplier);
        }

        protected abstract T Multiply(T a, V b);

        public override int GetHashCode() => HashCode.Combine(Value, Multiplier);

        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            // Static Equals calls the operand's own Equals, so operands compare by value only when
            // their class overrides it, as ScalableValue and ScalableForDpiValue do.
            return obj is ScalableMultiplicatedValue<T, V> t && Equals(t.Value, Value) &&
                   EqualityComparer<V>.Default.Equals(t.Multiplier, Multiplier);
        }
    }

    /// <summary>
    /// The value and the multiplier are both resolved at the same dpi, so the factor can itself
    /// scale or come from a system metric.
    /// </summary>
    internal abstract class ScalableMulScalableValue<T, V> : IScalable<T>
    {
        protected ScalableMulScalableValue(IScalable<T> value, IScalable<V> multiplier)
        {
            Value = value;
            Multiplier = multiplier;
        }

        protected IScalable<T> Value { get; }
        protected IScalable<V> Multiplier { get; }

        public T GetValue(int dpi)
        {
            T value = Value.GetValue(dpi);
            V multiplier = Multiplier.GetValue(dpi);
            
            return Multiply(value, multiplier);
        }

        protected abstract T Multiply(T a, V b);

        public override int GetHashCode() => HashCode.Combine(Value, Multiplier);

        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is ScalableMulScalableValue<T, V> t && Equals(t.Value, Value) &&
                   Equals(t.Multiplier, Multiplier);
        }
    }

    /// <summary>
    /// A two-operand sum whose Add comes from the subclass. Value1 is evaluated before Value2, at
    /// the same dpi.
    /// </summary>
    internal abstract class ScalableSumOf2Values<T> : IScalable<T>
    {
        public ScalableSumOf2Values(IScalable<T> value1, IScalable<T> value2)
        {
            Value1 = value1;
            Value2 = value2;
        }

        protected IScalable<T> Value1 { get; }
        protected IScalable<T> Value2 { get; }

        public T GetValue(int dpi)
        {
            T value1 = Value1.GetValue(dpi);
            T value2 = Value2.GetValue(dpi);

            return Add(value1, value2);
        }

        protected abstract T Add(T value1, T value2);

        public override int GetHashCode() => HashCode.Combine(Value1, Value2);

        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is ScalableSumOf2Values<T> t && Equals(t.Value1, Value1) && Equals(t.Value2, Value2);
        }
    }

    /// <summary>
    /// A sum of two different types, such as a location offset by a size; the result has the first
    /// operand's type.
    /// </summary>
    internal abstract class ScalableSumOf2Values<T0, T1> : IScalable<T0>
    {
        public ScalableSumOf2Values(IScalable<T0> value1, IScalable<T1> value2)
        {
            Value1 = value1;
            Value2 = value2;
        }

        protected IScalable<T0> Value1 { get; }
        protected IScalable<T1> Value2 { get; }

        public T0 GetValue(int dpi)
        {
            T0 value1 = Value1.GetValue(dpi);
            T1 value2 = Value2.GetValue(dpi);

            return Add(value1, value2);
        }

        protected abstract T0 Add(T0 value1, T1 value2);

        public override int GetHashCode() => HashCode.Combine(Value1, Value2);

        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return obj is ScalableSumOf2Values<T0, T1> t && Equals(t.Value1, Value1) && Equals(t.Value2, Value2);
        }
    }

    /// <summary>
    /// Starts from default(T) and adds each non-null entry in array order, so nulls count as absent
    /// and an all-null array yields default(T). The array is stored, not copied, so changing its
    /// elements later changes what GetValue returns.
    /// </summary>
    internal abstract class ScalableSumValue<T> : IScalable<T>
    {
        protected ScalableSumValue(IScalable<T>?[] values)
        {
            Values = values;
        }

        protected IScalable<T>?[] Values { get; }

        public T GetValue(int dpi)
        {
            var value = default(T);

            foreach (IScalable<T>? v in Values)
            {
                if (v != null)
                    value = Add(value!, v.GetValue(dpi));
            }

            return value!;
        }

        protected abstract T Add(T value1, T value2);
    }

    private sealed class ScalableUnaryOperation<T0, T1> : IScalable<T1>
    {
        public ScalableUnaryOperation(IScalable<T0> argument, Func<T0, T1> operation)
        {
            Argument = argument;
            Operation = operation;
        }

        private IScalable<T0> Argument { get; }
        private Func<T0, T1> Operation { get; }

        public T1 GetValue(int dpi)
        {
            T0 arg0 = Argument.GetValue(dpi);
            T1 result = Operation(arg0);

            return result;
        }
    }

    /// <summary>
    /// Evaluates Argument0, then Argument1, at the same dpi and combines them. Equals also requires
    /// the two Operation delegates to be equal.
    /// </summary>
    private sealed class ScalableBinaryAggregativeOperation<T0, T1, T2> : IScalable<T2>
    {
        public ScalableBinaryAggregativeOperation(IScalable<T0> argument0, IScalable<T1> argument1, Func<T0, T1, T2> operation)
        {
            Argument0 = argument0;
            Argument1 = argument1;
            Operation = operation;
        }

        private IScalable<T0> Argument0 { get; }
        private IScalable<T1> Argument1 { get; }
        private Func<T0, T1, T2> Operation { get; }

        public T2 GetValue(int dpi)
        {
            T0 arg0 = Argument0.GetValue(dpi);
            T1 arg1 = Argument1.GetValue(dpi);

            T2 result = Operation(arg0, arg1);

            return result;
        }

        [ExcludeFromCodeCoverage]
        public override int GetHashCode() => HashCode.Combine(Argument0, Argument1, Operation);

        [ExcludeFromCodeCoverage]
        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return (obj as ScalableBinaryAggregativeOperation<T0, T1, T2>) is var a &&
                a != null && Equals(a.Operation, Operation) && Equals(a.Argument0, Argument0) && Equals(a.Argument1, Argument1);
        }
    }

    /// <summary>
    /// The second operand is a fixed scalar held by value; only Argument0 is resolved at the dpi.
    /// </summary>
    private sealed class ScalableScalarBinaryAggregativeOperation<T0, T1, T2> : IScalable<T2>
    {
        public ScalableScalarBinaryAggregativeOperation(IScalable<T0> argument0, T1 argument1, Func<T0, T1, T2> operation)
        {
            Argument0 = argument0;
            Argument1 = argument1;
            Operation = operation;
        }

        private IScalable<T0> Argument0 { get; }
        private T1 Argument1 { get; }
        private Func<T0, T1, T2> Operation { get; }

        public T2 GetValue(int dpi)
        {
            T0 arg0 = Argument0.GetValue(dpi);
            T1 arg1 = Argument1;

            T2 result = Operation(arg0, arg1);

            return result;
        }

        [ExcludeFromCodeCoverage]
        public override int GetHashCode() => HashCode.Combine(Argument0, Argument1, Operation);

        [ExcludeFromCodeCoverage]
        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            return (obj as ScalableScalarBinaryAggregativeOperation<T0, T1, T2>) is ScalableScalarBinaryAggregativeOperation<T0, T1, T2> a &&
                a != null && Equals(a.Operation, Operation) && Equals(a.Argument0, Argument0) && EqualityComparer<T1>.Default.Equals(a.Argument1, Argument1);
        }
    }

    /// <summary>
    /// Folds an array that may contain nulls. The first non-null entry seeds the result, and each
    /// later non-null entry is combined with Operation, left to right: [null, a, b, c] gives
    /// Operation(Operation(a, b), c). The array is referenced, not copied.
    /// </summary>
    private sealed class ScalableScalarAggregativeOperation<T> : IScalable<T>
    {
        public ScalableScalarAggregativeOperation(IScalable<T>?[] arguments, Func<T, T, T> operation)
        {
            _arguments = arguments;
            Operation = operation;
        }

        private Func<T, T, T> Operation { get; }
        private readonly IScalable<T>?[] _arguments;

        public T GetValue(int dpi)
        {
            // The result stays default(T) when every entry is null.
            T result = default!;

            int i = 0;

            for (; i < _arguments.Length; i++)
            {
                IScalable<T>? arg = _arguments[i];
                
                if (arg != null)
                {
                    result = arg.GetValue(dpi);
                    // Break skips the loop's own increment, so i is advanced here and the second
                    // loop starts after the seed entry.
                    i++;
                    break;
                }
            }

            for (; i < _arguments.Length; i++)
            {
                IScalable<T>? arg = _arguments[i];
                
                if (arg != null)
                    result = Operation(result, arg.GetValue(dpi));
            }

            return result;
        }
    }
}
