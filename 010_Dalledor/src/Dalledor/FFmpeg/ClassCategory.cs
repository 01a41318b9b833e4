namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVClassCategory</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum ClassCategory
	{
		Na = 0,
		Input = 1,
		Output = 2,
		Muxer = 3,
		Demuxer = 4,
		Encoder = 5,
		Decoder = 6,
		Filter = 7,
		BitstreamFilter = 8,
		Swscaler = 9,
		Swresampler = 10,
		DeviceVideoOutput = 40,
		DeviceVideoInput = 41,
		DeviceAudioOutput = 42,
		DeviceAudioInput = 43,
		DeviceOutput = 44,
		DeviceInput = 45,
		Nb = 46,
	}
}
