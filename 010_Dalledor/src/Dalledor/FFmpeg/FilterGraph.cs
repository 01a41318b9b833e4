using FFmpeg;
using System;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Provides filtering.
	/// </summary>
	public partial class FilterGraph : IDisposable
	{
		#region Fields
		private unsafe AVFilterGraph* _graph;
		private readonly Boolean _ownsPointer;
		#endregion

		#region Constructors
		/// <summary>
		/// When ownsPointer is false the native graph belongs to someone else, so the finalizer is
		/// suppressed and will not release it.
		/// </summary>
		internal unsafe FilterGraph(AVFilterGraph* graph, Boolean ownsPointer)
		{
			_graph = graph;
			_ownsPointer = ownsPointer;

			if (ownsPointer is false)
				GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Allocates new instance and associates native object with it.
		/// </summary>
		public unsafe FilterGraph()
			: this(Allocate(), ownsPointer: true) { }
		#endregion

		#region Destructors
		/// <summary>
		/// The finalizer runs only for owned graphs and releases the native graph if Dispose was
		/// never called.
		/// </summary>
		~FilterGraph()
		{
			DisposeCore();
		}
		#endregion

		#region Pointers
		internal unsafe AVFilterGraph* Pointer
			=> _graph;

		private unsafe AVFilterGraph* SafeGetPointer()
		{
			Verify.State.IsNotDisposed(this, IsDisposed);
			return _graph;
		}
		#endregion

		#region IsDisposed
		/// <summary>
		/// Indicates whether current instance is disposed.
		/// </summary>
		public Boolean IsDisposed { get; private set; }
		#endregion

		#region Methods
		/// <summary>
		/// Allocates new <see cref="FilterContext"/> object of the specified filter.
		/// </summary>
		/// <param name="filter"><see cref="Filter"/> instance representing filter to instantiate.</param>
		/// <returns>Newly allocated filter context.</returns>
		public unsafe FilterContext AllocateFilterContext(Filter filter, String name = null)
		{
			Verify.Argument.IsNotNull(filter, nameof(filter));
			Verify.State.IsNotDisposed(this, IsDisposed);

			AVFilterContext* ptr = AllocateFilterContextCore(filter.Pointer, name);
			// The filter context is created with ownsPointer false; its lifetime is tied to this
			// graph, which releases it.
			return new FilterContext(this, ptr, ownsPointer: false);
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Disposes current instance and native object associated with it.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed is false)
			{
				DisposeCore();
				// The finalizer is suppressed after cleanup, so the native graph is released only
				// once.
				GC.SuppressFinalize(this);
				IsDisposed = true;
			}
		}
		#endregion
		#region ToString
		/// <summary>
		/// Returns the string representation of filter graph. Should be the same as the graph defined by a call to avfilter_graph_parse().
		/// </summary>
		/// <returns>Filter graph string representation.</returns>
		public override String ToString()
		{
			if (IsDisposed)
				return String.Empty;

			// Returns an empty string instead of null, both after disposal and when the dump
			// produces nothing.
			return Dump() ?? String.Empty;
		}
		#endregion
	}
}
