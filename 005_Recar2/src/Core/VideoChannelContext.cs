using System;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video;

namespace Recar2.Core
{
    /// <summary>
    /// Предоставляет экземпляр, который предназначен для использования в составе расширений.
    /// </summary>
    internal sealed class VideoChannelContext : IVideoChannelContext
    {
        #region

        /// <summary>
        /// Исходный видеоканал.
        /// </summary>
        private readonly VideoChannel _channel;

        /// <summary>
        /// Событие, возникающее при запуске видеоканала.
        /// </summary>
        public event EventHandler VideoChannelStarted;

        /// <summary>
        /// Вызывает событие <see cref="VideoChannelStarted"/>.
        /// </summary>
        private void OnVideoChannelStarted(object sender, EventArgs e)
        {
            // The event is re-raised with this context as sender, not the channel, so extension
            // handlers receive the object they were given.
            VideoChannelStarted?.Invoke(this, e);
        }

        /// <summary>
        /// Событие, возникающее при остановке видеоканала.
        /// </summary>
        public event EventHandler VideoChannelStopped;

        /// <summary>
        /// Вызывает событие <see cref="VideoChannelStopped"/>.
        /// </summary>
        private void OnVideoChannelStopped(object sender, EventArgs e)
        {
            VideoChannelStopped?.Invoke(this, e);
        }

        #endregion

        #region Implementation of IVideoChannelContext

        /// <summary>
        /// Получает текущий журнал регистрации.
        /// </summary>
        public ILog Log => _channel.Log;

        /// <summary>
        /// Получает идентификатор видеоканала.
        /// </summary>
        public int VideoChannelId => _channel.Id;

        /// <summary>
        /// Получает название видеоканала.
        /// </summary>
        public string VideoChannelName => _channel.ChannelName;

        /// <summary>
        /// Получает источник изображений видеоканала.
        /// </summary>
        public IImageSource ImageSource => _channel.ImageSource;

        /// <summary>
        /// Получает цветовой режим изображения.
        /// </summary>
        public VideoChannelColorMode ColorMode => _channel.ColorMode;

        /// <summary>
        /// Получает признак активности видеоканала.
        /// </summary>
        public bool IsWorking => _channel.IsWorking;

        /// <summary>
        /// Получает функцию, которая вызывается при неработоспособности видеоканала.
        /// </summary>
        [NotNull]
        public Action<SignalLostEventArgs> OnSignalLost { get; }

        /// <summary>
        /// Получает функцию, которая вызывается после возобновления работоспособности видеоканала.
        /// </summary>
        [NotNull]
        public Action OnSignalReceived { get; }

        #endregion

        #region Operations

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoChannelContext"/>.
        /// </summary>
        public VideoChannelContext([NotNull] VideoChannel channel, [NotNull] Action<SignalLostEventArgs> onSignalLost, Action onSignalReceived)
        {
            Argument.IsNotNull(channel, nameof(channel));
            Argument.IsNotNull(onSignalLost, nameof(onSignalLost));

            _channel = channel;
            OnSignalLost = onSignalLost;
            OnSignalReceived = onSignalReceived;
            // These subscriptions keep the context reachable from the channel until Dispose
            // detaches them.
            _channel.Started += OnVideoChannelStarted;
            _channel.Stopped += OnVideoChannelStopped;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Получает признак уничтожения данного объекта.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Освобождает все выделенные для данного объекта ресурсы.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing. Only the event handlers are detached; the channel itself
            // is neither stopped nor disposed here.
            if (!IsDisposed)
            {
                _channel.Started -= OnVideoChannelStarted;
                _channel.Stopped -= OnVideoChannelStopped;

                // The flag is set after unsubscribing, so a second call cannot detach handlers
                // that are already gone.
                IsDisposed = true;
            }
        }

        #endregion
    }
}
