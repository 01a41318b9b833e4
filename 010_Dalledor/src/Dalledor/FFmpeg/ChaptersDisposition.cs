/*
 * Whether chapters are placed in the header or the trailer.
 */
namespace Dalledor.FFmpeg
{
	public enum ChaptersDisposition
	{
		Header = 0,
		Trailer = 1
	}
}
