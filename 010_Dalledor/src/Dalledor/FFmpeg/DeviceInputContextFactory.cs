using System.Threading;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents a factory object to create <see cref="InputContext"/> instances for input devices.
    /// </summary>
    public class DeviceInputContextFactory : IFactory<InputContext>
    {
        #region INTERNAL

        /// <summary>
        /// Kept for subclasses; the same options object is reused and changed on every Create call.
        /// </summary>
        protected readonly InputContextOptions _options;
        protected readonly System.IProgress<InputContextOpenProgress> _progress;
        protected readonly CancellationToken _cancellationToken;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInputContextFactory"/> class.
        /// </summary>
        /// <param name="deviceType">Type of the input device.</param>
        /// <param name="url">url to open. May be null.</param>
        /// <param name="options">Options for creating instances of the <see cref="InputContext"/>.</param>
        /// <param name="progress">The progress to report the file loading progress.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        public DeviceInputContextFactory(InputDeviceType deviceType, string url = null, InputContextOptions options = null, System.IProgress<InputContextOpenProgress> progress = null, CancellationToken cancellationToken = default)
        {
            // Rejects a null device type before it is stored.
            Verify.Argument.IsNotNull(deviceType, nameof(deviceType));

            DeviceType = deviceType;
            Url = url;
            _options = options;
            _progress = progress;
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Gets the type of the created input devices.
        /// </summary>
        public InputDeviceType DeviceType { get; }

        /// <summary>
        /// Gets the url to open.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Creates and opens new configured <see cref="InputContext"/>.
        /// </summary>
        /// <returns>A new instance of <see cref="InputContext"/>.</returns>
        public InputContext Create()
        {
            // A shared options object passed in is mutated here, so its InputFormat is always
            // overwritten with DeviceType.
            var options = _options ?? new InputContextOptions();
            options.InputFormat = DeviceType;

            // Each call opens a new context with the same url, progress and cancellation token.
            return InputContext.Open(Url, options, _progress, _cancellationToken);
        }
    }
}
