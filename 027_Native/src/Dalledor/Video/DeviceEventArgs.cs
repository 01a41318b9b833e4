/*
 * Event data naming the capture device an event concerns; a null device is rejected, so
 * CaptureDevice is never null.
 */
using System;

namespace Dalledor.Video
{
	[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
	public class DeviceEventArgs: EventArgs
	{
		public DeviceEventArgs(ICaptureDevice captureDevice)
		{
			Verify.Argument.IsNotNull(captureDevice, nameof(captureDevice));
			CaptureDevice = captureDevice;
		}

		public ICaptureDevice CaptureDevice { get; }
	}
}
