/*
 * Wraps a native filter context as a FilterContext that also serves as an IFrameProducer, passing
 * construction straight to the base.
 */
using FFmpeg;
using System;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents sink buffer.
	/// </summary>
	public class BufferSink : FilterContext, IFrameProducer
	{
		internal unsafe BufferSink(FilterGraph filterGraph, AVFilterContext* context, Boolean ownsPointer)
			: base(filterGraph, context, ownsPointer) { }
	}
}
