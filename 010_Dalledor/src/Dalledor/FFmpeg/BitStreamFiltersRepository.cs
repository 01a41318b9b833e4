/*
 * Lists the available bitstream filters and maps native AVBitStreamFilter pointers to managed
 * wrappers through a StaticWrappersLookup that builds them with CreateWrapper. The enumerator
 * keeps an opaque native iteration state plus the current filter pointer, and resolves Current
 * through the same lookup.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FFmpeg;

namespace Dalledor.FFmpeg;

[EditorBrowsable(EditorBrowsableState.Never)]
public unsafe partial class BitStreamFiltersRepository : IEnumerable<BitStreamFilter> {
	private static BitStreamFilter CreateWrapper(nint pointer)
		=> new((AVBitStreamFilter*) pointer);

	private readonly StaticWrappersLookup<AVBitStreamFilter, BitStreamFilter> _lookup = new(CreateWrapper);

	internal BitStreamFiltersRepository() { }

	/// <summary>
	/// Used by BitStreamFilterContext to turn its context's filter pointer into the matching
	/// wrapper.
	/// </summary>
	internal BitStreamFilter GetBitStreamFilter(AVBitStreamFilter* filter)
		=> _lookup.GetWrapper(filter);

	public Enumerator GetEnumerator()
		=> new(_lookup);

	IEnumerator<BitStreamFilter> IEnumerable<BitStreamFilter>.GetEnumerator()
		=> GetEnumerator();
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		=> GetEnumerator();

	public partial struct Enumerator : IEnumerator<BitStreamFilter> {
		private readonly StaticWrappersLookup<AVBitStreamFilter, BitStreamFilter> _lookup;
		/// <summary>
		/// Opaque cursor for native filter iteration; null marks the start, which is why the
		/// constructor and Reset both set it.
		/// </summary>
		private void* _state;
		private AVBitStreamFilter* _current;

		internal Enumerator(StaticWrappersLookup<AVBitStreamFilter, BitStreamFilter> lookup) {
			_lookup = lookup;
			_state = null;
			_current = null;
		}

		public BitStreamFilter Current
			=> _lookup.GetRequiredWrapper(_current);
		object System.Collections.IEnumerator.Current => Current;

		/// <summary>
		/// Clearing both the cursor and the current pointer restarts enumeration from the first
		/// filter.
		/// </summary>
		public void Reset() {
			_state = null;
			_current = null;
		}

		public void Dispose() { }
	}
}
