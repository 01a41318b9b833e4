/*
 * Splits a pixel size into column widths and row heights and answers with offsets and spans for
 * placing slots.
 */
using System.Drawing;

namespace Dalledor.Video.Controls
{
	internal sealed class SlotGrid
	{
		private readonly int _columns;
		private readonly int _rows;

		/// <summary>
		/// Both arrays always hold one entry per column or row, and their entries add up to the
		/// full width or height.
		/// </summary>
		private readonly int[] _columnWidth;
		private readonly int[] _rowHeight;

		private Size _size;

		public SlotGrid(int columns, int rows, Size size) {
			Verify.Argument.IsPositive(columns, nameof(columns));
			Verify.Argument.IsPositive(rows, nameof(rows));
			_columns = columns;
			_rows = rows;
			_columnWidth = new int[columns];
			_rowHeight = new int[rows];
			_size = size;
			Update();
		}

		/// <summary>
		/// Assigning a different size recomputes both arrays; assigning an equal size does nothing.
		/// </summary>
		public Size Size {
			get => _size;
			set {
				if(_size != value) {
					_size = value;
					Update();
				}
			}
		}

		/// <summary>
		/// The offsets come from the starting cell, and the size is the sum of the spanned cells.
		/// All four values are range-checked by the helpers below.
		/// </summary>
		public Rectangle GetSlotBounds(int columnIndex, int columnSpan, int rowIndex, int rowSpan) {
			return new Rectangle(
				GetColumnOffset(columnIndex), GetRowOffset(rowIndex), 
				GetColumnWidth(columnIndex, columnSpan), GetRowHeight(rowIndex, rowSpan));
		}

		/// <summary>
		/// Sums span consecutive entries starting at index. The callers check beforehand that index
		/// plus span stays inside the array.
		/// </summary>
		private static int GetSize(int[] sizes, int index, int span) {
			var result = sizes[index];
			while(--span > 0) {
				result += sizes[++index];
			}
			return result;
		}

		/// <summary>
		/// Adds up all entries before index. For index 0 the loop does not run, so the result is 0.
		/// </summary>
		private static int GetOffset(int[] sizes, int index) {
			var result = 0;
			for(var i = 0; i < index; i++) {
				result += sizes[i];
			}
			return result;
		}

		public int GetColumnOffset(int columnIndex) {
			Verify.Argument.IsInRange(0, columnIndex, _columns - 1, nameof(columnIndex));
			return GetOffset(_columnWidth, columnIndex);
		}

		public int GetRowOffset(int rowIndex) {
			Verify.Argument.IsInRange(0, rowIndex, _rows - 1, nameof(rowIndex));
			return GetOffset(_rowHeight, rowIndex);
		}

		/// <summary>
		/// The span must be between 1 and the column count, and the start column must leave room
		/// for the span.
		/// </summary>
		public int GetColumnWidth(int columnIndex, int columnSpan = 1) {
			Verify.Argument.IsInRange(1, columnSpan, _columns, nameof(columnSpan));
			Verify.Argument.IsInRange(0, columnIndex, _columns - columnSpan, nameof(columnIndex));
			return GetSize(_columnWidth, columnIndex, columnSpan);
		}

		public int GetRowHeight(int rowIndex, int rowSpan = 1) {
			Verify.Argument.IsInRange(1, rowSpan, _rows, nameof(rowSpan));
			Verify.Argument.IsInRange(0, rowIndex, _rows - rowSpan, nameof(rowIndex));
			return GetSize(_rowHeight, rowIndex, rowSpan);
		}

		/// <summary>
		/// Integer division gives each entry the same size, and the last entry takes the remainder.
		/// For example, a width of 100 over 3 columns gives 33, 33 and 34. A size of 0 makes every
		/// entry 0.
		/// </summary>
		private static void Update(int[] sizes, int size) {
			var itemSize = (int)((double)size / sizes.Length);
			for(var i = 0; i < sizes.Length - 1; i++) {
				sizes[i] = itemSize;
			}
			sizes[sizes.Length - 1] = size - itemSize * (sizes.Length - 1);
		}

		private void Update() {
			Update(_columnWidth, _size.Width);
			Update(_rowHeight, _size.Height);
		}
	}
}
