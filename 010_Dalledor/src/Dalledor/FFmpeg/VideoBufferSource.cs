using FFmpeg;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents buffer filter for video.
	/// </summary>
	public sealed class VideoBufferSource : BufferSource
	{
		/// <summary>
		/// Instances are created only inside the library. Ownership follows the ownsPointer
		/// argument passed to the base class.
		/// </summary>
		internal unsafe VideoBufferSource(FilterGraph filterGraph, AVFilterContext* context, bool ownsPointer)
			: base(filterGraph, context, ownsPointer) { }
	}
}
