using FFmpeg;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents buffer sink for audio.
	/// </summary>
	public sealed class AudioBufferSink : BufferSink
	{
		/// <summary>
		/// Created only inside the library; ownership is passed to the base class.
		/// </summary>
		internal unsafe AudioBufferSink(FilterGraph filterGraph, AVFilterContext* context, bool ownsPointer)
			: base(filterGraph, context, ownsPointer) { }
	}
}
