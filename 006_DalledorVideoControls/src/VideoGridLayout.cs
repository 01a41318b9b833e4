/*
 * Base for grid layouts: it holds positive column and row counts and a border flag, leaves the
 * name and slot geometry to subclasses, and gives them GetBorders to compute each slot's border
 * thickness.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Dalledor.Layout;

namespace Dalledor.Video.Controls
{
    public abstract class VideoGridLayout : IVideoGridLayout
    {
        public abstract string Name { get; }

        public abstract IEnumerable<VideoImageSlotGeometry> GetSlots();

        protected VideoGridLayout(int columns, int rows, 
                                  bool hasExternalBorders = true)
        {
            Verify.Argument.IsPositive(columns, nameof(columns));
            Verify.Argument.IsPositive(rows, nameof(rows));

            Columns = columns;
            Rows = rows;
            HasExternalBorders = hasExternalBorders;
        }

        protected bool HasExternalBorders { get; }

        public int Columns { get; }

        public int Rows { get; }

        protected virtual IScalable<Padding> MakeScalable(Padding value)
        {
            return Scalable.Constant(value);
        }

        /// <summary>
        /// A 1×1 grid has no borders; with external borders every side is 1. Otherwise only sides
        /// facing another cell get 1: in a 3-column, 2-row grid, row 0, column 2 gives (1, 0, 0,
        /// 1).
        /// </summary>
        protected virtual IScalable<Padding> GetBorders(int row, int column, int rowSpan = 1, int columnSpan = 1)
        {
            if (Rows == 1 && Columns == 1)
            {
                return null;
            }

            if (HasExternalBorders)
            {
                return MakeScalable(new Padding(1));
            }

            int left = column > 0 ? 1 : 0;
            int top = row > 0 ? 1 : 0;
            int right = column < (Columns - columnSpan) ? 1 : 0;
            int bottom = row < (Rows - rowSpan) ? 1 : 0;

            return MakeScalable(new Padding(left, top, right, bottom));
        }

        public override string ToString() => Name;
    }
}
