using FFmpeg;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents buffer sink for video.
	/// </summary>
	public sealed class VideoBufferSink : BufferSink
	{
		/// <summary>
		/// Created only inside the library; ownership is passed to the base class.
		/// </summary>
		internal unsafe VideoBufferSink(FilterGraph filterGraph, AVFilterContext* context, bool ownsPointer)
			: base(filterGraph, context, ownsPointer) { }
	}
}
