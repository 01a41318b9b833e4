/*
 * Mutable struct pairing an integer power with its coefficient, consumed by Polinom's public
 * constructor.
 */
namespace Dalledor.Algebra.Polinoms {
    public struct PolinomElement {
        public PolinomElement(int rang, double koef) :
            this() {
            Rang = rang;
            Koeff = koef;
        }

        public double Koeff { get; set; }
        public int Rang { get; set; }
    }
}
