/*
 * Gives access to Filter wrappers for native AVFilter pointers through one StaticWrappersLookup,
 * which is handed CreateWrapper as its factory. FilterContext resolves its filter through
 * GetRequiredFilter here. Enumeration uses a struct that shares the same lookup, so Current yields
 * wrappers obtained the same way as the two lookup methods.
 */
using FFmpeg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Provides access to available filters.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class FiltersRepository : IEnumerable<Filter>
	{
		#region Fields
		/// <summary>
		/// Factory given to the lookup: it casts the raw pointer back to AVFilter* and builds a
		/// Filter, whose constructor reads the name, description, pads and class from that pointer.
		/// </summary>
		private static unsafe Filter CreateWrapper(IntPtr ptr)
			=> new Filter((AVFilter*)ptr);

		/// <summary>
		/// Instance field, so each repository owns its own lookup; the lambda only adapts
		/// CreateWrapper to the delegate the lookup expects.
		/// </summary>
		private readonly StaticWrappersLookup<AVFilter, Filter> _lookup = new StaticWrappersLookup<AVFilter, Filter>((IntPtr ptr) => CreateWrapper(ptr));
		#endregion

		#region Constructors
		internal FiltersRepository()
		{ }
		#endregion

		#region Methods
		internal unsafe Filter GetFilter(AVFilter* filter)
			=> _lookup.GetWrapper(filter);

		internal unsafe Filter GetRequiredFilter(AVFilter* filter)
			=> _lookup.GetRequiredWrapper(filter);
		#endregion

		#region Enumeration
		public Enumerator GetEnumerator()
			=> new Enumerator(_lookup);

		IEnumerator<Filter> IEnumerable<Filter>.GetEnumerator()
			=> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
			=> GetEnumerator();
		#endregion

		#region Enumerator
		/// <summary>
		/// Enumerates <see cref="Filter"/> instances in available filters.
		/// </summary>
		public partial struct Enumerator : IEnumerator<Filter>
		{
			#region Private fields
			private readonly StaticWrappersLookup<AVFilter, Filter> _lookup;
			/// <summary>
			/// Opaque native iteration state, kept as void* because the struct only stores it and
			/// never reads through it.
			/// </summary>
			private unsafe void* _state;
			/// <summary>
			/// Native filter that Current hands to GetRequiredWrapper to produce the Filter
			/// wrapper.
			/// </summary>
			private unsafe AVFilter* _current;
			#endregion

			#region Constructors
			/// <summary>
			/// Starts with both pointers null, the same values Reset restores.
			/// </summary>
			internal unsafe Enumerator(StaticWrappersLookup<AVFilter, Filter> lookup)
			{
				_lookup = lookup;
				_state = null;
				_current = null;
			}
			#endregion

			#region Current
			/// <inheritdoc/>
			public unsafe Filter Current => _lookup.GetRequiredWrapper(_current);

			/// <inheritdoc/>
			Object IEnumerator.Current => Current;
			#endregion

			#region Reset
			/// <inheritdoc/>
			public unsafe void Reset()
			{
				// Clearing the state together with the current pointer returns the enumerator to
				// the condition the constructor leaves it in.
				_state = null;
				_current = null;
			}
			#endregion

			#region Dispose
			/// <inheritdoc/>
			public void Dispose()
			{ }
			#endregion
		}
		#endregion
	}
}
