/*
 * A view over one native AVCodecHWConfig. On each access it casts the pixel format, setup method
 * flags and hardware device type to managed enums.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

public sealed unsafe class CodecHardwareConfiguration {
	private readonly AVCodecHWConfig* _config;

	internal CodecHardwareConfiguration(AVCodecHWConfig* config) {
		_config = config;
	}

	public PixelFormat PixelFormat
		=> (PixelFormat) _config->pix_fmt;
	public CodecHardwareConfigurationMethod Methods
		=> (CodecHardwareConfigurationMethod) _config->methods;
	public HardwareDeviceType DeviceType
		=> (HardwareDeviceType) _config->device_type;
}
