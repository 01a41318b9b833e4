using System;

namespace Dalledor.Video {

    /// <summary>
    /// Device event arguments.
    /// </summary>
    public class DeviceEventArgs : EventArgs {
        /// <summary>
        /// Creates device event args.
        /// </summary>
        /// <param name="captureDevice">Capture device.</param>
        /// <exception cref="VerifyArgumentException"><paramref name="captureDevice"/> is null.</exception>
        public DeviceEventArgs(ICaptureDevice captureDevice) {
            // Null is rejected here, so raising an event with a null device throws before any
            // handler runs.
            Verify.Argument.IsNotNull(captureDevice, nameof(captureDevice));
            CaptureDevice = captureDevice;
        }

        /// <summary>
        /// Capture device.
        /// </summary>
        public ICaptureDevice CaptureDevice { get; }
    }
}
