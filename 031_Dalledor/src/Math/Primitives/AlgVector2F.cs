/*
 * Mutable two-component float vector used for both points and directions. X and Y are aliases for
 * the public fields Value1 and Value2. Every operator builds a new value component by component
 * and leaves its operands unchanged.
 */
using System;

namespace Dalledor.Math.Primitives
{
    public struct AlgVector2F
    {
        /// <summary>
        /// Has no initializer, so it holds the default (0, 0). Callers copy it and then set its
        /// fields.
        /// </summary>
        public static readonly AlgVector2F Empty;

        public float Value1;
        public float Value2;

        public float X { get { return Value1; } set { Value1 = value; } }
        public float Y { get { return Value2; } set { Value2 = value; } }

        public AlgVector2F(float value1, float value2)
        {
            this.Value1 = value1;
            this.Value2 = value2;
        }

        public static AlgVector2F operator +(AlgVector2F algVector1, AlgVector2F algVector2)
            => new AlgVector2F(algVector1.X + algVector2.X, algVector1.Y + algVector2.Y);
        public static AlgVector2F operator -(AlgVector2F algVector1, AlgVector2F algVector2)
            => new AlgVector2F(algVector1.X - algVector2.X, algVector1.Y - algVector2.Y);
        public static AlgVector2F operator *(AlgVector2F algVector, float value)
            => new AlgVector2F(algVector.X * value, algVector.Y * value);
        /// <summary>
        /// Componentwise product, not a dot product: (2,3)*(4,5) gives (8,15).
        /// </summary>
        public static AlgVector2F operator *(AlgVector2F algVector1, AlgVector2F algVector2)
            => new AlgVector2F(algVector1.X * algVector2.X, algVector1.Y * algVector2.Y);
        public static AlgVector2F operator /(AlgVector2F algVector, float value)
            => new AlgVector2F(algVector.X / value, algVector.Y / value);
        /// <summary>
        /// Divides each component on its own, so a zero component in the divisor gives an infinity
        /// or NaN under float rules.
        /// </summary>
        public static AlgVector2F operator /(AlgVector2F algVector1, AlgVector2F algVector2)
            => new AlgVector2F(algVector1.X / algVector2.X, algVector1.Y / algVector2.Y);
        public static AlgVector2F operator -(AlgVector2F algVector)
            => new AlgVector2F(-algVector.X, -algVector.Y);
    }
}
