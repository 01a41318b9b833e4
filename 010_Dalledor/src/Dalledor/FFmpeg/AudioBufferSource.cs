using FFmpeg;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents buffer filter for audio.
	/// </summary>
	public sealed class AudioBufferSource : BufferSource
	{
		/// <summary>
		/// Instances are created only inside the library. Ownership follows the ownsPointer
		/// argument passed to the base class.
		/// </summary>
		internal unsafe AudioBufferSource(FilterGraph filterGraph, AVFilterContext* context, bool ownsPointer)
			: base(filterGraph, context, ownsPointer) { }
	}
}
