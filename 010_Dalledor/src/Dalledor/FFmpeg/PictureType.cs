namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVPictureType</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum PictureType
	{
		None = 0,
		I = 1,
		P = 2,
		B = 3,
		S = 4,
		Si = 5,
		Sp = 6,
		Bi = 7,
	}
}
