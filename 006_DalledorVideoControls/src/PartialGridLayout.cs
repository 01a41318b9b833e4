/*
 * Lays out a grid whose top-left block is merged into one large slot, with single-cell slots
 * filling the rest.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Dalledor.Video.Controls
{
	public class PartialGridLayout : VideoGridLayout
	{
		private readonly int _largeControlColumns;
		private readonly int _largeControlRows;
		private string _name;
		public PartialGridLayout(int columns, int rows, int largeControlColumns, int largeControlRows, bool hasExternalBorders = true)
			: base(columns, rows, hasExternalBorders) 
		{
			// The large block must span at least one cell and fit within the grid, both
			// horizontally and vertically.
			Verify.Argument.IsInRange(1, largeControlColumns, columns, nameof(largeControlColumns));
			Verify.Argument.IsInRange(1, largeControlRows, rows, nameof(largeControlRows));
			_largeControlColumns = largeControlColumns;
			_largeControlRows = largeControlRows;
		}
		/// <summary>
		/// The name is built once on first access and cached. For example, Partial4x4With2x2 gives
		/// "Partial4x4With2x2Large".
		/// </summary>
		public override string Name 
			=> _name ?? (_name = string.Format(CultureInfo.InvariantCulture, "Partial{0}x{1}With{2}x{3}Large",
				Columns, Rows, _largeControlColumns, _largeControlRows));

		/// <summary>
		/// Cells are visited row by row, and those inside the large block are skipped. Small slots
		/// therefore get ids 0 upward; for 4x4 with 2x2 that is 12 slots, ids 0 to 11. The large
		/// slot is yielded last with id -1.
		/// </summary>
		public override IEnumerable<VideoImageSlotGeometry> GetSlots() 
		{
			var slotId = 0;
			for (int row = 0; row < Rows; row++) {
				for (int column = 0; column < Columns; column++) {
					if (column >= _largeControlColumns || row >= _largeControlRows)
						yield return new VideoImageSlotGeometry(slotId++, column, row, 1, 1, GetBorders(row, column, 1, 1));
				}
			}
			yield return new VideoImageSlotGeometry(-1, 0, 0, _largeControlColumns, _largeControlRows, GetBorders(0, 0, _largeControlRows, _largeControlColumns));
		}
	}
}
