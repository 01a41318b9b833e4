namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVDiscard</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum Discard
	{
		None = -16,
		Default = 0,
		Nonref = 8,
		Bidir = 16,
		Nonintra = 24,
		Nonkey = 32,
		All = 48,
	}
}
