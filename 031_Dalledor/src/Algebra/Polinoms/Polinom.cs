/*
 * Represents a polynomial as a sorted map from power to a single coefficient term, merging terms
 * that share a power when it is built. Arithmetic operators copy the term maps into temporary
 * dictionaries, combine matching powers, and construct a new Polinom, so operands stay unchanged.
 * Evaluation and printing walk the terms in ascending power order.
 */
namespace Dalledor.Algebra.Polinoms {
    using System.Collections.Generic;
    using System.Linq;

    public sealed class Polinom {
        /// <summary>
        /// Keyed by power; each value's Pow equals its key, which the operators rely on when
        /// merging terms.
        /// </summary>
        private readonly SortedDictionary<int, SimplePolinom> _polinom =
            new SortedDictionary<int, SimplePolinom>();

        /// <summary>
        /// Duplicate powers in the input are summed, e.g. elements with Rang 2 and Koeff 3 and 4
        /// become a single 7x² term.
        /// </summary>
        public Polinom(IEnumerable<PolinomElement> poilinom) {
            foreach (var p in poilinom) {
                var sp = new SimplePolinom(p.Koeff, p.Rang);
                if (_polinom.ContainsKey(p.Rang))
                    _polinom[p.Rang] += sp;
                else
                    _polinom.Add(sp.Pow, sp);
            }
        }

        internal Polinom(SimplePolinom p)
            : this(new[] { p }) {
        }

        internal Polinom(IEnumerable<SimplePolinom> poilinom) {
            foreach (var poli in poilinom) {
                if (_polinom.ContainsKey(poli.Pow))
                    _polinom[poli.Pow] += poli;
                else
                    _polinom.Add(poli.Pow, poli);
            }
        }

        /// <summary>
        /// Sums Koef * x^Pow over all terms; an empty polynomial evaluates to 0.
        /// </summary>
        public double Calculate(double argument) {
            return _polinom.Sum(s => s.Value.Calculate(argument));
        }

        public Polinom Differincial(int rang) {
            return Differincial(this, rang);
        }

        /// <summary>
        /// Requires the same set of powers, with each coefficient within 0.0001 of the other's; a
        /// zero-coefficient term still counts as a power that is present.
        /// </summary>
        public bool Equals(Polinom polinom) {
            if (_polinom.Count != polinom._polinom.Count) return false;
            var pp = polinom._polinom;
            foreach (var pair in _polinom) {
                var k = pair.Key;
                if (!pp.ContainsKey(k)) return false;
                var sp = pp[k];
                if (!pair.Value.Equals(sp)) return false;
            }
            return true;
        }

        public override bool Equals(object obj) {
            var polinom = obj as Polinom;
            return polinom != null && Equals(polinom);
        }

        /// <summary>
        /// Seeds the hash with the term count and XORs in the hash of each key/value pair.
        /// </summary>
        public override int GetHashCode() {
            return _polinom.Aggregate(_polinom.Count, (current, p) => current ^ p.GetHashCode());
        }

        /// <summary>
        /// Skips zero coefficients and prefixes later non-negative terms with +, so -1 at power 0
        /// and 3 at power 2 print as "-1 +3*x^2"; with no non-zero terms the result is empty.
        /// </summary>
        public override string ToString() {
            var res = string.Empty;
            foreach (var pair in _polinom) {
                var s = pair.Value;
                if (s.Koef == 0)
                    continue;
                if (string.IsNullOrEmpty(res)) {
                    res = string.Format("{0}", s);
                }
                else {
                    var sign = s.Koef < 0 ? "" : "+";
                    res = string.Format("{0} {1}{2}", res, sign, s);
                }
            }
            return res;
        }

        /// <summary>
        /// Differentiates every term rang times and drops those that become zero, such as constants
        /// on a first derivative.
        /// </summary>
        public static Polinom Differincial(Polinom polinom, int rang) {
            return
                new Polinom(
                    (polinom._polinom.Select(p => p.Value.Differincial(rang)).Where(dif => !dif.IsEmpty)).ToList());
        }

        /// <summary>
        /// Terms that cancel are kept with a zero coefficient rather than removed.
        /// </summary>
        public static Polinom operator +(Polinom polinom1, Polinom polinom2) {
            var dict =
                polinom1._polinom.ToDictionary(simplePolinom => simplePolinom.Key, simplePolinom => simplePolinom.Value);
            foreach (var pair in polinom2._polinom) {
                if (dict.ContainsKey(pair.Key))
                    dict[pair.Key] += pair.Value;
                else
                    dict.Add(pair.Key, pair.Value);
            }
            return new Polinom(dict.Select(pair => pair.Value));
        }

        /// <summary>
        /// Powers found only in the second operand enter negated.
        /// </summary>
        public static Polinom operator -(Polinom polinom1, Polinom polinom2) {
            var dict =
                polinom1._polinom.ToDictionary(simplePolinom => simplePolinom.Key, simplePolinom => simplePolinom.Value);
            foreach (var pair in polinom2._polinom) {
                if (dict.ContainsKey(pair.Key))
                    dict[pair.Key] -= pair.Value;
                else
                    dict.Add(pair.Key, -pair.Value);
            }
            return new Polinom(dict.Select(pair => pair.Value));
        }

        public static Polinom operator *(Polinom polinom, double param) {
            return new Polinom(
                polinom._polinom.ToDictionary(elem => elem.Key, elem => param * elem.Value).Select(pair => pair.Value));
        }

        public static Polinom operator *(double param, Polinom polinom) {
            return (polinom * param);
        }

        public static Polinom operator /(Polinom polinom, double param) {
            return
                new Polinom(
                    polinom._polinom.ToDictionary(elem => elem.Key, elem => elem.Value / param).Select(pair => pair.Value));
        }

        /// <summary>
        /// Multiplies every pair of terms and sums products of equal power, so (x + 1)(x - 1)
        /// yields x² - 1 plus an x term whose coefficient sums to 0.
        /// </summary>
        public static Polinom operator *(Polinom polinom1, Polinom polinom2) {
            Dictionary<int, SimplePolinom> dict = new Dictionary<int, SimplePolinom>();
            var l1 = polinom1._polinom;
            var l2 = polinom2._polinom;
            foreach (var pair1 in l1) {
                var sp1 = pair1.Value;
                foreach (var simplePolinom in l2.Select(pair2 => sp1 * pair2.Value)) {
                    if (dict.ContainsKey(simplePolinom.Pow))
                        dict[simplePolinom.Pow] += simplePolinom;
                    else
                        dict.Add(simplePolinom.Pow, simplePolinom);
                }
            }
            return new Polinom(dict.Select(pair => pair.Value));
        }
    }
}
