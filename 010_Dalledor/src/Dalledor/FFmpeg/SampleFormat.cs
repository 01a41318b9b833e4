namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVSampleFormat</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum SampleFormat
	{
		None = -1,
		U8 = 0,
		S16 = 1,
		S32 = 2,
		Flt = 3,
		Dbl = 4,
		U8p = 5,
		S16p = 6,
		S32p = 7,
		Fltp = 8,
		Dblp = 9,
		S64 = 10,
		S64p = 11,
		Nb = 12,
	}
}
