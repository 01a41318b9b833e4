/*
 * An immutable snapshot of one frame, tied to its video channel: an image reference, a metadata
 * provider and a timestamp. CopyTo builds a second instance that owns its own copy of the image
 * reference and hands it to a target reference through a value source. When the target releases
 * that value, Free calls Cleanup, which unreferences the copied image.
 */
using System;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Recar2.Core {
	/// <summary>
	/// Представляет кадр из видеоканала.
	/// </summary>
	public sealed class LinkedVideoFrame {
		private readonly Reference<ImageData> _frameImageReference;

		[NotNull]
		public IVideoChannel VideoChannel { get; }

		[NotNull]
		public IReadOnlyReference<ImageData> FrameImageReference { get { return _frameImageReference; } }

		[NotNull]
		public IMetadataProvider FrameMetadataProvider { get; }

		public DateTime Timestamp { get; }

		internal LinkedVideoFrame(IVideoChannel videoChannel, Reference<ImageData> frameImageReference, IMetadataProvider frameMetadataProvider, DateTime timestamp) {
			Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
			Verify.Argument.IsNotNull(frameImageReference, nameof(frameImageReference));

			VideoChannel = videoChannel;

			_frameImageReference = frameImageReference;
			FrameMetadataProvider = frameMetadataProvider;
			Timestamp = timestamp;
		}

		/// <summary>
		/// The target must be non-null and not disposed. Only the image reference is duplicated;
		/// the metadata provider and the timestamp are shared with this instance.
		/// </summary>
		public void CopyTo(Reference<LinkedVideoFrame> reference) {
			Verify.Argument.IsNotNull(reference, nameof(reference));
			Verify.Argument.IsFalse(reference.IsDisposed, nameof(reference), "Specified reference is disposed.");

			reference.ReferenceValue(
				new ValueSourceImpl(
					new LinkedVideoFrame(VideoChannel, _frameImageReference.Copy(), FrameMetadataProvider, Timestamp)
				)
			);
		}

		internal void Cleanup() {
			_frameImageReference.UnreferenceValue();
		}

		/// <summary>
		/// A value source around one prebuilt frame. Allocate returns that frame as it is, and Free
		/// unreferences its image.
		/// </summary>
		private sealed class ValueSourceImpl
			: ThreadSafeValueSource<LinkedVideoFrame>
		{
			public ValueSourceImpl(LinkedVideoFrame instance) {
				Instance = instance;
			}

			private LinkedVideoFrame Instance { get; }

			protected override LinkedVideoFrame Allocate() {
				return Instance;
			}

			protected override void Free(LinkedVideoFrame value) {
				value.Cleanup();
			}
		}
	}
}
