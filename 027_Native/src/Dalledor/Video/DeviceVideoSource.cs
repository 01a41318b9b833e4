/*
 * Base class for video sources backed by a capture device chosen through a restricted setting; it
 * runs a Closed, Open, Running state machine and hands the device work to abstract hooks. Open
 * attaches to the device, choosing one automatically when allowed, and then calls InternalOpen;
 * Start, Stop and Close call their Internal hooks under SyncRoot and call the matching VideoSource
 * method after the lock is released. When the setting's value changes, OnCaptureDeviceChanged
 * tears down the old device and rebuilds the new one up to the previous state. That handler is
 * hooked only through SubscribeToEvents, which this class never calls itself; Dispose closes,
 * detaches and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;


using Dalledor.Setup.Settings;

namespace Dalledor.Video
{
    /// <summary>
    /// Представляет источник видеосигнала, работающий через устройства видеозахвата.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Позволяет автоматически подключаться к устройству видеозахвата в режиме автовыбора.
    /// </para>
    /// </remarks>
    [Obsolete( "VideoSource and related types are deprecated. Use IImageSource instead." )]
    public abstract class DeviceVideoSource< TDevice > : VideoSource, IDeviceVideoSource
        where TDevice : class, ICaptureDevice
    {
        #region Поля

        /// <summary>
        /// A static field in a generic class exists once per closed type, so each TDevice gets its
        /// own logger.
        /// </summary>
        protected static readonly Diagnostics.Logs.ILog Log = Diagnostics.Logs.LogManager.GetLog( typeof ( DeviceVideoSource<TDevice> ) );
        /// <summary>
        /// Created once by CreateCaptureDeviceSetting in the constructor; after construction it is
        /// never null.
        /// </summary>
        private readonly IRestrictedSetting<ICaptureDevice> _captureDevice;
        /// <summary>
        /// Guards the state transitions in Open, Start, Stop, Close and OnCaptureDeviceChanged.
        /// </summary>
        protected readonly Object SyncRoot;

        /// <summary>
        /// Current state; apart from the constructor, it is written only while SyncRoot is held.
        /// </summary>
        private VideoSourceState _state;
        /// <summary>
        /// Set at the start of Dispose; Open, Start and the change handler refuse to run once it is
        /// set.
        /// </summary>
        private Boolean _isDisposed;
        /// <summary>
        /// True once AttachToDevice has succeeded; cleared when the change handler detaches the old
        /// device.
        /// </summary>
        private Boolean _attached;

        #endregion

        #region Закрытые методы

        /// <summary>
        /// Открывает устройство видеозахвата, происходит перевод источника из состояния <see cref="VideoSourceState.Closed"/>
        /// в состояние <see cref="VideoSourceState.Open"/>.
        /// </summary>
        /// <param name="device">Устройство видеозахвата.</param>
        protected abstract void InternalOpen( TDevice device );

        /// <summary>
        /// Запускает устройство видеозахвата, происходит перевод источника, при этом источник
        /// должен быть в режиме открыт.
        /// </summary>
        protected abstract void InternalStart( TDevice device );

        /// <summary>
        /// Останавливает устройство видеозахвата, происходит перевод источника видеосигнала
        /// из состояния <see cref="VideoSourceState.Running"/> в состояния <see cref="VideoSourceState.Open"/>.
        /// </summary>
        protected abstract void InternalStop( TDevice device );

        /// <summary>
        /// Закрывает ранее открытое устройство видеозахвата, происходит перевод источника видеосигнала
        /// из состояния <see cref="VideoSourceState.Open"/> в состояния <see cref="VideoSourceState.Closed"/>.
        /// </summary>
        protected abstract void InternalClose( TDevice device );

        /// <summary>
        /// Вызывается при необходимости подключиться к устройству видеозахвата.
        /// </summary>
        /// <param name="device">Устройство, к которому нужно подключиться.</param>
        protected abstract void AttachToDevice( TDevice device );

        /// <summary>
        /// Вызывается при завершении работы с устройством видеозахвата.
        /// </summary>
        /// <param name="device">Устройство, от которого нужно отключиться.</param>
        protected abstract void DetachFromDevice( TDevice device );
        #endregion

        #region Методы доступа к обязательным свойствам и методам

        /// <summary>
        /// Создает выделенный объект установки <see cref="ICaptureDevice"/>.
        /// </summary>
        protected abstract IRestrictedSetting<ICaptureDevice> CreateCaptureDeviceSetting();

        #endregion

        #region Конструкторы и деструкторы

        /// <summary>
        /// Конструирует объект.
        /// </summary>
        protected DeviceVideoSource()
        {
            // The lock object exists before CreateCaptureDeviceSetting runs; that override runs
            // before the derived constructor body, so it cannot rely on fields set there.
            SyncRoot = new Object();
            EnableDeviceAutoSelect = true;

            _captureDevice = CreateCaptureDeviceSetting();

            // A null setting from the override is rejected with InvalidOperationException.
            if ( _captureDevice == null )
            {
                throw new System.InvalidOperationException();
            }

            _state = VideoSourceState.Closed;
        }

        /// <summary>
        /// Уничтожает объект, вызывается сборщиком мусора, не следует вызывать
        /// напрямую.
        /// </summary>
        ~DeviceVideoSource()
        {
            // The finalizer passes false, so Close and the detach still run but events are not
            // unsubscribed.
            Dispose( false );
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Возвращает состояние источника видеосигнала.
        /// </summary>
        public sealed override VideoSourceState State => _state;

        #endregion

        #region Методы

        /// <summary>
        /// Открывает источник видеосигнала или переходит из состояния <see cref="VideoSourceState.Closed"/>
        /// в состояние <see cref="VideoSourceState.Open"/>.
        /// </summary>
        public sealed override void Open()
        {
            Verify.State.IsNotDisposed( this, _isDisposed );

            lock ( SyncRoot )
            {
                // Open is legal only from Closed; both Open and Running throw.
                if ( _state != VideoSourceState.Closed )
                {
                    throw new System.InvalidOperationException( "Source is already opened." );
                }

                // The cast throws InvalidCastException if the setting holds a device that is not a
                // TDevice.
                TDevice device = ( TDevice )CaptureDevice.Value;

                if ( device == null )
                {
                    // Auto-select takes the first non-null device not used by a source, or else
                    // the first non-null one: [null, A used, B free] gives B, and [A used, C used]
                    // gives A.
                    if ( EnableDeviceAutoSelect )
                    {
                        ICaptureDevice autoSelectedDevice = null;

                        foreach ( ICaptureDevice deviceVariant in CaptureDevice.ValidValues )
                        {
                            if ( deviceVariant == null )
                            {
                                continue;
                            }

                            if ( autoSelectedDevice == null )
                                autoSelectedDevice = deviceVariant;

                            if ( !deviceVariant.UsedBySource )
                            {
                                autoSelectedDevice = deviceVariant;
                                break;
                            }
                        }

                        if ( autoSelectedDevice != null )
                        {
                            // If the setting raises ValueChanged and the handler is subscribed, it
                            // runs inside this lock, since Monitor locks are reentrant; with the
                            // state Closed it only attaches, so the attach step below is then
                            // skipped.
                            CaptureDevice.Value = autoSelectedDevice;
                            device = ( TDevice )autoSelectedDevice;
                        }
                        else
                        {
                            throw new VideoSourceException( "No device found." );
                        }
                    }
                    else
                    {
                        throw new VideoSourceException( "No device selected." );
                    }
                }

                // Attach happens at most once; a failure is logged here and reported below as a
                // VideoSourceException.
                if ( !_attached )
                {
                    try
                    {
                        AttachToDevice( device );
                        _attached = true;
                    }
                    catch ( Exception ex )
                    {
                        Log.Error( string.Format( CultureInfo.InvariantCulture, "{0}.AttachToDevice({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                    }
                }

                if ( _attached )
                {
                    // If InternalOpen throws, the state stays Closed and the exception propagates,
                    // while _attached stays true.
                    InternalOpen( device );
                    _state = VideoSourceState.Open;
                }
                else
                {
                    throw new VideoSourceException( string.Format( CultureInfo.InvariantCulture, "Unable to attach to device '{0}'.", ( device == null ) ? "null" : device.ToString() ) );
                }
            }

            // Base notification runs outside the lock, after the state is already Open.
            base.Open();
        }

        /// <summary>
        /// Запускает источник видеосигнала или происходит перевод источника видеосигнала из
        /// состояния <see cref="VideoSourceState.Open"/> в состояние <see cref="VideoSourceState.Running"/>.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Объект был удален.</exception>
        /// <exception cref="System.InvalidOperationException">Неверное состояние источника.</exception>
        public sealed override void Start()
        {
            // The disposed check throws ObjectDisposedException directly, where Open uses Verify.
            if ( _isDisposed )
            {
                throw new System.ObjectDisposedException( GetType().Name );
            }

            lock ( SyncRoot )
            {
                // Each wrong state gets its own message: Closed, Running, or any other value.
                if ( _state != VideoSourceState.Open )
                {
                    if ( _state == VideoSourceState.Closed )
                    {
                        throw new System.InvalidOperationException( "Source is not open." );
                    }

                    if ( _state == VideoSourceState.Running )
                    {
                        throw new System.InvalidOperationException( "Source is already started." );
                    }

                    throw new System.InvalidOperationException( "Wrong state." );
                }

                TDevice device = ( TDevice )CaptureDevice.Value;

                // If InternalStart throws, the state stays Open and the exception propagates.
                InternalStart( device );
                _state = VideoSourceState.Running;
            }

            base.Start();
        }

        /// <summary>
        /// Останавливает источник видеосигнала или происходит перевод источника видеосигнала
        /// из состояния <see cref="VideoSourceState.Running"/> в состояние <see cref="VideoSourceState.Open"/>.
        /// </summary>
        public sealed override void Stop()
        {
            // Stop does nothing unless Running and has no disposed check, so Close can call it
            // during Dispose.
            lock ( SyncRoot )
            {
                if ( _state != VideoSourceState.Running )
                {
                    return;
                }

                // The state drops to Open before InternalStop, so a failing InternalStop still
                // leaves the source Open; the failure is only logged.
                _state = VideoSourceState.Open;

                TDevice device = ( TDevice )CaptureDevice.Value;

                try
                {
                    InternalStop( device );
                }
                catch ( Exception ex )
                {
                    Log.Warn( string.Format( CultureInfo.InvariantCulture, "{0}.InternalStop({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                }
            }

            base.Stop();
        }

        /// <summary>
        /// Закрывает источник видеосигнала и происходит перевод источника видеосигнала из
        /// состояния <see cref="VideoSourceState.Open"/> в состояние <see cref="VideoSourceState.Closed"/>.
        /// </summary>
        public sealed override void Close()
        {
            lock ( SyncRoot )
            {
                if ( _state == VideoSourceState.Closed )
                {
                    return;
                }

                // Stop runs inside this lock, since the lock is reentrant; when the source was
                // Running, base.Stop is therefore raised while the lock is still held.
                Stop();

                // The same pattern as Stop: the state becomes Closed first, and a failing
                // InternalClose is only logged.
                _state = VideoSourceState.Closed;

                TDevice device = ( TDevice )CaptureDevice.Value;

                try
                {
                    InternalClose( device );
                }
                catch ( Exception ex )
                {
                    Log.Warn( string.Format( CultureInfo.InvariantCulture, "{0}.InternalClose({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                }
            }

            base.Close();
        }

        #endregion

        #region Обработчики событий

        /// <summary>
        /// Switches the running source from the old device to the new one while keeping as much of
        /// the current state as the new device allows.
        /// </summary>
        private void OnCaptureDeviceChanged( object sender, ValueChangedEventArgs< ICaptureDevice > e )
        {
            if ( _isDisposed )
            {
                throw new System.ObjectDisposedException( GetType().Name );
            }

            lock ( SyncRoot )
            {
                // Teardown of the old device calls the hooks in order stop, close, detach; each
                // failure is logged and ignored so the switch continues.
                if ( e.OldValue != null )
                {
                    TDevice device = ( TDevice )e.OldValue;

                    if ( _state == VideoSourceState.Running )
                    {
                        try
                        {
                            InternalStop( device );
                        }
                        catch ( Exception ex )
                        {
                            Log.Warn( string.Format( CultureInfo.InvariantCulture, "{0}.InternalStop({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                        }
                    }

                    // True for both Open and Running, so a running source is stopped and then
                    // closed.
                    if ( _state != VideoSourceState.Closed )
                    {
                        try
                        {
                            InternalClose( device );
                        }
                        catch ( Exception ex )
                        {
                            Log.Warn( string.Format( CultureInfo.InvariantCulture, "{0}.InternalClose({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                        }
                    }

                    if ( _attached )
                    {
                        try
                        {
                            DetachFromDevice( device );
                        }
                        catch ( Exception ex )
                        {
                            Log.Warn( string.Format( CultureInfo.InvariantCulture, "{0}.DetachFromDevice({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                        }
                        _attached = false;
                    }
                }

                // The target state starts at Closed and rises only as far as the new device
                // succeeds and the old state reached: if a Running source's new device fails
                // InternalStart, it ends Open.
                VideoSourceState state = VideoSourceState.Closed;

                if ( e.NewValue != null )
                {
                    TDevice device = ( TDevice )e.NewValue;

                    try
                    {
                        AttachToDevice( device );
                        _attached = true;
                    }
                    catch ( Exception ex )
                    {
                        Log.Warn( string.Format( CultureInfo.InvariantCulture, "{0}.AttachToDevice({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                    }

                    if ( _attached )
                    {
                        // The new device is opened only if the source was open before; a Closed
                        // source only gets attached.
                        if ( _state != VideoSourceState.Closed )
                        {
                            try
                            {
                                InternalOpen( device );
                                state = VideoSourceState.Open;
                            }
                            catch ( Exception ex )
                            {
                                Log.Warn( string.Format( CultureInfo.InvariantCulture, "{0}.InternalOpen({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                            }
                        }

                        if ( _state == VideoSourceState.Running && state == VideoSourceState.Open )
                        {
                            try
                            {
                                InternalStart( device );
                                state = VideoSourceState.Running;
                            }
                            catch ( Exception ex )
                            {
                                Log.Warn( string.Format( CultureInfo.InvariantCulture, "{0}.InternalStart({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                            }
                        }
                    }
                }

                // _state is unchanged until here, so the checks above read the pre-change state.
                // Base notifications cover only downward moves: Running to Open raises Stop,
                // Running to Closed raises Stop then Close, and Open to Closed raises Close.
                if ( state != _state )
                {
                    VideoSourceState oldState = _state;
                    _state = state;

                    switch ( oldState )
                    {
                        case VideoSourceState.Running:
                            base.Stop();

                            if ( state == VideoSourceState.Closed )
                            {
                                base.Close();
                            }
                            break;
                        case VideoSourceState.Open:
                            base.Close();
                            break;
                    }
                }
            }
        }

        #endregion

        #region Защищенные методы

        /// <summary>
        /// Подписывается на события.
        /// </summary>
        protected virtual void SubscribeToEvents()
        {
            // This class never calls it; without this call, device changes do not reach
            // OnCaptureDeviceChanged.
            _captureDevice.ValueChanged += OnCaptureDeviceChanged;
        }

        /// <summary>
        /// Отписывается от событий.
        /// </summary>
        protected virtual void UnsubscribeFromEvents()
        {
            _captureDevice.ValueChanged -= OnCaptureDeviceChanged;
        }

        #endregion

        #region Управляемые установки видеоисточника

        /// <summary>
        /// Устанавливает/получает разрешено/запрещено автоматическое подключение к устройству видеозахвата.
        /// </summary>
        public Boolean EnableDeviceAutoSelect { get; set; }

        /// <summary>
        /// Возвращает обязательный объект <see cref="Dalledor.Setup.Settings.IRestrictedSetting{ICaptureDevice}"/>.
        /// </summary>
        public IRestrictedSetting<ICaptureDevice> CaptureDevice => _captureDevice;

        /// <summary>
        /// Определяет нужно ли управлять установками источника видеосигнала, возвращает всегда <c>true</c>
        /// в данном классе.
        /// </summary>
        protected virtual Boolean ManageSourceSettings => true;

        /// <summary>
        /// Определяет нужно ли управлять установками устройства видеозахвата, возвращает
        /// всегда <c>true</c> в данном классе.
        /// </summary>
        protected virtual Boolean ManageDeviceSettings => true;

        #endregion

        #region Закрытые методы - реализация IDisposable

        /// <summary>
        /// Высвобождает ресурсы занятые объектом.
        /// </summary>
        /// <param name="disposing">Если <c>true</c>, то вызван из <see cref="Dispose()"/>,
        /// иначе из финализатора.</param>
        protected virtual void Dispose( Boolean disposing )
        {
            // Only the first call does any work.
            if ( !_isDisposed )
            {
                // The flag is set before Close so that Open, Start and the change handler are
                // already refused while teardown runs.
                _isDisposed = true;

                Close();

                // Detaches whatever device the setting holds, whether or not _attached is set.
                ICaptureDevice device = CaptureDevice.Value;

                if ( device != null )
                {
                    try
                    {
                        DetachFromDevice( ( TDevice )device );
                    }
                    catch ( Exception ex )
                    {
                        Log.Warn( string.Format( CultureInfo.InvariantCulture, "{0}.DetachFromDevice({1}) failed.", GetType().Name, typeof ( TDevice ).Name ), ex );
                    }
                }

                // Unsubscribing happens only on an explicit Dispose, not from the finalizer.
                if ( disposing )
                {
                    try
                    {
                        UnsubscribeFromEvents();
                    }
                    catch ( Exception ex )
                    {
                        Log.Warn( GetType().Name + ".UnsubscribeFromEvents() failed.", ex );
                    }
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Высвобождает ресурсы занятые объектом.
        /// </summary>
        public void Dispose()
        {
            // Exceptions from Dispose(true) are swallowed, so SuppressFinalize always runs.
            try
            {
                Dispose( true );
            }
            catch
            {
            }

            GC.SuppressFinalize( this );
        }

        #endregion

        #region IDeviceVideoSource

        /// <summary>
        /// Когда переопределен в производном классе, получает список управляемых установок источника видеосигнала.
        /// </summary>
        public abstract IEnumerable<INamedParameter> Settings { get; }

        /// <summary>
        /// Когда переопределен в производном классе, получает список управляемых установок устройства видеозахвата.
        /// </summary>
        public abstract IEnumerable<INamedParameter> DeviceSettings { get; }

        #endregion
    }
}
