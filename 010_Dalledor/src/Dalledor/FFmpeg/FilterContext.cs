using FFmpeg;
using Dalledor.FFmpeg.Common;
using System;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents an instance of a filter.
	/// </summary>
	public partial class FilterContext : DisposableBase, IOptionsContainer, IPointerProvider
	{
		#region Fields
		private unsafe AVFilterContext* _context;
		private readonly Boolean _ownsPointer;
		#endregion

		#region Constructors
		internal unsafe FilterContext(FilterGraph filterGraph, AVFilterContext* context, Boolean ownsPointer)
		{
			_context = context;
			_ownsPointer = ownsPointer;

			FilterGraph = filterGraph;
			Name = Utility.AsManagedString(context->name);
			// The required lookups throw when the native filter or class has no wrapper, so a
			// context always has a non-null Filter and Class.
			Filter = Library.Filters.GetRequiredFilter(context->filter);
			Class = Library.ClassesLookup.GetRequiredWrapper(context->av_class);
			Options = new ObjectOptions(this);
			Children = new ChildObjects(this, (InstanceLookupDelegate?)null);

			// A context that belongs to a graph is not finalized here; releasing the graph
			// releases the context.
			if (ownsPointer is false)
				GC.SuppressFinalize(this);
		}
		#endregion

		#region Pointers
		internal unsafe AVFilterContext* Pointer
			=> _context;

		unsafe void* IPointerProvider.Pointer
			=> _context;

		private protected unsafe AVFilterContext* SafeGetPointer()
		{
			Verify.State.IsNotDisposed(this, IsDisposed);
			// A context is unusable once its graph is disposed, because the native context is
			// released along with the graph.
			Verify.State.IsFalse(FilterGraph.IsDisposed, "FilterGraph was disposed.");

			return _context;
		}
		#endregion

		#region FilterGraph
		/// <summary>
		/// Gets the <see cref="FilterGraph"/> instance, associated with this <see cref="FilterContext"/>.
		/// </summary>
		public FilterGraph FilterGraph { get; }
		#endregion

		#region Name
		/// <summary>
		/// Gets the name of this filter context instance.
		/// </summary>
		public String Name { get; }
		#endregion

		#region Filter
		/// <summary>
		/// Gets <see cref="Filter"/> instance, representing the filter, which this context is instance of.
		/// </summary>
		public Filter Filter { get; }
		#endregion

		#region Class
		public Class Class { get; }
		#endregion

		#region Options
		/// <inheritdoc/>
		public ObjectOptions Options{ get; }
		#endregion

		#region Children
		/// <inheritdoc/>
		public ChildObjects Children { get; }
		#endregion
	}
}
