/*
 * Generic range with Minimum and Maximum, created directly or through Range.Create, which infers
 * T. Construction requires the minimum to be no greater than the maximum. Equality compares both
 * bounds with EqualityComparer<T>.Default, and the hash combines them by XOR.
 */
using System;
using System.Collections.Generic;
using Dalledor.Verify;

namespace CarControl.DataStorage
{
    public static class Range
    {
        public static Range<T> Create<T>(T minimum, T maximum) where T : IComparable<T>
        {
            return new Range<T>(minimum, maximum);
        }
    }
    
    public struct Range<T> : IEquatable<Range<T>> where T : IComparable<T>
    {
        public Range(T minimum, T maximum)
        {
            // Uses Compare(...) <= 0, so equal bounds pass: 5..5 is valid, while 7..5 fails, with
            // the error reported against maximum.
            Argument.IsInRange(Comparer<T>.Default.Compare(minimum, maximum) <= 0, nameof(maximum));
            Minimum = minimum;
            Maximum = maximum;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a boxed Range<T>, null included, is unequal.
            if (!(obj is Range<T>))
            {
                return false;
            }

            var range = (Range<T>)obj;

            return this == range;
        }

        public override int GetHashCode()
        {
            // XOR of the two bound hashes means that, for example, any range whose bounds are
            // equal hashes to 0.
            return Minimum.GetHashCode() ^ Maximum.GetHashCode();
        }

        public static bool operator ==(Range<T> a, Range<T> b)
        {
            return EqualityComparer<T>.Default.Equals(a.Minimum, b.Minimum) && 
                    EqualityComparer<T>.Default.Equals(a.Maximum, b.Maximum);
        }

        public static bool operator !=(Range<T> a, Range<T> b)
        {
            return !EqualityComparer<T>.Default.Equals(a.Minimum, b.Minimum) || 
                    !EqualityComparer<T>.Default.Equals(a.Maximum, b.Maximum);
        }

        public T Minimum { get; }

        public T Maximum { get; }

        public bool Equals(Range<T> other)
        {
            return this == other;
        }
    }
}
