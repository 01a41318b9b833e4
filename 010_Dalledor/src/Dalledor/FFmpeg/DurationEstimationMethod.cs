namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVDurationEstimationMethod</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum DurationEstimationMethod
	{
		Pts = 0,
		Stream = 1,
		Bitrate = 2,
	}
}
