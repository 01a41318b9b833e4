/*
 * Maps an integer position between two ranges of different lengths. Going from the shorter range
 * to the longer one yields the block of positions a value covers; going the other way yields the
 * single position whose block contains the value. In-range values use a lookup table built for the
 * last pair of ranges and rebuilt when that pair changes, while out-of-range values are computed
 * directly.
 */
using System;
using Dalledor.Verify;

namespace Dalledor.Imaging
{
    internal sealed class Scale
    {
        #region Variables

        private Interval[] _correspond = Array.Empty<Interval>();

        private int _minRange;
        private int _maxRange;
        #endregion

        #region Public Methods

        #region Convert
        /// <summary>
        /// Преобразует целочисленное значение, заданное в начальном масштабе,
        /// в интервал значений, соответствующих конечному масштабу.
        /// </summary>
        /// <param name="value">Целочисленное значение в начальном масштабе.</param>
        /// <param name="fromRange">Начальный масштаб.</param>
        /// <param name="toRange">Конечный масштаб.</param>
        /// <returns>Интервал конечного диапазона, к которому преобразуется заданное значение</returns>
        public Interval Convert(int value, int fromRange, int toRange)
        {
            if (fromRange == toRange)
                return new Interval(value, value);
            // The arguments are reordered so both private helpers always take the shorter range
            // first.
            if (fromRange >= toRange)
                return this.ConvertMaxToMin(value, toRange, fromRange);
            return ConvertMinToMax(value, fromRange, toRange);
        }
        #endregion

        #endregion

        #region Private Methods

        #region ConvertMaxToMin

        private Interval ConvertMaxToMin(int value, int minRange, int maxRange)
        {
            // Values outside 0 to maxRange - 1 bypass the table and are truncated, e.g. 8 mapped
            // from 8 onto 3 gives 3.
            if (value < 0 || value >= maxRange)
                return CalcMaxToMin(value, minRange, maxRange);
            else
            {
                if (minRange != _minRange || maxRange != _maxRange)
                    BuildScale(minRange, maxRange);

                // Linear scan: for ranges 3 and 8 the table is 0...2, 3...4, 5...7, so value 4
                // maps to 1.
                for (int i = 0; i < _correspond.Length; i++)
                {
                    if (value >= _correspond[i].Left && value <= _correspond[i].Right)
                        return new Interval(i, i);
                }

                throw new ArgumentException("Out of range", "value");
            }
        }

        #endregion

        #region ConvertMinToMax

        private Interval ConvertMinToMax(int value, int minRange, int maxRange)
        {
            if (value < 0 || value >= minRange)
                return CalcMinToMax(value, minRange, maxRange);
            else
            {
                if (minRange != _minRange || maxRange != _maxRange)
                    BuildScale(minRange, maxRange);

                return _correspond[value];
            }
        }
        #endregion

        #region BuildScale
        /// <summary>
        /// Builds one interval per position of the shorter range: Left is i * maxRange / minRange
        /// rounded, and each Right is the next Left minus one; for 3 and 8 the Lefts are 0, 3 and
        /// 5.
        /// </summary>
        private void BuildScale(int minRange, int maxRange)
        {
            Argument.IsPositive(minRange, "minRange");
            Argument.IsPositive(maxRange, "maxRange");

            _minRange = minRange;
            _maxRange = maxRange;
            _correspond = new Interval[_minRange];

            // The last Right is set up front because the loop only fills the Right of the previous
            // entry.
            _correspond[_minRange - 1].Right = _maxRange - 1;

            for (int i = 0; i < _minRange; i++)
            {
                _correspond[i].Left = (int)Math.Round((i * _maxRange) / (double)_minRange);
                if (i != 0)
                    _correspond[i - 1].Right = _correspond[i].Left - 1;
            }
        }
        #endregion

        #region CalcMinToMax

        private static Interval CalcMinToMax(int val, int minRange, int maxRange)
        {
            Argument.IsPositive(minRange, "minRange");
            Argument.IsPositive(maxRange, "maxRange");

            // Uses the same rounding as the table, e.g. value 3 mapped from 3 onto 8 gives 8...10.
            return new Interval((int)Math.Round(val * maxRange / (double)minRange),
                   (int)Math.Round(((val + 1) * maxRange / (double)minRange)) - 1);
        }
        #endregion

        #region CalcMaxToMin

        private static Interval CalcMaxToMin(int val, int minRange, int maxRange)
        {
            Argument.IsPositive(minRange, "minRange");
            Argument.IsPositive(maxRange, "maxRange");

            int l = (int)(val * minRange / (double)maxRange);
            return new Interval(l, l);
        }
        #endregion

        #endregion
    }
}
