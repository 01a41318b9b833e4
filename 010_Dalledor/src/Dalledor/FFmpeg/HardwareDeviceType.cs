namespace Dalledor.FFmpeg
{
	/// <summary>
	/// The values of FFmpeg's native <c>AVHWDeviceType</c> (FFmpeg 5.1), so that a value casts to the native one.
	/// </summary>
	public enum HardwareDeviceType
	{
		None = 0,
		Vdpau = 1,
		Cuda = 2,
		Vaapi = 3,
		Dxva2 = 4,
		Qsv = 5,
		Videotoolbox = 6,
		D3d11va = 7,
		Drm = 8,
		Opencl = 9,
		Mediacodec = 10,
		Vulkan = 11,
	}
}
