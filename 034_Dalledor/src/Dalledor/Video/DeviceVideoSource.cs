/*
 * Abstract base for video sources bound to one capture device, which is chosen through a
 * restricted setting. It maps the public Open/Start/Stop/Close life cycle (Closed → Opened →
 * Running) onto subclass hooks. Open attaches to the device before InternalOpen, picking a device
 * automatically if none is set. Close stops first, then calls InternalClose. When the selected
 * device changes, the handler tears down the old device and tries to bring the new one back to the
 * same state, lowering the recorded state wherever a step fails. SyncRoot guards the state and
 * attach flag on all these paths, and LoadState/SaveState pass a property bag through the source
 * and device settings between before/after hooks, logging errors rather than throwing them.
 */
using Dalledor.Diagnostics.Logs;
using Dalledor.Setup.Settings;
using Dalledor.Systems.Config;
using System;
using System.Collections.Generic;
using System.Globalization;


namespace Dalledor.Video
{
	public abstract class DeviceVideoSource<TDevice> : 
		VideoSource,
		IDeviceVideoSource
			where TDevice : class, ICaptureDevice
	{
		/// <summary>
		/// Holds the device selection; created once by the subclass in the constructor and never
		/// null after it returns.
		/// </summary>
		private readonly IRestrictedSetting<ICaptureDevice> _captureDevice;
		#region Properties

		/// <summary>
		/// When true, Open picks a device from the setting's valid values if none is selected; when
		/// false, Open throws without a selection.
		/// </summary>
		public bool EnableDeviceAutoSelect { get; set; }

		public IRestrictedSetting<ICaptureDevice> CaptureDevice
		{
			get
			{
				return this._captureDevice;
			}
		}

		/// <summary>
		/// Subclasses return false to keep LoadState and SaveState away from the Settings
		/// collection.
		/// </summary>
		protected virtual bool ManageSourceSettings
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Subclasses return false to keep LoadState and SaveState away from the DeviceSettings
		/// collection.
		/// </summary>
		protected virtual bool ManageDeviceSettings
		{
			get
			{
				return true;
			}
		}

		#endregion


		#region Fields

		protected readonly static ILog Log = LogManager.GetLog(typeof(DeviceVideoSource<TDevice>));

		/// <summary>
		/// Guards _state and _attached; taken by Open, Start, Stop, Close and the device-change
		/// handler, and re-entered by Close when it calls Stop.
		/// </summary>
		protected readonly object SyncRoot;

		/// <summary>
		/// Recorded life-cycle state; Open, Start and the change handler raise it only after the
		/// matching hook succeeds, while Stop and Close lower it before calling theirs.
		/// </summary>
		private VideoSourceState _state;
		private bool _isDisposed;

		/// <summary>
		/// True once AttachToDevice has succeeded for the selected device, until the change handler
		/// detaches it.
		/// </summary>
		private bool _attached;

		#endregion


		#region Constructors

		/// <summary>
		/// CreateCaptureDeviceSetting is virtual and runs here, before a derived constructor's
		/// body, so an override can rely only on field initializers; a null result throws.
		/// </summary>
		protected DeviceVideoSource()
        {
			this.SyncRoot = new object();
			this.EnableDeviceAutoSelect = true;

			this._captureDevice = this.CreateCaptureDeviceSetting();
			if (this._captureDevice == null)
				throw new InvalidOperationException();

			this._state = VideoSourceState.Closed;
		}

		/// <summary>
		/// Passes false so event unsubscription is skipped on the finalizer path.
		/// </summary>
		~DeviceVideoSource()
		{
			Dispose(false);
		}

		#endregion


		#region Events

		/// <summary>
		/// Runs under SyncRoot when the selected device changes. The old device is taken down in
		/// reverse order (stop if running, close if not closed, detach if attached), and each
		/// failed step is logged and skipped. The new device is then attached and, if that works,
		/// brought back up to the previous state. Example: running on A, switch to B,
		/// InternalOpen(B) succeeds but InternalStart(B) throws → the new state is Opened and only
		/// base.Stop is raised.
		/// </summary>
		private void OnCaptureDeviceChanged(object sender, ValueChangedEventArgs<ICaptureDevice> e)
		{
			if (this._isDisposed)
				throw new ObjectDisposedException(this.GetType().Name);

			lock (this.SyncRoot)
			{
				if (e.OldValue != null)
				{
					TDevice device = (TDevice)e.OldValue;
					if (this._state == VideoSourceState.Running)
					{
						try
						{
							this.InternalStop(device);
						}
						catch (Exception exc)
						{
							Log.Warn(string.Format(CultureInfo.InvariantCulture,
								"{0}.InternalStop({1}) failed.",
								this.GetType().Name,
								typeof(TDevice).Name
							), exc);
						}
					}

					if (this._state != VideoSourceState.Closed)
					{
						try
						{
							this.InternalClose(device);
						}
						catch (Exception exc)
						{
							Log.Warn(string.Format(CultureInfo.InvariantCulture,
								"{0}.InternalClose({1}) failed.",
								this.GetType().Name,
								typeof(TDevice).Name
							), exc);
						}
					}

					if (this._attached)
					{
						try
						{
							this.DetachFromDevice(device);
						}
						catch (Exception exc)
						{
							Log.Warn(string.Format(CultureInfo.InvariantCulture,
								"{0}.DetachFromDevice({1}) failed.",
								this.GetType().Name,
								typeof(TDevice).Name
							), exc);
						}
						this._attached = false;
					}
				}

				// Target state starts at Closed and rises only through hooks that succeed, so a
				// null new device or any failure leaves a lower state.
				VideoSourceState state = VideoSourceState.Closed;
				if (e.NewValue != null)
				{
					TDevice device = (TDevice)e.NewValue;

					try
					{
						this.AttachToDevice(device);
						this._attached = true;
					}
					catch (Exception exc)
					{
						Log.Warn(string.Format(CultureInfo.InvariantCulture,
							"{0}.AttachToDevice({1}) failed.",
							this.GetType().Name,
							typeof(TDevice).Name
						), exc);
					}

					if (this._attached)
					{
						// Reopen only if the source was open or running before the switch; a
						// closed source just attaches.
						if (this._state != VideoSourceState.Closed)
						{
							try
							{
								this.InternalOpen(device);

								state = VideoSourceState.Opened;
							}
							catch (Exception exc)
							{
								Log.Warn(string.Format(CultureInfo.InvariantCulture,
									"{0}.InternalOpen({1}) failed.",
									this.GetType().Name,
									typeof(TDevice).Name
								), exc);
							}
						}

						if (this._state == VideoSourceState.Running && state == VideoSourceState.Opened)
						{
							try
							{
								this.InternalStart(device);

								state = VideoSourceState.Running;
							}
							catch (Exception exc)
							{
								Log.Warn(string.Format(CultureInfo.InvariantCulture,
									"{0}.InternalStart({1}) failed.",
									this.GetType().Name,
									typeof(TDevice).Name
								), exc);
							}
						}
					}

				}

				// The target never exceeds the old state, so the base notifications mirror only
				// what was lost: Running→Closed raises Stop then Close, Running→Opened only Stop,
				// Opened→Closed only Close.
				if (state != this._state)
				{
					VideoSourceState oldState = this._state;
					this._state = state;

					switch (oldState)
					{
						case VideoSourceState.Running:
							base.Stop();
							if (state == VideoSourceState.Closed)
								base.Close();
							break;

						case VideoSourceState.Opened:
							base.Close();
							break;
					}
				}
			}
		}

        #endregion

        #region Sealed members

        public sealed override VideoSourceState State { get { return this._state; } }

        #region Open/Start/Stop/Close

        /// <summary>
        /// Throws unless Closed. An attach failure is logged and turned into VideoSourceException;
        /// an InternalOpen exception propagates and leaves the state Closed with the device still
        /// attached.
        /// </summary>
        public sealed override void Open()
		{
			Verify.State.IsNotDisposed(this, this._isDisposed);

			lock (this.SyncRoot)
			{
				if (this._state != VideoSourceState.Closed)
					throw new InvalidOperationException("Source is already opened.");

				TDevice device = (TDevice)this.CaptureDevice.Value;

				if (device == null)
				{
					// Prefers the first non-null device not used by another source, else the first
					// non-null one: for [null, A(used), B(free)] B is chosen; for [A(used),
					// C(used)] A is chosen; an empty list throws.
					if (this.EnableDeviceAutoSelect)
					{
						ICaptureDevice firstSupported = null;
						foreach (ICaptureDevice dev in this.CaptureDevice.ValidValues)
						{
							if (dev != null)
							{
								if (firstSupported == null)
									firstSupported = dev;

								if (!dev.UsedBySource)
								{
									firstSupported = dev;
									break;
                                }
							}
						}
						if (firstSupported != null)
						{
							// The lock is reentrant, so if this assignment raises ValueChanged
							// synchronously, the handler runs here while the state is still Closed
							// and may attach the device; the _attached check below then skips a
							// second attach.
							this.CaptureDevice.Value = firstSupported;
							device = (TDevice)firstSupported;
						}
						else
						{
							throw new VideoSourceException("No device found.");
						}
					}
					else
					{
						throw new VideoSourceException("No device selected.");
					}
				}

				// Attachment may already exist from an earlier Open or from the change handler, so
				// a device is attached only once.
				if (!this._attached)
				{
					try
					{
						this.AttachToDevice(device);
						this._attached = true;
					}
					catch (Exception e)
					{
						Log.Error(String.Format(CultureInfo.InvariantCulture,
							"{0}.AttachToDevice({1}) failed.",
							this.GetType().Name,
							typeof(TDevice).Name
						), e);
					}
				}

				if (this._attached)
				{
					this.InternalOpen(device);
				}
				else
				{
					throw new VideoSourceException(string.Format(CultureInfo.InvariantCulture,
						"Unable to attach to device '{0}'.",
						(device == null) ? "null" : device.ToString()
					));
				}

				this._state = VideoSourceState.Opened;
			}

			// Raised after the lock is released, once the state is already Opened.
			base.Open();
		}

		/// <summary>
		/// Allowed only from Opened; an InternalStart exception propagates and the state stays
		/// Opened.
		/// </summary>
		public sealed override void Start()
		{
			if (this._isDisposed)
				throw new ObjectDisposedException(this.GetType().Name);

			lock (this.SyncRoot)
			{
				if (this._state != VideoSourceState.Opened)
				{
					if (this._state == VideoSourceState.Closed)
						throw new InvalidOperationException("Source is not open.");
					else if (this._state == VideoSourceState.Running)
						throw new InvalidOperationException("Source is already started.");
					else
						throw new InvalidOperationException("Wrong state.");
				}

				TDevice device = (TDevice)this.CaptureDevice.Value;

				this.InternalStart(device);

				this._state = VideoSourceState.Running;
			}

			base.Start();
		}

		/// <summary>
		/// No-op unless Running. The state is lowered before InternalStop, so a failing hook (only
		/// logged) still leaves the source Opened and base.Stop is raised either way.
		/// </summary>
		public sealed override void Stop()
		{
			lock (this.SyncRoot)
			{
				if (this._state != VideoSourceState.Running)
					return;

				this._state = VideoSourceState.Opened;

				TDevice device = (TDevice)this.CaptureDevice.Value;

				try
				{
					this.InternalStop(device);
				}
				catch (Exception e)
				{
					Log.Warn(string.Format(CultureInfo.InvariantCulture,
						"{0}.InternalStop({1}) failed.",
						this.GetType().Name,
						typeof(TDevice).Name
					), e);
				}
			}

			base.Stop();
		}

		/// <summary>
		/// No-op when Closed. Stop runs first under the same reentrant lock so a running source is
		/// stopped before InternalClose; a failing InternalClose is only logged and the state is
		/// still Closed.
		/// </summary>
		public sealed override void Close()
		{
			lock (this.SyncRoot)
			{
				if (this._state == VideoSourceState.Closed)
					return;

				this.Stop();

				this._state = VideoSourceState.Closed;

				TDevice device = (TDevice)this.CaptureDevice.Value;

				try
				{
					this.InternalClose(device);
				}
				catch (Exception e)
				{
					Log.Warn(string.Format(CultureInfo.InvariantCulture,
						"{0}.InternalClose({1}) failed.",
						this.GetType().Name,
						typeof(TDevice).Name
					), e);
				}
			}

			base.Close();
		}

		#endregion

		#endregion

		#region Virtual members

		/// <summary>
		/// UnsubscribeFromEvents must remove this same handler; Dispose(true) calls it.
		/// </summary>
		protected virtual void SubscribeToEvents()
		{
			this._captureDevice.ValueChanged += new EventHandler<ValueChangedEventArgs<ICaptureDevice>>(this.OnCaptureDeviceChanged);
		}

		protected virtual void UnsubscribeFromEvents()
		{
			this._captureDevice.ValueChanged -= new EventHandler<ValueChangedEventArgs<ICaptureDevice>>(this.OnCaptureDeviceChanged);
		}

		protected virtual void BeforeLoadState(PropertyBag propertyBag)
		{
		}
		protected virtual void AfterLoadState(PropertyBag propertyBag)
		{
		}
		protected virtual void BeforeSaveState(PropertyBag propertyBag)
		{
		}
		protected virtual void AfterSaveState(PropertyBag propertyBag)
		{
		}

		/// <summary>
		/// Order is BeforeLoadState, source settings, device settings, AfterLoadState. Each hook
		/// and each setting is wrapped so one failure is logged and the rest still load; only
		/// IGeneralSetting parameters are read, and a null collection is skipped.
		/// </summary>
		public void LoadState(PropertyBag propertyBag)
		{
			Verify.Argument.IsNotNull(propertyBag, "propertyBag");

			try
			{
				this.BeforeLoadState(propertyBag);
			}
			catch (Exception e)
			{
				Log.Warn(string.Format(CultureInfo.InvariantCulture,
					"{0}.BeforeLoadState() failed.",
					this.GetType().Name
				), e);
			}


			if (this.ManageSourceSettings)
			{
				IEnumerable<INamedParameter> parameters = this.Settings;
				if (parameters != null)
				{
					foreach (INamedParameter param in parameters)
					{
						if (param is IGeneralSetting)
						{
							try
							{
								((IGeneralSetting)param).LoadFromConfig(propertyBag);
							}
							catch (Exception e)
							{
								Log.Warn(string.Format(CultureInfo.InvariantCulture,
									"{0}: error loading '{1}' setting.",
									this.GetType().Name,
									param.Name
								), e);
							}
						}
					}
				}
			}

			if (this.ManageDeviceSettings)
			{
				IEnumerable<INamedParameter> parameters = this.DeviceSettings;
				if (parameters != null)
				{
					foreach (INamedParameter param in parameters)
					{
						if (param is IGeneralSetting)
						{
							try
							{
								((IGeneralSetting)param).LoadFromConfig(propertyBag);
							}
							catch (Exception e)
							{
								Log.Warn(string.Format(CultureInfo.InvariantCulture,
									"{0}: error loading '{1}' setting.",
									this.GetType().Name,
									param.Name
								), e);
							}
						}
					}
				}
			}

			try
			{
				this.AfterLoadState(propertyBag);
			}
			catch (Exception e)
			{
				Log.Warn(string.Format(CultureInfo.InvariantCulture,
					"{0}.AfterLoadState() failed.",
					this.GetType().Name
				), e);
			}
		}

		/// <summary>
		/// Mirrors LoadState in the same order, writing each IGeneralSetting into the bag.
		/// </summary>
		public void SaveState(PropertyBag propertyBag)
		{
			Verify.Argument.IsNotNull(propertyBag, "propertyBag");

			try
			{
				this.BeforeSaveState(propertyBag);
			}
			catch (Exception e)
			{
				Log.Warn(string.Format(CultureInfo.InvariantCulture,
					"{0}.BeforeSaveState() failed.",
					this.GetType().Name
				), e);
			}


			if (this.ManageSourceSettings)
			{
				IEnumerable<INamedParameter> parameters = this.Settings;
				if (parameters != null)
				{
					foreach (INamedParameter param in parameters)
					{
						if (param is IGeneralSetting)
						{
							try
							{
								((IGeneralSetting)param).SaveToConfig(propertyBag);
							}
							catch (Exception e)
							{
								Log.Warn(string.Format(CultureInfo.InvariantCulture,
									"{0}: error saving '{1}' setting.",
									this.GetType().Name,
									param.Name
								), e);
							}
						}
					}
				}
			}

			if (this.ManageDeviceSettings)
			{
				IEnumerable<INamedParameter> parameters = this.DeviceSettings;
				if (parameters != null)
				{
					foreach (INamedParameter param in parameters)
					{
						if (param is IGeneralSetting)
						{
							try
							{
								((IGeneralSetting)param).SaveToConfig(propertyBag);
							}
							catch (Exception e)
							{
								Log.Warn(string.Format(CultureInfo.InvariantCulture,
									"{0}: error saving '{1}' setting.",
									this.GetType().Name,
									param.Name
								), e);
							}
						}
					}
				}
			}

			try
			{
				this.AfterSaveState(propertyBag);
			}
			catch (Exception e)
			{
				Log.Warn(string.Format(CultureInfo.InvariantCulture,
					"{0}.AfterSaveState() failed.",
					this.GetType().Name
				), e);
			}
		}

		/// <summary>
		/// Sets the disposed flag first so a second call does nothing, then closes and detaches the
		/// selected device; unsubscription happens only on the Dispose() path, not from the
		/// finalizer.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this._isDisposed)
			{
				this._isDisposed = true;

				this.Close();

				ICaptureDevice device = this.CaptureDevice.Value;
				if (device != null)
				{
					try
					{
						this.DetachFromDevice((TDevice)device);
					}
					catch (Exception e)
					{
						Log.Warn(string.Format(CultureInfo.InvariantCulture,
							"{0}.DetachFromDevice({1}) failed.",
							this.GetType().Name,
							typeof(TDevice).Name
						), e);
					}
				}

				if (disposing)
				{
					try
					{
						this.UnsubscribeFromEvents();
					}
					catch (Exception e)
					{
						Log.Warn(string.Format(
							"{0}.UnsubscribeFromEvents() failed.", this.GetType().Name), e);
					}
				}
			}
		}

		/// <summary>
		/// Exceptions from Dispose(true) are swallowed so finalization is suppressed regardless.
		/// </summary>
		public void Dispose()
		{
			try
			{
				this.Dispose(true);
			}
			catch { }

			GC.SuppressFinalize(this);
		}

		#endregion

		#region Abstract members

		/// <summary>
		/// Called under SyncRoot with the selected device; exceptions from InternalOpen and
		/// InternalStart reach Open and Start callers, while Stop, Close and the change handler log
		/// them.
		/// </summary>
		protected abstract void InternalOpen(TDevice device);
		protected abstract void InternalStart(TDevice device);
		protected abstract void InternalStop(TDevice device);
		protected abstract void InternalClose(TDevice device);

		/// <summary>
		/// Attach comes before the first InternalOpen for a device.
		/// </summary>
		protected abstract void AttachToDevice(TDevice device);
		protected abstract void DetachFromDevice(TDevice device);

		/// <summary>
		/// Called once from the constructor; returning null makes the constructor throw.
		/// </summary>
		protected abstract IRestrictedSetting<ICaptureDevice> CreateCaptureDeviceSetting();

		/// <summary>
		/// Persisted by LoadState/SaveState when ManageSourceSettings is true; a null result is
		/// skipped.
		/// </summary>
		public abstract IEnumerable<INamedParameter> Settings { get; }

		public abstract IEnumerable<INamedParameter> DeviceSettings { get; }

		#endregion

	}
}
