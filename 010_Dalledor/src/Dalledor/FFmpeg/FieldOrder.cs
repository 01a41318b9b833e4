namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVFieldOrder</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum FieldOrder
	{
		Unknown = 0,
		Progressive = 1,
		Tt = 2,
		Bb = 3,
		Tb = 4,
		Bt = 5,
	}
}
