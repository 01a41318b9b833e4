/*
 * Two read-only structs act as dictionary keys made of two or three values. Equals compares each
 * part with its type's default equality comparer, and GetHashCode mixes the part hashes by
 * multiplying by 397 and XOR-ing. Equal keys therefore always give equal hashes.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Framework;

/// <summary>
/// A dictionary key made of two values; equal when both values are equal.
/// </summary>
public readonly struct CompositeKey<T1, T2> : IEquatable<CompositeKey<T1, T2>>
{
    public CompositeKey(T1 key1, T2 key2)
    {
        Key1 = key1;
        Key2 = key2;
    }

    public T1 Key1 { get; }

    public T2 Key2 { get; }

    public bool Equals(CompositeKey<T1, T2> other)
    {
        // The default comparer treats two null parts as equal without throwing, and && stops at
        // the first part that differs.
        return EqualityComparer<T1>.Default.Equals(Key1, other.Key1)
            && EqualityComparer<T2>.Default.Equals(Key2, other.Key2);
    }

    /// <summary>
    /// A null, a boxed key of another arity or any other type gives false.
    /// </summary>
    public override bool Equals(object obj) => obj is CompositeKey<T1, T2> other && Equals(other);

    public override int GetHashCode()
    {
        // Unchecked lets the multiplication wrap instead of throwing in a checked build; for part
        // hashes 1 and 2 the result is (1 * 397) ^ 2 = 399.
        unchecked
        {
            return (EqualityComparer<T1>.Default.GetHashCode(Key1) * 397) ^ EqualityComparer<T2>.Default.GetHashCode(Key2);
        }
    }

    public override string ToString() => $"({Key1}, {Key2})";
}

/// <summary>
/// A dictionary key made of three values; equal when all three values are equal.
/// </summary>
public readonly struct CompositeKey<T1, T2, T3> : IEquatable<CompositeKey<T1, T2, T3>>
{
    public CompositeKey(T1 key1, T2 key2, T3 key3)
    {
        Key1 = key1;
        Key2 = key2;
        Key3 = key3;
    }

    public T1 Key1 { get; }

    public T2 Key2 { get; }

    public T3 Key3 { get; }

    public bool Equals(CompositeKey<T1, T2, T3> other)
    {
        return EqualityComparer<T1>.Default.Equals(Key1, other.Key1)
            && EqualityComparer<T2>.Default.Equals(Key2, other.Key2)
            && EqualityComparer<T3>.Default.Equals(Key3, other.Key3);
    }

    public override bool Equals(object obj) => obj is CompositeKey<T1, T2, T3> other && Equals(other);

    public override int GetHashCode()
    {
        unchecked
        {
            var hash = EqualityComparer<T1>.Default.GetHashCode(Key1);
            // Each step shifts the running hash by 397 before mixing, so (a, b, c) and (b, a, c)
            // usually hash differently.
            hash = (hash * 397) ^ EqualityComparer<T2>.Default.GetHashCode(Key2);
            return (hash * 397) ^ EqualityComparer<T3>.Default.GetHashCode(Key3);
        }
    }

    public override string ToString() => $"({Key1}, {Key2}, {Key3})";
}
