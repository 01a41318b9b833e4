/*
 * Presents a fixed FilterPad array as a read-only list. Indexing and Count read the array
 * directly, so an out-of-range index throws the array's own exception.
 */
using Dalledor.FFmpeg.Common;
using System.Collections;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents a collection of <see cref="FilterPad"/> instances.
	/// </summary>
	public sealed partial class FilterPadsCollection : IReadOnlyList<FilterPad>
	{
		#region Fields
		private readonly FilterPad[] _pads;
		#endregion

		#region This
		/// <inheritdoc/>
		public FilterPad this[int index]
			=> _pads[index];
		#endregion

		#region Count
		/// <inheritdoc/>
		public int Count => _pads.Length;
		#endregion

		#region Enumeration
		/// <summary>
		/// Returns the struct enumerator so that foreach over this type avoids boxing; the explicit
		/// interface versions below box it for interface callers.
		/// </summary>
		public ArrayEnumerator<FilterPad> GetEnumerator()
			=> new ArrayEnumerator<FilterPad>(_pads);

		IEnumerator<FilterPad> IEnumerable<FilterPad>.GetEnumerator()
			=> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
			=> GetEnumerator();
		#endregion
	}
}
