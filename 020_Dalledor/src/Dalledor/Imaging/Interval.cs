/*
 * Holds an integer range from Left to Right used by Scale; the default Empty is 0...0.
 */
using System.Globalization;

namespace Dalledor.Imaging
{
    internal struct Interval
    {
        public static readonly Interval Empty;

        public int Left { get; internal set; }

        public int Right { get; internal set; }

        public Interval(int left, int right)
        {
            Left = left;
            Right = right;
        }

        public int Center
        {
            // Integer division truncates, e.g. 3...6 gives 4.
            get { return (Left + Right) / 2; }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}...{1}", Left, Right);
        }

        public Interval Shift(int shift)
        {
            // Both ends move by the same amount, e.g. 2...5 shifted by 3 gives 5...8.
            return new Interval(Left + shift, Right + shift);
        }
    }
}
