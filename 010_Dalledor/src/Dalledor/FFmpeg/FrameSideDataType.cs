namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVFrameSideDataType</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum FrameSideDataType
	{
		Panscan = 0,
		A53Cc = 1,
		Stereo3d = 2,
		Matrixencoding = 3,
		DownmixInfo = 4,
		Replaygain = 5,
		Displaymatrix = 6,
		Afd = 7,
		MotionVectors = 8,
		SkipSamples = 9,
		AudioServiceType = 10,
		MasteringDisplayMetadata = 11,
		GopTimecode = 12,
		Spherical = 13,
		ContentLightLevel = 14,
		IccProfile = 15,
		S12mTimecode = 16,
		DynamicHdrPlus = 17,
		RegionsOfInterest = 18,
		VideoEncParams = 19,
		SeiUnregistered = 20,
		FilmGrainParams = 21,
		DetectionBboxes = 22,
		DoviRpuBuffer = 23,
		DoviMetadata = 24,
		DynamicHdrVivid = 25,
	}
}
