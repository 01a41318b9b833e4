/*
 * Chroma sample positions, with 0 meaning unspecified.
 */
namespace Dalledor.FFmpeg
{
	public enum ChromaLocation
	{
		Unspecified = 0,
		Left = 1,
		Center = 2,
		TopLeft = 3,
		Top = 4,
		BottomLeft = 5,
		Bottom = 6
	}
}
