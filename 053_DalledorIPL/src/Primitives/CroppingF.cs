/*
 * Holds four non-negative margins (left, top, right and bottom) as an immutable value, compared
 * field by field with exact float equality.
 */
using Dalledor.Primitives;
using System;

namespace Dalledor.IPL.Primitives
{
    public readonly struct CroppingF : IEquatable<CroppingF>
    {
        /// <summary>
        /// All margins are zero; ToCropping also returns this for an area without points.
        /// </summary>
        public static CroppingF Zero { get; } = new CroppingF(0, 0, 0, 0);

        public float Left { get; }

        public float Top { get; }

        public float Right { get; }

        public float Bottom { get; }

        /// <summary>
        /// Every margin is checked to be non-negative before any field is set.
        /// </summary>
        public CroppingF(float left, float top, float right, float bottom) : this()
        {
            Verify.Argument.IsNotNegative(left, nameof(left));
            Verify.Argument.IsNotNegative(top, nameof(top));
            Verify.Argument.IsNotNegative(right, nameof(right));
            Verify.Argument.IsNotNegative(bottom, nameof(bottom));

            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public static bool operator ==(CroppingF a, CroppingF b)
        {
            return a.Left == b.Left && a.Top == b.Top && a.Right == b.Right && a.Bottom == b.Bottom;
        }

        public static bool operator !=(CroppingF a, CroppingF b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Combines the four hashes with XOR, so values that differ only by swapped margins, such
        /// as Left 0.1 and Right 0.2 versus Left 0.2 and Right 0.1, share a hash while still
        /// comparing unequal.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Left.GetHashCode() ^ this.Top.GetHashCode() ^ this.Right.GetHashCode() ^ this.Bottom.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is CroppingF)
            {
                var other = (CroppingF)obj;
                return this == other;
            }

            return false;
        }

        public bool Equals(CroppingF other)
        {
            return this == other;
        }

        public override string ToString()
        {
            return $"Left={this.Left}, Top={this.Top}, Right={this.Right}, Bottom={this.Bottom}";
        }
    }
}
