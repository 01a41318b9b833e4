using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using FFmpeg;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Represents the rational number.
    /// </summary>    
    public readonly record struct Rational(int Numerator, int Denominator) {
        /// <summary>
        /// Determines whether the specified <see cref="Rational"/> instances are considered equivalent.
        /// </summary>
        /// <param name="left">The first <see cref="Rational"/> to compare.</param>
        /// <param name="right">The second <see cref="Rational"/> to compare.</param>
        /// <returns>
        /// <b>true</b> if the specified <see cref="Rational"/> instances are considered equivalent; otherwise, <b>false</b>.
        /// </returns>
        public static bool AreEquivalent(Rational left, Rational right) {
            // Any two zeros with nonzero denominators count as equal, so 0/1 and 0/-5 match, while
            // 0/0 never matches anything, not even another 0/0.
            if (left.Numerator == 0 && right.Numerator == 0) {
                return left.Denominator != 0 && right.Denominator != 0;
            }

            // With equal denominators the numerators can be compared directly without cross
            // multiplication.
            if (left.Denominator == right.Denominator) {
                // Primitive equality check, -1/0 != 0/0
                if (left.Denominator == 0) {
                    // NaN != Inf
                    return false;
                }

                return left.Numerator == right.Numerator;
            }

            // A zero denominator on only one side means an infinity or NaN against a finite value,
            // which is never equivalent.
            if (left.Denominator == 0 || right.Denominator == 0) {
                return false;
            }

            // Cross multiplication: 1/2 and 2/4 give 1*4 == 2*2. The products are unchecked int
            // arithmetic, so large operands can wrap around.
            var a = left.Numerator * right.Denominator;
            var b = right.Numerator * left.Denominator;
            return a == b;
        }

        /// <summary>
        /// Copies the native numerator and denominator field for field, without reducing.
        /// </summary>
        internal Rational(AVRational rational) : this(rational.num, rational.den) {
        }

       /// <summary>
        /// Initializes a new instance of the <see cref="Rational"/> structure.
        /// </summary>
        /// <param name="Numerator">The numerator value.</param>
        public Rational(int Numerator) : this(Numerator, 1) {
        }

        internal AVRational ToNative() {
            return new AVRational(Numerator, Denominator);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="int"/> to <see cref="Rational"/>.
        /// </summary>
        /// <param name="value">The value to implicitly convert.</param>
        /// <returns>
        /// The resulting <see cref="Rational"/>.
        /// </returns>
        public static implicit operator Rational(int value) {
            // Builds value/1, so 5 becomes 5/1 and prints as "5".
            return new Rational(value);
        }

        /// <summary>
        /// Performs an explicit conversion from <see cref="Rational"/> to <see cref="double"/>
        /// without checking input parameter.
        /// </summary>
        /// <param name="value">The <see cref="Rational"/> value to convert.</param>
        /// <returns>The resulting <see cref="double"/> value.</returns>
        public static explicit operator double(Rational value) {
            // A zero denominator follows IEEE division: 1/0 gives infinity and 0/0 gives NaN.
            return (double)value.Numerator / (double)value.Denominator;
        }


        /// <summary>
        /// Performs an explicit conversion from <see cref="Rational"/> to <see cref="float"/>
        /// without checking input parameter.
        /// </summary>
        /// <param name="value">The <see cref="Rational"/> value to convert.</param>
        /// <returns>The resulting <see cref="float"/> value.</returns>
        public static explicit operator float(Rational value) {
            return (float)value.Numerator / (float)value.Denominator;
        }


        /// <summary>
        /// Performs multiplication operation with the specified left and right parameters.
        /// </summary>
        /// <param name="left">The left <see cref="Rational"/> instance.</param>
        /// <param name="right">The right <see cref="int"/> value.</param>
        /// <returns>
        /// The resulting <see cref="Rational"/> instance.
        /// </returns>
        public static Rational operator *(Rational left, int right) {
            // The result is not reduced: (1/2)*4 gives 4/2, and record equality treats it as
            // different from 2/1.
            return new Rational(left.Numerator * right, left.Denominator);
        }


        /// <summary>
        /// Performs multiplication operation with the specified left and right parameters.
        /// </summary>
        /// <param name="left">The left <see cref="int"/> value.</param>
        /// <param name="right">The right <see cref="Rational"/> instance.</param>
        /// <returns>
        /// The resulting <see cref="Rational"/> instance.
        /// </returns>
        public static Rational operator *(int left, Rational right) {
            return new Rational(right.Numerator * left, right.Denominator);
        }


        /// <summary>
        /// Performs multiplication operation with the specified left and right parameters.
        /// </summary>
        /// <param name="left">The left <see cref="Rational"/> instance.</param>
        /// <param name="right">The right <see cref="Rational"/> instance.</param>
        /// <returns>
        /// The resulting <see cref="Rational"/> instance.
        /// </returns>
        public static Rational operator *(Rational left, Rational right) {
            // Numerators and denominators are multiplied separately and unchecked, so (2/3)*(3/4)
            // gives 6/12, not 1/2.
            return new Rational(left.Numerator * right.Numerator, left.Denominator * right.Denominator);
        }

        /// <summary>
        /// Performs division operation with the specified left and right parameters.
        /// </summary>
        /// <param name="left">The left <see cref="Rational"/> instance.</param>
        /// <param name="right">The right <see cref="int"/> value.</param>
        /// <returns>
        /// The resulting <see cref="Rational"/> instance.
        /// </returns>
        public static Rational operator /(Rational left, int right) {
            // Dividing by zero yields a zero denominator rather than throwing.
            return new Rational(left.Numerator, left.Denominator * right);
        }

        /// <summary>
        /// Performs division operation with the specified left and right parameters.
        /// </summary>
        /// <param name="left">The left <see cref="int"/> value.</param>
        /// <param name="right">The right <see cref="Rational"/> instance.</param>
        /// <returns>
        /// The resulting <see cref="Rational"/> instance.
        /// </returns>
        public static Rational operator /(int left, Rational right) {
            // Multiplies by the reciprocal: 2 / (3/4) gives 8/3. A zero numerator on the right
            // leaves a zero denominator.
            return new Rational(left * right.Denominator, right.Numerator);
        }


        /// <summary>
        /// Performs division operation with the specified left and right parameters.
        /// </summary>
        /// <param name="left">The left <see cref="Rational"/> instance.</param>
        /// <param name="right">The right <see cref="Rational"/> instance.</param>
        /// <returns>
        /// The resulting <see cref="Rational"/> instance.
        /// </returns>
        public static Rational operator /(Rational left, Rational right) {
            // Multiplies by the reciprocal: (1/2)/(3/4) gives 4/6, not reduced.
            return new Rational(left.Numerator * right.Denominator, left.Denominator * right.Numerator);
        }


        /// <summary>
        /// Represents the rational number with unity numerator and denominator.
        /// </summary>
        public static readonly Rational One = new(1);

        /// <summary>
        /// Represents the zero rational value.
        /// </summary>
        public static readonly Rational Zero = new(0);

        /// <summary>
        /// Represents division of the zero numerator by the zero denominator that
        /// complies with the IEEE 754 specification.
        /// </summary>
        public static readonly Rational NaN = new(0, 0);

        /// <inheritdoc />
        public override string ToString() {
            // Whole values print without a denominator, so 3/1 shows as "3" and 3/2 as "3/2". The
            // invariant culture keeps the output free of locale formatting.
            return string.Format(
                CultureInfo.InvariantCulture,
                Denominator == 1 ? "{0}" : "{0}/{1}",
                Numerator,
                Denominator);
        }
    }
}
