/*
 * Wraps a native filter context as a FilterContext; the constructor hands graph, pointer and
 * ownership flag unchanged to the base.
 */
using FFmpeg;
using System;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents source buffer.
	/// </summary>
	public class BufferSource : FilterContext
	{
		internal unsafe BufferSource(FilterGraph filterGraph, AVFilterContext* context, Boolean ownsPointer)
			: base(filterGraph, context, ownsPointer) { }
	}
}
