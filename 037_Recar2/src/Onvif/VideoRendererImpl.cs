/*
 * Turns decoded video frames into ImageData and hands each one to a caller-supplied callback
 * together with a metadata container. The constructor is private, so renderers come from the
 * factory returned by CreateFactory; its Create builds a fresh renderer from the stored allocator
 * and callback. Each renderer owns a converter and one reusable image reference, and Dispose
 * releases both.
 */
using Dalledor;
using Dalledor.Framework;
using Dalledor.FFmpeg;
using Dalledor.Imaging;
using Dalledor.Imaging.FFmpeg;
using System;

namespace Recar2.Onvif
{
	public class VideoRendererImpl : IVideoRenderer
	{
		public static VideoRendererFactoryImpl CreateFactory(IImageDataAllocator imageDataAllocator, Action<IReadOnlyReference<ImageData>, IMetadataProvider> frameReadyCallback)
		{
			Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));
			return new VideoRendererFactoryImpl(imageDataAllocator, frameReadyCallback);
		}

		/// <summary>
		/// Members built before a failure are disposed and the exception rethrown, so a
		/// half-constructed renderer leaves no converter or reference behind.
		/// </summary>
		private VideoRendererImpl(IImageDataAllocator imageDataAllocator, Action<IReadOnlyReference<ImageData>, IMetadataProvider> frameReadyCallback)
		{
			Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));
			Verify.Argument.IsNotNull(frameReadyCallback, nameof(frameReadyCallback));

			try
			{
				FrameReadyCallback = frameReadyCallback;
				ImageDataReference = new Reference<ImageData>();
				FrameMetadata = new MetadataContainer();
				ImageConverter = new VideoFrameToImageDataConverter(imageDataAllocator, null);
			}
			catch
			{
				ImageDataReference?.Dispose();
				ImageConverter?.Dispose();
				throw;
			}
		}

		[NotNull] private Action<IReadOnlyReference<ImageData>, IMetadataProvider> FrameReadyCallback { get; }
		[NotNull] private VideoFrameToImageDataConverter ImageConverter { get; }
		[NotNull] private Reference<ImageData> ImageDataReference { get; }
		[NotNull] private MetadataContainer FrameMetadata { get; }

		public void RenderFrame(IPacketInfo frameInfo, VideoFrame frame)
		{
			Verify.Argument.IsNotNull(frameInfo, nameof(frameInfo));
			Verify.Argument.IsNotNull(frame, nameof(frame));
			Verify.State.IsNotDisposed(this, IsDisposed);

			// A frame that fails to convert is dropped without invoking the callback.
			if (ImageConverter.TryConvert(frame, ImageDataReference, null))
			{
				try
				{
					// The callback sees the image only during the call. The finally block releases
					// the referenced value even if the callback throws, while the metadata is
					// reset only after a successful callback.
					FrameReadyCallback.Invoke(ImageDataReference, FrameMetadata);
					FrameMetadata.Reset(true);
				}
				finally
				{
					ImageDataReference.UnreferenceValue();
				}
			}
		}

		public bool IsDisposed { get; private set; }
		public void Dispose()
		{
			// Repeated Dispose calls do nothing; after the first one, RenderFrame fails its
			// not-disposed check.
			if (!IsDisposed)
			{
				ImageConverter.Dispose();
				ImageDataReference.Dispose();
				IsDisposed = true;
			}
		}

		private static readonly DateTime UnixEraStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public sealed class VideoRendererFactoryImpl : IFactory<IVideoRenderer>
		{
			public VideoRendererFactoryImpl(IImageDataAllocator imageDataAllocator, Action<IReadOnlyReference<ImageData>, IMetadataProvider> frameReadyCallback)
			{
				Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));
				ImageDataAllocator = imageDataAllocator;
				// The callback is not checked here; a null callback is rejected only when Create
				// builds a renderer.
				FrameReadyCallback = frameReadyCallback;
			}

			[NotNull] private IImageDataAllocator ImageDataAllocator { get; }
			[NotNull] public Action<IReadOnlyReference<ImageData>, IMetadataProvider> FrameReadyCallback { get; }

			public IVideoRenderer Create()
			{
				return new VideoRendererImpl(ImageDataAllocator, FrameReadyCallback);
			}
		}
	}
}
