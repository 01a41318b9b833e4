/*
 * Exposes four frame streams of one video channel, each read live from the object that produces
 * it. Live and Transformed come from the image receiver, FpsLimited from the FPS limiter's Images,
 * and Processing from the delayed frame queue's Output. It keeps no state of its own beyond these
 * three references, so every read returns what those objects currently hold.
 */
using System;
using Dalledor;
using Dalledor.Verify;
using Dalledor.Video;

namespace Recar2.Core
{
    /// <summary>
    /// Предоставляет реализацию набора потоков видеоканала.
    /// </summary>
    internal class VideoChannelVideoStreams : IVideoChannelVideoStreams
    {
        #region

        private readonly VideoChannelImageReceiver _imageReceiver;

        private readonly FpsLimiter _fpsLimiter;

        private readonly DelayedVideoFrameQueue _delayedVideoFrameQueue;

        #endregion

        #region Operations

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoChannelVideoStreams"/>.
        /// </summary>
        internal VideoChannelVideoStreams([NotNull] VideoChannelImageReceiver imageReceiver, [NotNull] FpsLimiter fpsLimiter,
            [NotNull] DelayedVideoFrameQueue delayedVideoFrameQueue)
        {
            // All three sources are required because every stream property dereferences its field
            // without a null check.
            Argument.IsNotNull(imageReceiver, nameof(imageReceiver));
            Argument.IsNotNull(fpsLimiter, nameof(fpsLimiter));
            Argument.IsNotNull(delayedVideoFrameQueue, nameof(delayedVideoFrameQueue));

            _imageReceiver = imageReceiver;
            _fpsLimiter = fpsLimiter;
            _delayedVideoFrameQueue = delayedVideoFrameQueue;
        }

        /// <summary>
        /// Возвращает видеопоток указанного типа.
        /// </summary>
        [NotNull]
        public IImageSourceImages this[VideoStreamType type]
        {
            get
            {
                // Maps an enum value to the matching property; for example,
                // VideoStreamType.FpsLimited gives _fpsLimiter.Images. This lets callers pick a
                // stream by value instead of by property name.
                switch (type)
                {
                    case VideoStreamType.Live:
                        return Live;
                    case VideoStreamType.Transformed:
                        return Transformed;
                    case VideoStreamType.FpsLimited:
                        return FpsLimited;
                    case VideoStreamType.Processing:
                        return Processing;
                    default:
                        // Any value outside the four named members, such as an integer cast to
                        // VideoStreamType, ends here with ArgumentException.
                        throw new ArgumentException("Unknown video stream type.", nameof(type));
                }
            }
        }

        #endregion

        #region IVideoChannelVideoStreams Members

        /// <summary>
        /// Возвращает поток видеокадров с оригинальным размером.
        /// </summary>
        [NotNull]
        public IImageSourceImages Live => _imageReceiver.LiveVideoStream;

        /// <summary>
        /// Возвращает поток видеокадров с измененным размером.
        /// </summary>
        [NotNull]
        public IImageSourceImages Transformed => _imageReceiver.TransformedVideoStream;

        /// <summary>
        /// Возвращает ограниченный поток видеокадров.
        /// </summary>
        [NotNull]
        public IImageSourceImages FpsLimited => _fpsLimiter.Images;

        /// <summary>
        /// Возвращает поток видеокадров для распознавания.
        /// </summary>
        [NotNull]
        public IImageSourceImages Processing => _delayedVideoFrameQueue.Output;

        #endregion
    }
}
