using System;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Primitives;
using Dalledor.Verify;
using Dalledor.Video;

namespace Recar2.Core
{
    /// <summary>
    /// Предоставляет реализацию приемника кадров видеоканала.
    /// </summary>
    internal sealed class VideoChannelImageReceiver : IParametersSource<ImageTransformParameters>
    {
        #region

        /// <summary>
        /// Синхронизирует доступ к членам данного экземпляра.
        /// </summary>
        [NotNull]
        private object SyncRoot { get; } = new object();
    
        private readonly ImageTransformer _imageTransformer;

        private readonly ImageSourceSubscriptions _liveVideoStream;

        private readonly ImageSourceSubscriptions _transformedVideoStream;

        /// <summary>
        /// This reference holds a transformed frame only under the lock, between Transform and its
        /// move to the reference that is published. It is unreferenced after a failed transform.
        /// </summary>
        private readonly Reference<ImageData> _transformedImageDataReference;

        private IImageSourceImages _input;

        private ImageTransformParameters _parameters;

        private IDisposable _subscription;

        private VideoChannelColorMode _colorMode;

        /// <summary>
        /// Updated only while the transformed stream has subscribers, so it can lag behind the live
        /// stream.
        /// </summary>
        private Size _lastFrameSize;

        /// <summary>
        /// Событие, возникающее при изменении источника кадров видеоканала.
        /// </summary>
        public event EventHandler InputChanged;

        /// <summary>
        /// Вызывает событие <see cref="InputChanged"/>.
        /// </summary>
        private void OnInputChanged(EventArgs e)
        {
            InputChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Событие, возникающее при изменении параметров трансформации кадров видеоканала.
        /// </summary>
        public event EventHandler ParametersChanged;

        /// <summary>
        /// Вызывает событие <see cref="ParametersChanged"/>.
        /// </summary>
        private void OnParametersChanged(EventArgs e)
        {
            ParametersChanged?.Invoke(this, e);
        }

        #endregion

        #region

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoChannelImageReceiver"/>.
        /// </summary>
        public VideoChannelImageReceiver([NotNull] IImageDataAllocator imageDataAllocator)
        {
            Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));

            ImageDataAllocator = imageDataAllocator;
            _parameters = ImageTransformParameters.Defaults;

            // The transformer reads its parameters through this object, which implements
            // IParametersSource.
            _imageTransformer = new ImageTransformer(this);
            _liveVideoStream = new ImageSourceSubscriptions(imageDataAllocator);
            _transformedVideoStream = new ImageSourceSubscriptions(imageDataAllocator);
            _transformedImageDataReference = new Reference<ImageData>();

            FpsCounter = new FpsCounter();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Получает или задает параметры трансформации кадров видеоканала.
        /// </summary>
        [NotNull]
        public ImageTransformParameters Parameters
        {
            get => _parameters;
            set
            {
                Argument.IsNotNull(value, nameof(value));

                // The comparison is by reference, so an equal but distinct parameters object still
                // raises ParametersChanged.
                if (!ReferenceEquals(_parameters, value))
                {
                    _parameters = value;
                    OnParametersChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Возвращает счетчик частоты кадров, поступающих в видеоканал.
        /// </summary>
        [NotNull]
        public FpsCounter FpsCounter { get; }

        /// <summary>
        /// Возвращает размер последнего полученного кадра.
        /// </summary>
        public Size LastFrameSize => _lastFrameSize;

        #endregion

        #region

        /// <summary>
        /// Возвращает распределитель изображений.
        /// </summary>
        [NotNull]
        private IImageDataAllocator ImageDataAllocator { get; }

        #endregion

        #region Operations

        #region IVideoChannelImageReceiver Members

        /// <summary>
        /// Получает или задает источник кадров видеоканала.
        /// </summary>
        [CanBeNull]
        public IImageSourceImages Input
        {
            get => _input;
            set
            {
                // This unlocked check is a fast path; the comparison is repeated under the lock.
                if (ReferenceEquals(_input, value)) return;

                // ReSharper disable once InconsistentlySynchronizedField
                lock (SyncRoot)
                {
                    // After disposal the source is only stored. It is not subscribed, and no event
                    // fires.
                    if (IsDisposed)
                    {
                        _input = value;
                    }
                    else if (!ReferenceEquals(_input, value))
                    {
                        // The old subscription is released before the new one is made, so at most
                        // one subscription exists.
                        if (_subscription != null)
                        {
                            _subscription.Dispose();
                            _subscription = null;
                        }

                        _input = value;

                        if (_input != null)
                        {
                            _subscription = Subscribe(_input);
                        }

                        OnInputChanged(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает видеопоток изображений с оригинальным размером.
        /// </summary>
        [NotNull]
        public IImageSourceImages LiveVideoStream => _liveVideoStream;

        /// <summary>
        /// Возвращает видеопоток изображений с измененным размером.
        /// </summary>
        [NotNull]
        public IImageSourceImages TransformedVideoStream => _transformedVideoStream;

        /// <summary>
        /// Получает или задает цветовой режим изображения.
        /// </summary>
        public VideoChannelColorMode ColorMode
        {
            get => _colorMode;
            set
            {
                if (_colorMode == value) return;

                // ReSharper disable once InconsistentlySynchronizedField
                lock (SyncRoot)
                {
                    // Changing the mode re-subscribes to the same input, because the greyscale
                    // conversion is fixed when subscribing.
                    if (_colorMode == value) return;
                    
                    _colorMode = value;

                    if (!IsDisposed)
                    {
                        if (_subscription != null)
                        {
                            _subscription.Dispose();
                            _subscription = null;
                        }

                        if (Input != null)
                        {
                            _subscription = Subscribe(Input);
                        }
                    }
                }
            }
        }

        private IDisposable Subscribe(IImageSourceImages input)
        {
            if (input == null) return null;

            // Auto takes frames in the source's own format. ForceHalftone asks for every frame
            // converted to Y8. Any other mode subscribes to nothing, so no frames arrive.
            switch (_colorMode)
            {
                case VideoChannelColorMode.Auto:
                    return input.Subscribe(OnFrameReceived);
                case VideoChannelColorMode.ForceHalftone:
                    var options = new ImageSourceSubscriptionOptions
                    {
                        FormatConverter = format => ImageDataFormat.Y8
                    };

                    return input.Subscribe(OnFrameReceived, options);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Обрабатывает поступивший от источника кадр видеоканала.
        /// </summary>
        private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
        {
            // Live subscribers get every frame, before locking and before any transform.
            if (IsDisposed) return;

            _liveVideoStream.Publish(frameImageDataReference, frameMetadataProvider);

            ImageTransformResult result;
            Reference<ImageData> transformedImageDataReference;

            lock (SyncRoot)
            {
                // Frames are counted even when nobody watches the transformed stream.
                FpsCounter.Increment();

                // Without transformed-stream subscribers, the transform is skipped entirely.
                if (IsDisposed || !_transformedVideoStream.HasSubscribers)
                    return;

                _lastFrameSize = frameImageDataReference.Value.Size;

                try
                {
                    // The transform runs under the lock because the same transformer and target
                    // reference are reused for every frame.
                    result = _imageTransformer.Transform(frameImageDataReference.Value, _transformedImageDataReference,
                        ImageDataAllocator);
                }
                catch
                {
                    // Any partly produced image is released before the exception propagates.
                    _transformedImageDataReference.UnreferenceValue();
                    throw;
                }

                // The new image is taken out under the lock, so another frame or Dispose cannot
                // replace or release it while it is published below.
                transformedImageDataReference = new Reference<ImageData>();
                transformedImageDataReference.MoveFrom(_transformedImageDataReference);
            }

            // A newly created image is published and then released. Otherwise the source frame is
            // passed on unchanged.
            if (result == ImageTransformResult.Success)
            {
                try
                {
                    _transformedVideoStream.Publish(transformedImageDataReference, frameMetadataProvider);
                }
                finally
                {
                    transformedImageDataReference.UnreferenceValue();
                }
            }
            else
            {
                _transformedVideoStream.Publish(frameImageDataReference, frameMetadataProvider);
            }
        }

        #endregion

        #region IParametersSource<TParameters> Members

        /// <summary>
        /// Получает значения параметров по умолчанию.
        /// </summary>
        [NotNull]
        ImageTransformParameters IParametersProvider<ImageTransformParameters>.Defaults => ImageTransformParameters.Defaults;

        #endregion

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
            // A cheap exit, then a re-check under the lock, so concurrent calls dispose only once.
            if (IsDisposed) return;

            lock (SyncRoot)
            {
                if (IsDisposed) return;

                if (_subscription != null)
                {
                    _subscription.Dispose();
                    _subscription = null;
                }

                _transformedImageDataReference.Dispose();
                FpsCounter.Dispose();

                IsDisposed = true;
            }
        }

        #endregion
    }
}
