using Dalledor.Devices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Exceptions;
using Dalledor.Setup;
using Dalledor.Setup.Settings;
using System;
using System.Collections.Generic;

namespace Dalledor.Video
{
    /// <summary>
    /// Provides basic implementation of <see cref="IDeviceVideoSourceProvider"/>.
    /// </summary>
    /// <typeparam name="TVideoSource">The specific type of video source the controller operates.</typeparam>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public abstract class DeviceVideoSourceProvider<TVideoSource> : IDeviceVideoSourceProvider
        where TVideoSource : class, IDeviceVideoSource
    {
        #region fields

        /// <summary>
        /// Starts as the allow-all filter and is never set to null, so the single-argument
        /// CreateSetupControl always has a filter to pass on.
        /// </summary>
        private ISettingFilter _settingFilter;

        #endregion

        #region construstors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceVideoSourceProvider{TVideoSource}"/> class.
        /// </summary>
        protected DeviceVideoSourceProvider()
        {
            // Default filter lets every setting through until a caller assigns a narrower one
            // through DefaultSettingFilter.
            _settingFilter = FilterAllowAll.Instance;
        }

        #endregion

        #region IDeviceVideoSourceProvider members

        /// <summary>
        /// Gets the object for synchronizing access to the provider.
        /// </summary>
        /// <value>The object was specified to self.</value>
        public object SyncRoot { get; } = new object();

        /// <summary>
        /// Gets a collection of capture devices.
        /// </summary>
        public abstract IEnumerable<ICaptureDevice> Devices
        {
            get;
        }

        /// <summary>
        /// Raises a <see cref="DeviceAvailable"/> event.
        /// </summary>
        /// <param name="device">The device to pass by a <see cref="DeviceEventArgs"/> event arguments.</param>
        protected void RaiseDeviceAvailable(ICaptureDevice device)
        {
            // The null-conditional invoke makes raising with no subscribers a no-op, and handlers
            // run on whatever thread the derived provider calls from.
            DeviceAvailable?.Invoke(this, new DeviceEventArgs(device));
        }

        /// <summary>
        /// Raises a <see cref="DeviceAvailable"/> event.
        /// </summary>
        /// <param name="eargs">Event arguments to pass by the event.</param>
        protected void RaiseDeviceAvailable(DeviceEventArgs eargs)
        {
            // Overload for callers that already built the arguments, so the same instance reaches
            // every handler.
            DeviceAvailable?.Invoke(this, eargs);
        }

        /// <summary>
        /// Raises a <see cref="DeviceUnavailable"/> event.
        /// </summary>
        /// <param name="device">The device to pass by a <see cref="DeviceEventArgs"/> event arguments.</param>
        protected void RaiseDeviceUnavailable(ICaptureDevice device)
        {
            // Same contract as RaiseDeviceAvailable: no subscribers means nothing happens.
            DeviceUnavailable?.Invoke(this, new DeviceEventArgs(device));
        }

        /// <summary>
        /// Raises a <see cref="DeviceUnavailable"/> event.
        /// </summary>
        /// <param name="eargs">Event arguments to pass by the event.</param>
        protected void RaiseDeviceUnavailable(DeviceEventArgs eargs)
        {
            DeviceUnavailable?.Invoke(this, eargs);
        }

        /// <summary>
        /// Raised when a device become available for creating a video source for it.
        /// </summary>
        public event EventHandler<DeviceEventArgs>? DeviceAvailable;

        /// <summary>
        /// Raised when a device become no more available for creating a video source for it.
        /// </summary>
        public event EventHandler<DeviceEventArgs>? DeviceUnavailable;

        #endregion

        #region ISetupCapability members

        /// <summary>
        /// Gets or sets default current instance <see cref="ISettingFilter"/> object for filtering capture source setting.
        /// </summary>
        public ISettingFilter DefaultSettingFilter
        {
            get
            {
                return _settingFilter;
            }
            set
            {
                // Null is rejected here so that CreateSetupControl(source) can rely on a non-null
                // filter without checking again.
                Verify.Argument.IsNotNull(value, nameof(value));
                _settingFilter = value;
            }
        }

        /// <summary>
        /// Creates the setup control for the setup object.
        /// </summary>
        /// <param name="source">The object for which the setup dialog is being created.</param>
        /// <param name="settingFilter">The object for filtering setting.</param>
        /// <returns>
        /// Returns the setup control that controls the handle the specified object.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="settingFilter"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="source"/> is not the right type.</exception>
        public virtual ISetupControl CreateSetupControl(IVideoSource source, ISettingFilter settingFilter)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(settingFilter, nameof(settingFilter));
            // The type check comes after the null checks because the message calls
            // source.GetType(), which would throw on null.
            Verify.Argument.IsTrue(source is TVideoSource, nameof(source), $"Wrong source type '{source.GetType().Name}' (expected '{typeof(TVideoSource).Name}').");

            // The cast to IDeviceVideoSource cannot fail here, since TVideoSource is constrained
            // to that interface and the check above passed.
            return new DeviceSourceSetupControl(this, (IDeviceVideoSource)source, settingFilter);
        }

        /// <summary>
        /// Gets the specific type of source the instance controller operates.
        /// </summary>
        public Type SourceType
        {
            get { return typeof(TVideoSource); }
        }

        /// <summary>
        /// Creates the setup control for the setup object.
        /// </summary>
        /// <param name="source">The object for which the setup dialog is being created.</param>
        /// <returns>
        /// Returns the setup control that controls the handle the specified object.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="source"/> is not the right type.</exception>
        public virtual ISetupControl CreateSetupControl(IVideoSource source)
        {
            // Uses the filter held at call time, so changing DefaultSettingFilter later does not
            // affect controls that were already created.
            return CreateSetupControl(source, _settingFilter);
        }
        #endregion

        #region Object methods overrides

        /// <summary>
        /// Returns a <see cref="String"/> that represents this <see cref="DeviceVideoSourceProvider{TVideoSource}"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents this <see cref="DeviceVideoSourceProvider{TVideoSource}"/>.</returns>
        public override string ToString()
        {
            // Relies on the derived class returning a name; a null Name makes ToString return
            // null.
            return Name;
        }

        #endregion

        #region IVideoSourceProvider members

        /// <summary>
        /// Creates the video source, which the controller is able to configure.
        /// </summary>
        /// <returns>The created video source.</returns>
        /// <exception cref="ProviderFailureException">Failed to create video source.</exception>
        public abstract IVideoSource CreateVideoSource();

        /// <summary>
        /// Gets the name of this component.
        /// </summary>
        /// <value>A string value containing the name of this component (it is implied that it is at least unique in the component class).</value>
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// Gets the description of this component.
        /// </summary>
        /// <value>A string value containing the brief description of of this component.</value>
        public abstract string Description
        {
            get;
        }

        #endregion
    }
}
