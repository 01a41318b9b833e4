namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVColorRange</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum ColorRange
	{
		Unspecified = 0,
		Mpeg = 1,
		Jpeg = 2,
		Nb = 3,
	}
}
