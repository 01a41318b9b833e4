/*
 * Adapts a subscribable image stream to the preview-source interface. In Live mode, while active,
 * it subscribes to the stream, copies each received frame into _currentImage and stores every n-th
 * frame in a ring-shaped FrameBuffer of reference copies. Buffer mode ends the subscription and
 * replays buffered frames chosen by BufferPosition. Mode changes, frame handling, buffer access
 * and image copies all lock SyncRoot so they do not interleave; nested locks re-enter on the same
 * thread, which Monitor allows.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Recar2.Algorithms.UI
{
    /// <summary>
    /// An adapter providing the <see cref="IPreviewImageSource"/> interface for the
    /// <see cref="IImageSourceImages"/> object.
    /// </summary>
    internal sealed class ImageStreamAsPreviewImageSource : IPreviewImageSource
    {
        [NotNull]
        private readonly IImageSourceImages _images;

        [NotNull]
        private readonly Reference<ImageData> _currentImage;

        /// <summary>
        /// Holds copies of buffered frames; owned by this source and disposed with it.
        /// </summary>
        [NotNull]
        private readonly FrameBuffer _buffer;

        /// <summary>
        /// Non-null only while capturing; disposing it ends the stream subscription.
        /// </summary>
        private IDisposable _subscription;

        private bool _isActive;

        private int _frameNumber;

        private ImageProviderMode _mode;

        private bool _isCapturingVideo;

        private int _bufferPosition;

        private bool _isVideo;

        #region Constructors

        public ImageStreamAsPreviewImageSource([NotNull] IImageSourceImages images,
            [NotNull] ConvenientAlgorithmSetupContext context)
        {
            Verify.Argument.IsNotNull(images, nameof(images));
            Verify.Argument.IsNotNull(context, nameof(context));
            Context = context;
            _images = images;
            _currentImage = new Reference<ImageData>();
            // Initial capacity comes from the configuration; FrameBuffer rejects a negative value.
            _buffer = new FrameBuffer(context.UIConfiguration.Parameters.BufferFrameCount);
            _isVideo = true;
        }

        #endregion

        #region Internal members

        [NotNull]
        internal ConvenientAlgorithmSetupContext Context { get; }

        /// <summary>
        /// Any change of capacity discards all buffered frames, as the FrameBuffer.Capacity setter
        /// shows.
        /// </summary>
        public void UpdateBufferSize()
        {
            lock (SyncRoot)
            {
                _buffer.Capacity = Context.UIConfiguration.Parameters.BufferFrameCount;
            }
        }

        private object SyncRoot { get; } = new object();

        private void AddFrameToBuffer(IReadOnlyReference<ImageData> reference)
        {
            if (reference.HasValue)
            {
                // Frames without a value are neither counted nor stored; with a duty ratio of 2
                // every second valued frame is buffered, and the ratio must be positive since
                // modulo zero throws.
                _frameNumber = (_frameNumber + 1) % Context.UIConfiguration.Parameters.BufferFrameDutyRatio;
                if (_frameNumber == 0)
                {
                    _buffer.AddFrame(reference);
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

                lock (SyncRoot)
                {
                    switch (value)
                    {
                        case ImageProviderMode.Live:
                            _mode = ImageProviderMode.Live;
                            IsCapturingVideo = true;
                            IsVideo = true;
                            break;

                        case ImageProviderMode.Buffer:
                            _mode = ImageProviderMode.Buffer;
                            IsCapturingVideo = false;
                            IsVideo = false;
                            // Forcing -1 makes the next assignment a real change; Count - 1 is the
                            // newest frame in ring order, so with 4 frames position 3 is shown. An
                            // empty buffer gives 0, the fetch fails and the last live image stays.
                            _bufferPosition = -1;
                            BufferPosition = _buffer.Count > 0 ? _buffer.Count - 1 : 0;
                            break;

                        default:
                            throw new ArgumentException("Invalid value", nameof(value));
                    }
                }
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
                // The subscription is created at most once and released when capture stops, so
                // repeated toggles never stack handlers.
                if (value)
                {
                    if (_subscription == null)
                    {
                        _subscription = _images.Subscribe(OnFrameReceived);
                    }
                }
                else if (_subscription != null)
                {
                    _subscription.Dispose();
                    _subscription = null;
                }
            }
        }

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
                lock (SyncRoot)
                {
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
        }

        public int BufferedFramesCount => _buffer.Count;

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
                lock (SyncRoot)
                {
                    // The fetch copies the chosen frame into _currentImage and the event fires
                    // only on success; an inactive source or out-of-range value still stores the
                    // position and raises BufferPositionChanged.
                    if (IsActive && Mode == ImageProviderMode.Buffer && _buffer.TryFetchFrame(_currentImage, value))
                    {
                        OnCurrentImageChanged(EventArgs.Empty);
                    }
                }
                OnBufferPositionChanged(EventArgs.Empty);
            }
        }

        private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference,
            IMetadataProvider frameMetadataProvider)
        {
            // Checked once without the lock to return quickly, then again under it because state
            // may have changed in between.
            if (IsDisposed || !IsActive || _mode != ImageProviderMode.Live)
            {
                return;
            }

            lock (SyncRoot)
            {
                if (IsDisposed || !IsActive || _mode != ImageProviderMode.Live)
                {
                    return;
                }
                AddFrameToBuffer(frameImageDataReference);
                // The frame is buffered before being copied into _currentImage, and
                // CurrentImageChanged is raised while SyncRoot is still held.
                frameImageDataReference.CopyTo(_currentImage);
                OnCurrentImageChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// A read-only reference to the current image.
        /// </summary>
        public IReadOnlyReference<ImageData> CurrentImage => _currentImage;

        /// <summary>
        /// Copies under the lock so the caller gets a whole frame; after disposal it returns
        /// without touching the reference.
        /// </summary>
        public void CopyCurrentImage(Reference<ImageData> reference)
        {
            Verify.Argument.IsNotNull(reference, nameof(reference));
            lock (SyncRoot)
            {
                if (IsDisposed)
                {
                    return;
                }
                _currentImage.CopyTo(reference);
            }
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// The subscription ends first so no new frames arrive, then the image and buffer are
        /// disposed; IsActive is set before IsDisposed because its setter verifies the object is
        /// not disposed.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            lock (SyncRoot)
            {
                if (_subscription != null)
                {
                    _subscription.Dispose();
                    _subscription = null;
                }
                _currentImage.Dispose();
                _buffer.Dispose();
                IsCapturingVideo = false;
                IsActive = false;
                IsDisposed = true;
            }
        }

        #endregion

        #region IPreviewImageSource 

        public event EventHandler IsVideoChanged;

        private void OnIsVideoChanged(EventArgs e)
        {
            if (IsVideoChanged != null)
            {
                IsVideoChanged(this, e);
            }
        }

        public event EventHandler BufferPositionChanged;

        private void OnBufferPositionChanged(EventArgs e)
        {
            if (BufferPositionChanged != null)
            {
                BufferPositionChanged(this, e);
            }
        }

        public event EventHandler ModeChanged;

        private void OnModeChanged(EventArgs e)
        {
            if (ModeChanged != null)
            {
                ModeChanged(this, e);
            }
        }

        public event EventHandler CurrentImageChanged;

        private void OnCurrentImageChanged(EventArgs e)
        {
            if (CurrentImageChanged != null)
            {
                CurrentImageChanged(this, e);
            }
        }
        #endregion

        #region FrameBuffer

        /// <summary>
        /// Fixed-capacity ring of frame copies: it appends until Capacity is reached, then
        /// overwrites the oldest slot; _currentIndex is the next slot to write, and logical index 0
        /// maps to the oldest frame.
        /// </summary>
        private sealed class FrameBuffer : IDisposable
        {
            [NotNull]
            private List<Reference<ImageData>> _frames;

            private int _currentIndex;

            /// <summary>
            /// Set while the capacity is being reset, making AddFrame and TryFetchFrame return
            /// early.
            /// </summary>
            private bool _lockAddFrames;

            private int _capacity;

            #region Constructors

            public FrameBuffer(int size)
            {
                Verify.Argument.IsNotNegative(size, nameof(size));
                _capacity = size;
                _currentIndex = 0;
                _frames = new List<Reference<ImageData>>(size);
                _lockAddFrames = false;
            }

            #endregion

            public int Count => _frames.Count;

            /// <summary>
            /// This is the logical start of the ring. While filling, _currentIndex equals the count, so
            /// index 0 remains the oldest frame.
            /// </summary>
            private int BeginVideoIndex => _currentIndex % _frames.Count;

            public int Capacity
            {
                get => _capacity;
                // Any change disposes every stored frame and starts again from an empty list at
                // the new capacity.
                set
                {
                    if (_capacity != value)
                    {
                        _lockAddFrames = true;

                        for (int i = 0; i < _frames.Count; i++)
                        {
                            _frames[i].Dispose();
                        }
                        _capacity = value;
                        _frames.Clear();
                        _frames = new List<Reference<ImageData>>(_capacity);
                        _currentIndex = 0;

                        _lockAddFrames = false;
                    }
                }
            }

            public void AddFrame(IReadOnlyReference<ImageData> reference)
            {
                // The list was created with capacity 0, so nothing is stored; this also avoids the
                // modulo by zero below.
                if (_frames.Capacity == 0)
                {
                    return;
                }

                if (_lockAddFrames)
                {
                    return;
                }

                // When full, the new frame is copied into the slot at _currentIndex, the oldest
                // one, reusing its Reference; otherwise a fresh copy is appended.
                if (_frames.Count >= Capacity)
                {
                    reference.CopyTo(_frames[_currentIndex]);
                }
                else
                {
                    var wrappedItem = Reference.Copy(reference);
                    _frames.Add(wrappedItem);
                }
                // With capacity 3 the write index runs 0, 1, 2, 0, so the fourth frame overwrites
                // the first.
                _currentIndex = (_currentIndex + 1) % Capacity;
            }

            public bool TryFetchFrame(Reference<ImageData> reference, int index)
            {
                if (_lockAddFrames)
                {
                    return false;
                }

                if (index < 0 || index >= _frames.Count)
                {
                    return false;
                }

                // Capacity 3 after frames A, B, C, D holds slots [D, B, C] with _currentIndex 1,
                // so logical 0 maps to slot 1 (B) and logical 2 to slot 0 (D).
                index = (BeginVideoIndex + index) % _frames.Count;
                var item = _frames[index];
                if (item == null || !item.HasValue)
                {
                    return false;
                }
                item.CopyTo(reference);
                return true;
            }

            #region IDisposable Implementation

            /// <summary>
            /// Disposes each stored frame but leaves the list and the capacity unchanged.
            /// </summary>
            public void Dispose()
            {
                for (int i = 0; i < _frames.Count; i++)
                {
                    _frames[i].Dispose();
                }
            }

            #endregion
        }
        #endregion
    }
}
