namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVOptionType</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum OptionType
	{
		Flags = 0,
		Int = 1,
		Int64 = 2,
		Double = 3,
		Float = 4,
		String = 5,
		Rational = 6,
		Binary = 7,
		Dict = 8,
		Uint64 = 9,
		Const = 10,
		ImageSize = 11,
		PixelFmt = 12,
		SampleFmt = 13,
		VideoRate = 14,
		Duration = 15,
		Color = 16,
		ChannelLayout = 17,
		Bool = 18,
		Chlayout = 19,
	}
}
