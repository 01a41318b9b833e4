/*
 * Models one term Koef·x^Pow as an immutable value, with every operator returning a new term.
 * Addition and subtraction require equal powers, while multiplication multiplies the coefficients
 * and adds the powers.
 */
namespace Dalledor.Algebra.Polinoms {
    using Math = System.Math;
    using System;

    internal sealed class SimplePolinom {
        public SimplePolinom(double koef, int pow) {
            Pow = pow;
            Koef = koef;
        }

        public int Pow { get; }
        public double Koef { get; }

        /// <summary>
        /// Only an exact 0.0 coefficient counts as empty.
        /// </summary>
        public bool IsEmpty => Koef == 0.0;

        public double Calculate(double argument) {
            return Koef * Math.Pow(argument, Pow);
        }

        /// <summary>
        /// Applies the power rule rang times; asking for more derivatives than the power yields the
        /// zero term at power 0.
        /// </summary>
        public SimplePolinom Differincial(int rang) {
            if (rang > Pow)
                return new SimplePolinom(0.0, 0);
            var i = 0;
            double koef = Koef;
            // Multiplies the coefficient by Pow, Pow - 1 and so on for rang factors, so 3x^4 with
            // rang 2 gives 3·4·3 = 36 at power 2.
            while (i++ < rang) {
                koef *= (Pow - i + 1);
            }
            return new SimplePolinom(koef, Pow - rang);
        }

        public bool Equals(SimplePolinom simplePolinom) {
            // Powers must match exactly, but coefficients only within 0.0001.
            return (Pow == simplePolinom.Pow) && Math.Abs(Koef - simplePolinom.Koef) < 0.0001;
        }

        public override bool Equals(object obj) {
            var simple = obj as SimplePolinom;
            return simple != null && Equals(simple);
        }

        public override int GetHashCode() {
            unchecked {
                return (Pow * 397) ^ Koef.GetHashCode();
            }
        }

        public override string ToString() {
            if (Pow != 0)
                return $"{Koef}*x^{Pow}";
            return $"{Koef}";
        }

        public static SimplePolinom operator +(SimplePolinom poli1, SimplePolinom poli2) {
            // Throws ArgumentException when the powers differ, since only like terms are combined.
            if (poli1.Pow != poli2.Pow) throw new ArgumentException("Pow");
            return new SimplePolinom(poli1.Koef + poli2.Koef, poli2.Pow);
        }

        public static SimplePolinom operator -(SimplePolinom poli1, SimplePolinom poli2) {
            if (poli1.Pow != poli2.Pow) throw new ArgumentException("Pow");
            return new SimplePolinom(poli1.Koef - poli2.Koef, poli2.Pow);
        }

        public static SimplePolinom operator -(SimplePolinom poli) {
            return new SimplePolinom(-poli.Koef, poli.Pow);
        }

        public static SimplePolinom operator *(SimplePolinom poli, double param) {
            return new SimplePolinom(poli.Koef * param, poli.Pow);
        }

        public static SimplePolinom operator *(double param, SimplePolinom poli) {
            return (poli * param);
        }

        public static SimplePolinom operator /(SimplePolinom poli, double param) {
            return new SimplePolinom(poli.Koef / param, poli.Pow);
        }

        /// <summary>
        /// For example, 2x^3 times 5x gives 10x^4.
        /// </summary>
        public static SimplePolinom operator *(SimplePolinom poli1, SimplePolinom poli2) {
            return new SimplePolinom(poli1.Koef * poli2.Koef, poli1.Pow + poli2.Pow);
        }
    }
}
