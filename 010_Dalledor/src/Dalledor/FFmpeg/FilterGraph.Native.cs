/*
 * Holds the native calls behind FilterGraph: allocating the graph and filter instances inside it,
 * dumping the graph as text, and freeing an owned graph. Allocation failures surface as
 * OutOfMemoryException. Native strings made here are freed on every path, exceptions included.
 */
using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg
{
	// The native filter graph (avfilter_graph_alloc, avfilter_graph_alloc_filter,
	// avfilter_graph_dump, avfilter_graph_free).
	public partial class FilterGraph
	{
		private static unsafe AVFilterGraph* Allocate()
		{
			var graph = lib.avfilter.avfilter_graph_alloc();
			if (graph == null)
				throw new System.OutOfMemoryException();

			return graph;
		}

		private unsafe AVFilterContext* AllocateFilterContextCore(AVFilter* filter, string? name)
		{
			// avfilter_graph_alloc_filter keeps its own copy of the name, so the finally can free
			// this one once the call returns.
			sbyte* nativeName = Allocator.AllocateString(Encoding.UTF8, name);
			try
			{
				var context = lib.avfilter.avfilter_graph_alloc_filter(SafeGetPointer(), filter, nativeName);
				if (context == null)
					throw new System.OutOfMemoryException();

				return context;
			}
			finally
			{
				if (nativeName != null)
					Memory.Free(nativeName);
			}
		}

		/// <summary>
		/// The graph in a human-readable form (avfilter_graph_dump).
		/// </summary>
		private unsafe string? Dump()
		{
			var text = lib.avfilter.avfilter_graph_dump(SafeGetPointer(), null);
			if (text == null)
				return null;

			try
			{
				return Utility.AsManagedString(Encoding.UTF8, text);
			}
			finally
			{
				// FFmpeg allocated the dump, so av_free releases it after the conversion, and also
				// when the conversion throws.
				lib.avutil.av_free(text);
			}
		}

		private unsafe void DisposeCore()
		{
			// The field is cleared first, so a repeated disposal frees nothing twice; a borrowed
			// graph is left to its owner.
			var graph = _graph;
			_graph = null;
			if (_ownsPointer && graph != null)
				lib.avfilter.avfilter_graph_free(&graph);
		}
	}
}
