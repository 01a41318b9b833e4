/*
 * Holds a recognized character and its confidence as an immutable value with value equality.
 */
using System;
using System.Globalization;

namespace Recar2.Algorithms
{
    internal readonly struct NetOutput : IEquatable<NetOutput>
    {
        public readonly string Char;
        public readonly double Confidence;

        public NetOutput(string @char, double confidence)
        {
            Char = @char;
            Confidence = confidence;
        }

        public static bool operator ==(NetOutput left, NetOutput right)
        {
            // Equality needs the same string, compared ordinally, and an exactly equal confidence;
            // no tolerance is applied.
            return left.Char == right.Char
                && left.Confidence == right.Confidence;
        }

        public static bool operator !=(NetOutput left, NetOutput right)
        {
            return left.Char != right.Char
                || left.Confidence != right.Confidence;
        }

        public override int GetHashCode()
        {
            return Char.GetHashCode()*37 ^ Confidence.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is NetOutput other && this == other;
        }
        
        public bool Equals(NetOutput other)
        {
            return this == other;
        }

        public override string ToString()
        {
            // Invariant culture and four decimals, so a confidence of 0.95 prints as 0.9500.
            return String.Format(CultureInfo.InvariantCulture, @"Char = {0}, Confidence = {1:0.0000}", Char, Confidence);
        }
    }
}
