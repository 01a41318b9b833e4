/*
 * Wraps an image provider as an image source that switches between live capture and browsing a
 * snapshot of buffered frames. While capturing, the source matrix is attached to the provider and
 * MatrixUpdated is handled; in Live mode, IsActive turns capture on and off. Switching to Buffer
 * stops capture, copies the buffer and selects its last frame through BufferPosition. Switching
 * back to Live shows the source matrix again and turns capture on, whatever IsActive is.
 */
using System;
using System.Linq;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video;

namespace Recar2.Algorithms.UI
{
	internal sealed partial class ImageProviderAsImageSource : IImageSource, IDisposable
	{
		/// <summary>
		/// The source starts in Live mode but does not capture until IsActive is first set to true.
		/// </summary>
		private ImageProviderMode _mode = ImageProviderMode.Live;
		private VideoBuffer _videoBuffer;
		private IImageMatrix[] _videoBufferSnapshot;
		private bool _isActive;
		private int _frameNumber;
		private bool _isCapturingVideo;
		private int _bufferPosition;
		private bool _isVideo;

		public ImageProviderAsImageSource(IImageProvider imageProvider, ConvenientAlgorithmSetupContext context)
		{
			Argument.IsNotNull(imageProvider, nameof(imageProvider));
			Argument.IsNotNull(context, nameof(context));

			Context = context;
			ImageProvider = new StableSizeVideoSource(imageProvider);
			ImageProvider.PreferredMatrixTypeChanged += OnPreferredMatrixTypeChanged;
			_imageSourceMatrix = imageProvider.CreatePreferredMatrix() ?? new Matrix();
			_imageMatrix = _imageSourceMatrix;
			_isVideo = true;
		}

		public void Dispose()
		{
			if (!IsDisposed && !IsDisposing)
			{
				// IsDisposing is raised first so that the setters called below raise no
				// ImageMatrixChanged and event handlers ignore late frames. IsDisposed is set only
				// at the end, because the IsActive setter throws once IsDisposed is true.
				IsDisposing = true;

				ImageProvider.PreferredMatrixTypeChanged -= OnPreferredMatrixTypeChanged;
				(ImageProvider as IDisposable)?.Dispose();
				IsCapturingVideo = false;
				IsActive = false;
				ImageMatrix = null;

				IsDisposed = true;
				IsDisposing = false;
			}
		}

		public ImageProviderMode Mode
		{
			get { return _mode; }
			set
			{
				// Throws once the source has been disposed.
				Verify.State.IsNotDisposed(this, IsDisposed);
				if (_mode != value)
				{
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
							// Copying the buffer fixes the frame list, so positions stay valid
							// while browsing. With 5 buffered frames the position becomes 4, the
							// newest frame. An empty or missing buffer gives position 0.
							_videoBufferSnapshot = _videoBuffer?.ToArray();
							if (_videoBufferSnapshot != null && _videoBufferSnapshot.Length > 0)
							{
								BufferPosition = _videoBufferSnapshot.Length - 1;
							}
							else
							{
								BufferPosition = 0;
							}
							break;
						default:
							throw new ArgumentException("Invalid value", nameof(value));
					}
					OnModeChanged(EventArgs.Empty);
				}
			}
		}
		public bool IsVideo
		{
			get { return _isVideo; }
			private set
			{
				if (_isVideo != value)
				{
					_isVideo = value;
					OnIsVideoChanged(EventArgs.Empty);
				}
			}
		}
		private IImageMatrix _imageSourceMatrix;
		private IImageMatrix ImageSourceMatrix
		{
			get { return _imageSourceMatrix; }
			set
			{
				// The old matrix is detached before the new one is attached, so the provider
				// writes into only one matrix at a time. In Live mode the displayed matrix follows
				// the source matrix.
				if (_imageSourceMatrix != value)
				{
					if (_imageSourceMatrix != null && IsCapturingVideo)
					{
						ImageProvider.DetachMatrix(_imageSourceMatrix);
					}
					_imageSourceMatrix = value;
					if (_imageSourceMatrix != null && IsCapturingVideo)
					{
						ImageProvider.AttachMatrix(_imageSourceMatrix);
					}
					if (!IsDisposing && !IsDisposed && Mode == ImageProviderMode.Live)
					{
						ImageMatrix = value;
					}
				}
			}
		}
		private IImageMatrix _imageMatrix;
		public IImageMatrix ImageMatrix
		{
			get { return _imageMatrix; }
			private set
			{
				// ImageMatrixChanged is raised only when the source is active, not disposing, and
				// the new matrix is non-null and non-empty. Setting null or an empty matrix
				// changes the field silently.
				if (_imageMatrix != value)
				{
					_imageMatrix = value;
					if (!IsDisposing
						&& IsActive
						&& _imageMatrix != null
						&& !_imageMatrix.IsEmpty)
					{
						OnImageMatrixChanged(EventArgs.Empty);
					}
				}
			}
		}
		private IImageProvider ImageProvider { get; }
		private bool IsCapturingVideo
		{
			get { return _isCapturingVideo; }
			set
			{
				// The matrix is attached before MatrixUpdated is subscribed and unsubscribed
				// before it is detached, so an update is handled only while the matrix is
				// attached.
				if (_isCapturingVideo != value)
				{
					_isCapturingVideo = value;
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
		}
		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				if (_isActive != value)
				{
					_isActive = value;
					// In Buffer mode, changing IsActive leaves capture untouched, so capture stays
					// off.
					if (value)
					{
						if (Mode == ImageProviderMode.Live)
						{
							IsCapturingVideo = true;
						}
					}
					else
					{
						if (Mode == ImageProviderMode.Live)
						{
							IsCapturingVideo = false;
						}
					}
				}
			}
		}
		/// <summary>
		/// Buffer mode counts the fixed snapshot and Live mode counts the growing buffer. Either
		/// yields 0 when it does not exist yet.
		/// </summary>
		public int BufferedFramesCount => Mode == ImageProviderMode.Buffer ? _videoBufferSnapshot?.Length ?? 0 : _videoBuffer?.Count ?? 0;
		public int BufferPosition
		{
			get { return _bufferPosition; }
			set
			{
				if (_bufferPosition != value)
				{
					_bufferPosition = value;
					// An out-of-range position is still stored and still raises
					// BufferPositionChanged, but the displayed matrix stays as it was.
					if (IsActive
						&& Mode == ImageProviderMode.Buffer
						&& _videoBufferSnapshot != null
						&& _bufferPosition >= 0
						&& _bufferPosition < _videoBufferSnapshot.Length)
					{
						ImageMatrix = _videoBufferSnapshot[value];
					}
					OnBufferPositionChanged(EventArgs.Empty);
				}
			}
		}
		internal ConvenientAlgorithmSetupContext Context { get; }

		public bool IsDisposing { get; private set; }
		public bool IsDisposed { get; private set; }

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

		public event EventHandler ImageMatrixUpdated;
		private void OnImageMatrixUpdated(EventArgs e)
		{
			ImageMatrixUpdated?.Invoke(this, e);
		}

		public event EventHandler ImageMatrixChanged;
		private void OnImageMatrixChanged(EventArgs e)
		{
			ImageMatrixChanged?.Invoke(this, e);
		}
	}
}
