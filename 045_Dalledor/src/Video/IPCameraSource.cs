using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// The HTTP IP camera as a video source of the older <see cref="IVideoSource"/> kind (what
    /// <see cref="IPCameraSourceProvider"/> makes and the MicroDigital and Basler sources derive
    /// from). The camera work (settings, requests, JPEG/MJPEG decoding) is
    /// <see cref="IPCameraImageSource"/>'s; this class opens and starts it through the older
    /// calls and copies each frame into the attached matrices.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public class IPCameraSource : IPCameraImageSource, IVideoSource
    {
        private readonly object _syncMatrices = new object();
        private readonly List<IImageMatrix> _matrices = new List<IImageMatrix>();
        private IDisposable _subscription;

        public event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;
        public event EventHandler PreferredMatrixTypeChanged;
        public event EventHandler Opened;
        public event EventHandler Closed;
        public event EventHandler Started;
        public event EventHandler Stopped;

        public IPCameraSource()
        {
        }

        /// <summary>Gets the name of the source: the camera and its address.</summary>
        public string Name => ToString();

        public IEnumerable<Type> SupportedMatrixTypes => new[] { typeof(ColorMatrix), typeof(Matrix) };

        /// <summary>Camera frames are colour JPEG images.</summary>
        public Type PreferredMatrixType => typeof(ColorMatrix);

        /// <summary>Gets or sets the delay between frames; a camera gives frames at its own pace, so it is only kept.</summary>
        public int FrameDelay { get; set; }

        private bool IsOpen => _subscription != null;

        VideoSourceState IVideoSource.State
        {
            get
            {
                if (!IsOpen)
                {
                    return VideoSourceState.Closed;
                }
                var type = State.Type;
                return type == ImageSourceStateType.Running || type == ImageSourceStateType.NoSignal || type == ImageSourceStateType.Opening
                    ? VideoSourceState.Running
                    : VideoSourceState.Opened;
            }
        }

        public IImageMatrix CreatePreferredMatrix() => new ColorMatrix();

        public bool MatrixSupported(Type matrixType)
        {
            Verify.Argument.IsNotNull(matrixType, nameof(matrixType));

            return SupportedMatrixTypes.Any(t => t == matrixType);
        }

        public bool MatrixSupported(IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            return MatrixSupported(matrix.GetType());
        }

        public bool MatrixSupported<T>() where T : class, IImageMatrix => MatrixSupported(typeof(T));

        public void AttachMatrix(IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            if (!MatrixSupported(matrix))
            {
                throw new NotSupportedException("Specified matrix is not supported by this image provider.");
            }
            lock (_syncMatrices)
            {
                if (_matrices.Contains(matrix))
                {
                    throw new ArgumentException("Specified matrix is already attached.", nameof(matrix));
                }
                _matrices.Add(matrix);
            }
        }

        public void DetachMatrix(IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            lock (_syncMatrices)
            {
                if (!_matrices.Remove(matrix))
                {
                    throw new ArgumentException("Specified matrix was not attached.", nameof(matrix));
                }
            }
        }

        public void DetachAllMatrices()
        {
            lock (_syncMatrices)
            {
                _matrices.Clear();
            }
        }

        /// <summary>Opens the source: from now on every frame of the camera fills the attached matrices.</summary>
        public void Open()
        {
            Verify.State.IsFalse(IsOpen, "IPCameraSource: источник уже открыт");

            _subscription = Images.Subscribe(OnFrameReceived);
            Opened?.Invoke(this, EventArgs.Empty);
            PreferredMatrixTypeChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            ((IVideoSource)this).Stop();
            _subscription.Dispose();
            _subscription = null;
            PreferredMatrixTypeChanged?.Invoke(this, EventArgs.Empty);
            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Connects to the camera and starts taking frames.</summary>
        void IVideoSource.Start()
        {
            Verify.State.IsTrue(IsOpen, "IPCameraSource: источник не открыт");

            ChangeStateAsync(ImageSourceTargetState.Running).GetAwaiter().GetResult();
            Started?.Invoke(this, EventArgs.Empty);
        }

        void IVideoSource.Stop()
        {
            if (((IVideoSource)this).State != VideoSourceState.Running)
            {
                return;
            }
            ChangeStateAsync(ImageSourceTargetState.Closed).GetAwaiter().GetResult();
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the camera's time of the frame from the image; the older sources take and give it
        /// as a <see cref="DateTime"/>.
        /// </summary>
        protected virtual void UpdateTimestamp(Stream stream, ref DateTime timeStamp)
        {
            DateTimeOffset timestamp = timeStamp;
            base.UpdateTimestamp(stream, ref timestamp);
            timeStamp = timestamp.LocalDateTime;
        }

        protected sealed override void UpdateTimestamp(Stream stream, ref DateTimeOffset timestamp)
        {
            var timeStamp = timestamp.LocalDateTime;
            UpdateTimestamp(stream, ref timeStamp);
            timestamp = timeStamp;
        }

        /// <summary>
        /// Converts the frame once per matrix type into the first attached matrix of that type and
        /// copies it to the others, then raises MatrixUpdated.
        /// </summary>
        private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
        {
            var imageData = frameImageDataReference.Value;
            lock (_syncMatrices)
            {
                foreach (var group in _matrices.GroupBy(m => m.GetType()))
                {
                    IImageMatrix first = null;
                    foreach (var matrix in group)
                    {
                        if (first == null)
                        {
                            first = matrix;
                            ColorSpaceConverter.GetConverter(imageData.Format, first.DataFormat).ConvertToMatrix(imageData, first);
                            continue;
                        }
                        first.CopyTo(matrix);
                    }
                }
                MatrixUpdated?.Invoke(this, new MatrixUpdatedEventArgs(DateTime.Now));
            }
        }
    }
}
