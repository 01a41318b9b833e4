/*
 * Image source that is fed from outside rather than by capture: a caller pushes a raw frame
 * pointer into DispatchData. The frame is wrapped, passed to the allocator to fill a reused
 * reference, and published to subscribers with a timestamp. Start and Stop only switch State
 * between Running and Closed. DispatchData does not check State. The reference and the metadata
 * container are shared by every frame, so the lock keeps concurrent calls from using them at the
 * same time.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Video;


namespace Recar2.Com
{
	[ComVisible(false)]
	internal sealed class DispatchImageSource : ImageSource
	{
		private readonly MetadataContainer _metadata;
		private readonly Reference<ImageData> _imageDataReference;
		private readonly IDisposable _extensions;

		
		public DispatchImageSource(IReadOnlyReference<IImageDataAllocator> imageDataAllocatorReference = null, params IImageSourceExtension<DispatchImageSource>[] extensions)
			: base(imageDataAllocatorReference)
		{
			State = ImageSourceState.Closed;

			_metadata = new MetadataContainer();
			_imageDataReference = new Reference<ImageData>();
			_extensions = _services.EnableExtensions(this, extensions);
		}

		
		[NotNull]
		internal static ImageSourceDescription SharedDescription { get; } =
			new ImageSourceDescriptionBuilder(typeof(DispatchImageSource))
				{
					Name = nameof(DispatchImageSource),
					DisplayName = new ConstantString("Видеоисточник импорта из COM"),
				}
				.Build();

		public override ImageSourceDescription Description => SharedDescription;

		readonly object _syncRoot = new object();

		public void DispatchData(int format, IntPtr data, int stride, int width, int height)
		{
			lock(_syncRoot) {
				// Format code 0 maps to Y8 and 1 maps to BGR24. Any other code falls back to Y8,
				// so a code of 5 is read as single-channel data.
				var imageDataFormat = format switch {
					0 => ImageDataFormat.Y8,
					1 => ImageDataFormat.BGR24,
					_ => ImageDataFormat.Y8,
				};

				// The wrapper over the caller's buffer is disposed when the lock block exits,
				// after publishing has finished.
				using var imageData = new ImageData(new ImageDataSlice(data, stride), width, height, imageDataFormat);

				var allocator = ImageDataAllocatorReference.Value;
				// If there is no allocator or allocation fails, the frame is dropped and nothing
				// is published.
				if(allocator != null && allocator.TryAllocateCompatible(imageData, _imageDataReference, true)) {
					_metadata.SetValue(FrameMetadataKey.Timestamp, DateTimeOffset.Now);
					try {
						_subscriptions.Publish(_imageDataReference, _metadata);
					}
					finally {
						_imageDataReference.UnreferenceValue();
						_metadata.Reset(true);
					}
				}
			}
		}

		
		protected override Task StartAsync(CancellationToken cancellationToken)
		{
			Start();
			// Starting is synchronous, so an already-completed task is returned.
			return Task.FromResult<object>(null);
		}

		
		protected override Task StopAsync()
		{
			Stop();
			return Task.FromResult<object>(null);
		}
		
		
		protected override void Dispose(bool disposing)
		{
			// State and extensions are torn down only on explicit disposal, before the base
			// cleanup runs.
			if(disposing) {
				Stop();
				_extensions.Dispose();
			}

			base.Dispose(disposing);
		}

		private void Start()
		{
			State = ImageSourceState.Running;
		}

		private void Stop()
		{
			State = ImageSourceState.Closed;
		}
		
	}
}
