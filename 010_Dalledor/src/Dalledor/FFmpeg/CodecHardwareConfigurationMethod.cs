/*
 * Hardware configuration bits cast from AV_CODEC_HW_CONFIG_METHOD, giving 1, 2, 4 and 8; None has
 * no counterpart there.
 */
using System;
using static FFmpeg.AV_CODEC_HW_CONFIG_METHOD;

namespace Dalledor.FFmpeg
{
	[Flags]
	public enum CodecHardwareConfigurationMethod
	{
		None = 0,
		HardwareDeviceContext = (int)HW_DEVICE_CTX,
		HardwareFramesContext = (int)HW_FRAMES_CTX,
		Internal = (int)INTERNAL,
		AdHoc = (int)AD_HOC
	}
}
