/*
 * Lays out a plain grid of equal single-cell slots.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Dalledor.Video.Controls
{
	public class UniformGridLayout : VideoGridLayout
	{
		private string _name;
		public UniformGridLayout(int columns, int rows, bool hasExternalBorders = true)
			: base(columns, rows,hasExternalBorders) { }

		/// <summary>
		/// The name is computed once and cached, for example "Regular2x3" for 2 columns and 3 rows.
		/// </summary>
		public override string Name => _name ?? (_name = string.Format(CultureInfo.InvariantCulture, "Regular{0}x{1}", Columns, Rows));

		/// <summary>
		/// Slots are produced row by row with ids from 0 to Columns*Rows-1. For 2 columns and 3
		/// rows, row 1 holds ids 2 and 3.
		/// </summary>
		public override IEnumerable<VideoImageSlotGeometry> GetSlots() {
			var slotId = 0;
			for(int row = 0; row < Rows; row++) {
				for(int col = 0; col < Columns; col++) {
					yield return new VideoImageSlotGeometry(slotId++, col, row, 1, 1, GetBorders(row, col, 1, 1));
				}
			}
		}
	}
}
