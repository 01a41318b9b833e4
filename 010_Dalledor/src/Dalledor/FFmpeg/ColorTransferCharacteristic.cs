namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVColorTransferCharacteristic</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum ColorTransferCharacteristic
	{
		Reserved0 = 0,
		Bt709 = 1,
		Unspecified = 2,
		Reserved = 3,
		Gamma22 = 4,
		Gamma28 = 5,
		Smpte170m = 6,
		Smpte240m = 7,
		Linear = 8,
		Log = 9,
		LogSqrt = 10,
		Iec6196624 = 11,
		Bt1361Ecg = 12,
		Iec6196621 = 13,
		Bt202010 = 14,
		Bt202012 = 15,
		Smpte2084 = 16,
		Smptest2084 = 16,
		Smpte428 = 17,
		Smptest4281 = 17,
		AribStdB67 = 18,
		Nb = 19,
	}
}
