/*
 * Adapts an image provider to the preview-source interface, switching between live capture and
 * replay of buffered frames. In Live mode a source matrix is attached to the provider, which is
 * wrapped in StableSizeVideoSource; each MatrixUpdated event stores every n-th frame in a
 * VideoBuffer and converts the shown matrix into _currentImage through the allocator. Buffer mode
 * stops capture, snapshots the buffer into an array and shows the entry chosen by BufferPosition.
 * The setters of Mode, ImageSourceMatrix, ImageMatrix, IsCapturingVideo and IsActive call one
 * another, so the order of assignments in Mode and Dispose matters.
 */
using System;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;
using System.Linq;

namespace Recar2.Algorithms.UI
{
    /// <summary>
    /// An adapter providing the <see cref="IPreviewImageSource"/> interface for the
    /// <see cref="IImageProvider"/> object.
    /// </summary>
    internal sealed class ImageProviderAsPreviewImageSource : IPreviewImageSource
    {
        [NotNull]
        private readonly IImageDataAllocator _imageDataAllocator;

        /// <summary>
        /// Converted image data exposed through CurrentImage; refilled on each update and released
        /// when the shown matrix becomes null or empty.
        /// </summary>
        private readonly Reference<ImageData> _currentImage;

        /// <summary>
        /// Matrix attached to the provider to receive live frames; replaced when the provider's
        /// preferred matrix type changes.
        /// </summary>
        [CanBeNull]
        private IImageMatrix _imageSourceMatrix;

        /// <summary>
        /// Matrix being shown: the source matrix in Live mode, or an entry of the snapshot in
        /// Buffer mode.
        /// </summary>
        [CanBeNull]
        private IImageMatrix _imageMatrix;

        [CanBeNull]
        private VideoBuffer _videoBuffer;

        /// <summary>
        /// Array copy of the buffer taken on entering Buffer mode and cleared on return to Live;
        /// BufferPosition indexes into it.
        /// </summary>
        private IImageMatrix[] _videoBufferSnapshot;

        private bool _isActive;

        /// <summary>
        /// Counter taken modulo the duty ratio to pick which incoming frames get buffered.
        /// </summary>
        private int _frameNumber;

        private ImageProviderMode _mode;

        private bool _isCapturingVideo;

        /// <summary>
        /// Index into the snapshot; set to -1 directly so the next assignment through the setter
        /// always counts as a change.
        /// </summary>
        private int _bufferPosition;

        private bool _isVideo;

        #region Constructors

        public ImageProviderAsPreviewImageSource([NotNull] IImageProvider imageProvider,
            [NotNull] IImageDataAllocator imageDataAllocator, [NotNull] ConvenientAlgorithmSetupContext context)
        {
            Verify.Argument.IsNotNull(imageProvider, nameof(imageProvider));
            Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));
            Verify.Argument.IsNotNull(context, nameof(context));
            Context = context;
            _imageDataAllocator = imageDataAllocator;
            _currentImage = new Reference<ImageData>();
            // All later attach, detach and event calls go through this wrapper rather than the
            // provider passed in.
            ImageProvider = new StableSizeVideoSource(imageProvider);
            ImageProvider.PreferredMatrixTypeChanged += OnPreferredMatrixTypeChanged;
            // Both matrices start as the provider's preferred matrix, or a new Matrix when it
            // returns null; capture does not start here but once the IsActive or Mode setter turns
            // it on.
            _ = _imageMatrix = _imageSourceMatrix = imageProvider.CreatePreferredMatrix() ?? new Matrix();
            // Set through the field, so no IsVideoChanged event is raised for the initial value.
            _isVideo = true;
        }

        #endregion

        #region Internal members

        [NotNull]
        internal ConvenientAlgorithmSetupContext Context { get; }

        /// <summary>
        /// Creates the buffer lazily at the configured frame count, otherwise updates its Capacity;
        /// it runs before each add, so a changed setting takes effect with the next buffered frame.
        /// </summary>
        public void UpdateBufferSize()
        {
            if (_videoBuffer == null)
            {
                _videoBuffer = new VideoBuffer(Context.UIConfiguration.Parameters.BufferFrameCount);
            }
            else
            {
                _videoBuffer.Capacity = Context.UIConfiguration.Parameters.BufferFrameCount;
            }
        }

        private void AddMatrixToBuffer()
        {
            var matrix = ImageSourceMatrix;
            if (matrix == null || matrix.IsEmpty)
            {
                return;
            }
            // With a duty ratio of 3 the counter runs 1, 2, 0, 1, 2, 0, so the 3rd, 6th, 9th
            // frames are buffered; the ratio must be positive, since modulo zero throws
            // DivideByZeroException.
            _frameNumber = (_frameNumber + 1) % Context.UIConfiguration.Parameters.BufferFrameDutyRatio;
            if (_frameNumber != 0)
            {
                return;
            }
            UpdateBufferSize();
            _videoBuffer.Add(matrix);
        }

        #endregion

        #region VideoSource Handling

        /// <summary>
        /// Buffers the frame first, then refreshes the image; in Live mode the shown matrix is
        /// normally the source matrix the provider just filled.
        /// </summary>
        private void OnMatrixUpdated(object sender, MatrixUpdatedEventArgs e)
        {
            if (IsDisposing || !IsActive || Mode != ImageProviderMode.Live)
            {
                return;
            }

            AddMatrixToBuffer();
            UpdateCurrentImage();
        }

        private void OnPreferredMatrixTypeChanged(object sender, EventArgs e)
        {
            if (IsDisposing || IsDisposed)
            {
                return;
            }
            // Goes through the ImageSourceMatrix setter, which swaps the attached matrix while
            // capturing and, in Live mode, also makes the new one the shown matrix.
            ImageSourceMatrix = ImageProvider.CreatePreferredMatrix() ?? new Matrix();
        }

        /// <summary>
        /// For a null or empty matrix the held image is released, with an event only if one was
        /// held; otherwise the matrix data is locked for the copy and CurrentImageChanged fires
        /// only when the allocator reports success.
        /// </summary>
        private void UpdateCurrentImage()
        {
            if (ImageMatrix == null || ImageMatrix.IsEmpty)
            {
                if (_currentImage.HasValue)
                {
                    _currentImage.UnreferenceValue();
                    OnCurrentImageChanged(EventArgs.Empty);
                }
            }
            else
            {
                using (var sourceData = ImageMatrix.LockData())
                {
                    if (_imageDataAllocator.TryAllocateCompatible(sourceData, _currentImage, true))
                    {
                        OnCurrentImageChanged(EventArgs.Empty);
                    }
                }
            }
        }

        #endregion

        #region IPreviewImageSource Members

        public ImageProviderMode Mode
        {
            get => _mode;
            set
            {
                Verify.State.IsNotDisposed(this, IsDisposed);
                if (_mode == value)
                {
                    return;
                }

                // Live shows the source matrix again, restarts capture even when inactive
                // (OnMatrixUpdated still ignores frames until active) and drops the snapshot.
                switch (value)
                {
                    case ImageProviderMode.Live:
                        _mode = ImageProviderMode.Live;
                        ImageMatrix = ImageSourceMatrix;
                        IsCapturingVideo = true;
                        IsVideo = true;
                        _videoBufferSnapshot = null;
                        break;

                    case ImageProviderMode.Buffer:
                        _mode = ImageProviderMode.Buffer;
                        IsCapturingVideo = false;
                        IsVideo = false;
                        // The snapshot is null when nothing was ever buffered, since the buffer is
                        // only created on the first add.
                        _videoBufferSnapshot = _videoBuffer?.ToArray();
                        if (_videoBufferSnapshot != null && _videoBufferSnapshot.Length != 0)
                        {
                            // Forcing -1 makes the following assignment a real change, so the
                            // setter shows the last snapshot entry and raises
                            // BufferPositionChanged.
                            _bufferPosition = -1;
                            BufferPosition = _videoBufferSnapshot.Length - 1;
                        }
                        else
                        {
                            // With no snapshot entries nothing is fetched and ImageMatrix keeps
                            // the last live matrix; if the position was already 0 no event fires.
                            BufferPosition = 0;
                        }
                        break;

                    default:
                        throw new ArgumentException("Invalid value", nameof(value));
                }
                // Raised last, after any IsVideoChanged and BufferPositionChanged caused by the
                // steps above.
                OnModeChanged(EventArgs.Empty);
            }
        }

        public bool IsVideo
        {
            get => _isVideo;
            private set
            {
                if (_isVideo == value)
                {
                    return;
                }
                _isVideo = value;
                OnIsVideoChanged(EventArgs.Empty);
            }
        }

        [CanBeNull]
        private IImageMatrix ImageSourceMatrix
        {
            get => _imageSourceMatrix;
            set
            {
                if (_imageSourceMatrix == value)
                {
                    return;
                }

                // The matrix is attached only while capturing, so the old one is detached before
                // the new one is attached, keeping the provider's attachments in step with this
                // flag.
                if (_imageSourceMatrix != null && IsCapturingVideo)
                {
                    ImageProvider.DetachMatrix(_imageSourceMatrix);
                }
                _imageSourceMatrix = value;
                if (_imageSourceMatrix != null && IsCapturingVideo)
                {
                    ImageProvider.AttachMatrix(_imageSourceMatrix);
                }

                // In Buffer mode the shown matrix stays the snapshot entry; the new source matrix
                // is shown on return to Live through the Mode setter.
                if (!IsDisposing && !IsDisposed && _mode == ImageProviderMode.Live)
                {
                    ImageMatrix = value;
                }
            }
        }

        [CanBeNull]
        public IImageMatrix ImageMatrix
        {
            get => _imageMatrix;
            private set
            {
                if (_imageMatrix == value)
                {
                    return;
                }
                _imageMatrix = value;

                // Refreshes only while active and for a non-empty matrix; assigning null or an
                // empty matrix here does not release _currentImage.
                if (!IsDisposing && IsActive && _imageMatrix != null && !_imageMatrix.IsEmpty)
                {
                    UpdateCurrentImage();
                }
            }
        }

        [NotNull]
        private IImageProvider ImageProvider { get; }

        private bool IsCapturingVideo
        {
            get => _isCapturingVideo;
            set
            {
                if (_isCapturingVideo == value)
                {
                    return;
                }
                _isCapturingVideo = value;
                // The matrix is attached before subscribing and unsubscribed before detaching, so
                // OnMatrixUpdated is only subscribed while the source matrix is attached.
                if (value)
                {
                    ImageProvider.AttachMatrix(ImageSourceMatrix);
                    ImageProvider.MatrixUpdated += OnMatrixUpdated;
                }
                else
                {
                    ImageProvider.MatrixUpdated -= OnMatrixUpdated;
                    ImageProvider.DetachMatrix(ImageSourceMatrix);
                }
            }
        }

        /// <summary>
        /// Capture is toggled only in Live mode; in Buffer mode it was already stopped by the Mode
        /// setter.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                Verify.State.IsNotDisposed(this, IsDisposed);
                if (_isActive == value)
                {
                    return;
                }
                _isActive = value;
                if (value)
                {
                    if (_mode == ImageProviderMode.Live)
                    {
                        IsCapturingVideo = true;
                    }
                }
                else if (_mode == ImageProviderMode.Live)
                {
                    IsCapturingVideo = false;
                }
            }
        }

        /// <summary>
        /// Buffer mode counts the snapshot, any other mode the live buffer; either gives 0 when
        /// still null.
        /// </summary>
        public int BufferedFramesCount => Mode == ImageProviderMode.Buffer ? (_videoBufferSnapshot?.Length ?? default)
            : (_videoBuffer?.Count ?? default);

        public int BufferPosition
        {
            get => _bufferPosition;
            set
            {
                if (_bufferPosition == value)
                {
                    return;
                }
                _bufferPosition = value;
                // An inactive source or an out-of-range value still stores the position and raises
                // the event but leaves the shown matrix; with 5 snapshot entries, 5 changes
                // nothing on screen.
                if (IsActive && Mode == ImageProviderMode.Buffer && _videoBufferSnapshot != null
                    && _bufferPosition >= 0 && _bufferPosition < _videoBufferSnapshot.Length)
                {
                    ImageMatrix = _videoBufferSnapshot[value];
                }
                OnBufferPositionChanged(EventArgs.Empty);
            }
        }

        public IReadOnlyReference<ImageData> CurrentImage => _currentImage;

        public bool IsDisposing { get; private set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// While IsDisposing is true, OnPreferredMatrixTypeChanged is ignored and the ImageMatrix
        /// setter skips conversion; capture stops before the wrapper is disposed so the matrix is
        /// detached and the handler removed first.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed || IsDisposing)
            {
                return;
            }

            IsDisposing = true;
            ImageProvider.PreferredMatrixTypeChanged -= OnPreferredMatrixTypeChanged;
            IsCapturingVideo = false;
            (ImageProvider as IDisposable)?.Dispose();
            // Must come before IsDisposed is set, because the IsActive setter verifies the object
            // is not disposed.
            IsActive = false;
            ImageMatrix = null;
            IsDisposed = true;
            IsDisposing = false;
        }

        #endregion

        #region IPreviewImageSource events

        public event EventHandler IsVideoChanged;

        private void OnIsVideoChanged(EventArgs e)
        {
            IsVideoChanged?.Invoke(this, e);
        }

        public event EventHandler BufferPositionChanged;

        private void OnBufferPositionChanged(EventArgs e)
        {
            BufferPositionChanged?.Invoke(this, e);
        }

        public event EventHandler ModeChanged;

        private void OnModeChanged(EventArgs e)
        {
            ModeChanged?.Invoke(this, e);
        }

        public event EventHandler CurrentImageChanged;

        private void OnCurrentImageChanged(EventArgs e)
        {
            CurrentImageChanged?.Invoke(this, e);
        }

        #endregion
    }
}
