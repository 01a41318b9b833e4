using System;
using System.Collections.Generic;
using System.Globalization;
using Dalledor.Setup;
using Dalledor.Setup.Settings;

namespace Dalledor.Video {

    /// <summary>
    /// Device video source provider.
    /// </summary>
    /// <inheritdoc />
    /// <typeparam name="TVideoSource">Type of video source.</typeparam>
    public abstract class DeviceVideoSourceProvider<TVideoSource> : IDeviceVideoSourceProvider where TVideoSource : class, IDeviceVideoSource {

        /// <summary>
        /// Creates device video source provider.
        /// </summary>
        protected DeviceVideoSourceProvider() {
            // A dedicated lock object is used, so locking on SyncRoot does not contend with locks
            // taken on the provider instance.
            SyncRoot = new object();
            // This default and the null check in the setter keep DefaultSettingFilter from ever
            // being null.
            _settingFilter = FilterAllowAll.Instance;
        }

        /// <summary>
        /// Raises <see cref="DeviceAvailable"/> event.
        /// </summary>
        /// <param name="device">Capture device.</param>
        protected void RaiseDeviceAvailable(ICaptureDevice device) {
            // With no subscribers, ?. skips the whole call, including building the arguments, so a
            // null device only throws when a handler is attached. The delegate is read once, so a
            // handler removed concurrently cannot cause a NullReferenceException.
            DeviceAvailable?.Invoke(this, new DeviceEventArgs(device));
        }

        /// <summary>
        /// Raises <see cref="DeviceAvailable"/> event.
        /// </summary>
        /// <param name="eargs">Event arguments.</param>
        protected void RaiseDeviceAvailable(DeviceEventArgs eargs) {
            DeviceAvailable?.Invoke(this, eargs);
        }

        /// <summary>
        /// Raises <see cref="DeviceUnavailable"/> event.
        /// </summary>
        /// <param name="device">Capture device.</param>
        protected void RaiseDeviceUnavailable(ICaptureDevice device) {
            DeviceUnavailable?.Invoke(this, new DeviceEventArgs(device));
        }

        /// <summary>
        /// Raises <see cref="DeviceUnavailable"/> event.
        /// </summary>
        /// <param name="eargs">Event arguments.</param>
        protected void RaiseDeviceUnavailable(DeviceEventArgs eargs) {
            DeviceUnavailable?.Invoke(this, eargs);
        }

        /// <inheritdoc />
        public event EventHandler<DeviceEventArgs> DeviceAvailable;

        /// <inheritdoc />
        public event EventHandler<DeviceEventArgs> DeviceUnavailable;

        /// <inheritdoc />
        public abstract IEnumerable<ICaptureDevice> Devices { get; }

        /// <inheritdoc />
        public object SyncRoot { get; }

        private ISettingFilter _settingFilter;

        /// <inheritdoc />
        public ISettingFilter DefaultSettingFilter {
            get => _settingFilter;
            set {
                Verify.Argument.IsNotNull(value, nameof(value));
                _settingFilter = value;
            }
        }

        /// <inheritdoc />
        public abstract IVideoSource CreateVideoSource();

        /// <inheritdoc />
        public virtual ISetupControl CreateSetupControl(IVideoSource source, ISettingFilter settingFilter) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(settingFilter, nameof(settingFilter));
            // The type is checked against TVideoSource, and the constraint on TVideoSource means
            // the cast to IDeviceVideoSource below always succeeds.
            Verify.Argument.IsTrue(source is TVideoSource, nameof(source), string.Format(CultureInfo.InvariantCulture, "Wrong source type '{0}' (expected '{1}').", source.GetType().Name, typeof(TVideoSource).Name));
            return new DeviceSourceSetupControl(this, (IDeviceVideoSource)source, settingFilter);
        }

        /// <inheritdoc />
        public Type SourceType => typeof(TVideoSource);

        /// <inheritdoc />
        /// <exception cref="VerifyArgumentException"><paramref name="source"/> is null.</exception>
        /// <exception cref="VerifyArgumentException"><paramref name="source"/> is wrong type.</exception> 
        public virtual ISetupControl CreateSetupControl(IVideoSource source) {
            // The filter is read at call time, so a later change to DefaultSettingFilter affects
            // only controls created afterwards.
            return CreateSetupControl(source, _settingFilter);
        }

        /// <inheritdoc />
        public abstract string Name { get; }

        /// <inheritdoc />
        public abstract string Description { get; }

        /// <inheritdoc />
        public override string ToString() {
            // The display text is Name, whatever the derived provider returns.
            return Name;
        }
    }
}
