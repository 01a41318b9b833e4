namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVAudioServiceType</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum AudioServiceType
	{
		Main = 0,
		Effects = 1,
		VisuallyImpaired = 2,
		HearingImpaired = 3,
		Dialogue = 4,
		Commentary = 5,
		Emergency = 6,
		VoiceOver = 7,
		Karaoke = 8,
		Nb = 9,
	}
}
