/*
 * Produces Legendre polynomials by index, seeding 1 and x and deriving higher ones with the
 * three-term recurrence. Results are memoized in a static sorted dictionary, so each index is
 * built once and later calls return the same instance.
 */
namespace Dalledor.Algebra.Polinoms {
    using System.Collections.Generic;

    public static class LegandrPolinoms {
        private static readonly SortedDictionary<int, Polinom> NumericLegandr;

        static LegandrPolinoms() {
            NumericLegandr = new SortedDictionary<int, Polinom>();
            NumericLegandr.Add(0, new Polinom(new SimplePolinom(1.0, 0)));
            NumericLegandr.Add(1, new Polinom(new SimplePolinom(1.0, 1)));
        }

        public static Polinom AtNumber(int index) {
            switch (index) {
                case 0:
                    return NumericLegandr[0];
                case 1:
                    return NumericLegandr[1];
                default:
                    if (!NumericLegandr.ContainsKey(index)) {
                        var p1 = AtNumber(index - 1);
                        var p2 = AtNumber(index - 2);
                        var kIn = index - 1;
                        // With n = index and kIn = n - 1 this is n·P(n) = (2n - 1)·x·P(n-1) - (n -
                        // 1)·P(n-2); for n = 2 it gives (3x² - 1) / 2.
                        var res = (new Polinom(new SimplePolinom(2 * kIn + 1, 1)) * p1) - ((double)kIn * p2);
                        res /= index;
                        NumericLegandr.Add(index, res);
                    }
                    return NumericLegandr[index];
            }
        }
    }
}
