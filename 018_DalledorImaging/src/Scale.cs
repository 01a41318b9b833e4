/*
 * Maps an integer position between two ranges of different length. From the shorter range each
 * unit maps to a run of units in the longer one; from the longer range each unit maps to the
 * single unit whose run contains it. Positions inside the range use a table cached for one pair of
 * lengths and rebuilt when either changes, so each instance holds mutable state; positions outside
 * are computed directly.
 */
using System;

namespace Dalledor.Imaging
{
    using Math = System.Math;
    internal sealed class Scale
    {
        private Interval[] _correspond;
        private int _minRange;
        private int _maxRange;

        public Interval Convert(int value, int fromRange, int toRange)
        {
            if (fromRange == toRange)
                return new Interval(value, value);

            return fromRange < toRange ? ConvertMinToMax(value, fromRange, toRange) : ConvertMaxToMin(value, toRange, fromRange);
        }

        private Interval ConvertMaxToMin(int value, int minRange, int maxRange)
        {
            if (value < 0 || value >= maxRange)
                return CalcMaxToMin(value, minRange, maxRange);

            if (minRange != _minRange || maxRange != _maxRange)
                BuildScale(minRange, maxRange);

            // Linear scan for the run that contains value; the result is an interval with equal
            // ends.
            for (int i = 0; i < _correspond.Length; i++)
            {
                if (value >= _correspond[i].Left && value <= _correspond[i].Right)
                    return new Interval(i, i);
            }

            throw new ArgumentException("Out of range", "value");
        }

        private Interval ConvertMinToMax(int value, int minRange, int maxRange)
        {
            if (value < 0 || value >= minRange)
                return CalcMinToMax(value, minRange, maxRange);

            if (minRange != _minRange || maxRange != _maxRange)
                BuildScale(minRange, maxRange);

            return _correspond[value];
        }

        /// <summary>
        /// Entry i is the run of the longer range covered by unit i of the shorter one: Left is
        /// i*max/min rounded, and each Right is the next Left minus one. With min 3 and max 10 the
        /// runs are 0..2, 3..6 and 7..9.
        /// </summary>
        private void BuildScale(int minRange, int maxRange)
        {
            Verify.Argument.IsPositive(minRange, "minRange");
            Verify.Argument.IsPositive(maxRange, "maxRange");

            _minRange = minRange;
            _maxRange = maxRange;

            _correspond = new Interval[_minRange];
            // The loop sets only the previous entry's Right, so the last entry's Right is set
            // here.
            _correspond[_minRange - 1].Right = _maxRange - 1;

            for (int i = 0; i < _minRange; i++)
            {
                _correspond[i].Left = (int)Math.Round((double)(i*_maxRange)/(double)_minRange);
                if (i != 0)
                    _correspond[i - 1].Right = _correspond[i].Left - 1;
            }
        }

        private static Interval CalcMinToMax(int val, int minRange, int maxRange)
        {
            Verify.Argument.IsPositive(minRange, "minRange");
            Verify.Argument.IsPositive(maxRange, "maxRange");

            return new Interval((int) Math.Round((double)(val*maxRange)/(double)minRange),
                 (int)Math.Round((double)((val + 1) * maxRange) / (double)minRange) - 1);
        }

        private static Interval CalcMaxToMin(int val, int minRange, int maxRange)
        {
            Verify.Argument.IsPositive(minRange, "minRange");
            Verify.Argument.IsPositive(maxRange, "maxRange");

            // The cast truncates toward zero, so with min 3 and max 10 a value of -1 gives 0.
            int coord = (int) ((double)(val*minRange)/(double)maxRange);
            return new Interval(coord, coord);
        }
    }
}
