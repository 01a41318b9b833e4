namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVColorPrimaries</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum ColorPrimaries
	{
		Reserved0 = 0,
		Bt709 = 1,
		Unspecified = 2,
		Reserved = 3,
		Bt470m = 4,
		Bt470bg = 5,
		Smpte170m = 6,
		Smpte240m = 7,
		Film = 8,
		Bt2020 = 9,
		Smpte428 = 10,
		Smptest4281 = 10,
		Smpte431 = 11,
		Smpte432 = 12,
		Ebu3213 = 22,
		JedecP22 = 22,
		Nb = 23,
	}
}
