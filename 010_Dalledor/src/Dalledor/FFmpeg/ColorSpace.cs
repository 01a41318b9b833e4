namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVColorSpace</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum ColorSpace
	{
		Rgb = 0,
		Bt709 = 1,
		Unspecified = 2,
		Reserved = 3,
		Fcc = 4,
		Bt470bg = 5,
		Smpte170m = 6,
		Smpte240m = 7,
		Ycgco = 8,
		Ycocg = 8,
		Bt2020Ncl = 9,
		Bt2020Cl = 10,
		Smpte2085 = 11,
		ChromaDerivedNcl = 12,
		ChromaDerivedCl = 13,
		Ictcp = 14,
		Nb = 15,
	}
}
