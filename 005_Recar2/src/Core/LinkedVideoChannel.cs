/*
 * Subscribes to a video channel's transformed stream and keeps a copy of the most recent frame
 * image, its metadata and a timestamp, so that callers can take a snapshot whenever they need one.
 * The frame callback and TryFetchFrame share these fields under a single lock. Dispose ends the
 * subscription and releases the held image. After that, incoming frames are dropped and fetches
 * fail.
 */
using System;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Recar2.Core {
	/// <summary>
	/// Представляет видеоканал с возможностью формирования снимков.
	/// </summary>
	internal sealed class LinkedVideoChannel
		: IDisposable 
	{ 
		/// <summary>
		/// Stays empty until the first frame arrives, and until then TryFetchFrame returns false.
		/// </summary>
		private readonly Reference<ImageData> _frameReference;

		private MetadataContainer _frameMetadata;
		private DateTime _timestamp;

		private IDisposable _subscription;

		[NotNull]
		private object SyncRoot { get; } = new object();

		internal LinkedVideoChannel(IVideoChannel videoChannel) {
			Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));

			VideoChannel = videoChannel;
			_frameMetadata = new MetadataContainer();
			_frameReference = new Reference<ImageData>();

			_subscription = videoChannel.VideoStreams.Transformed.Subscribe(OnFrameReceived);
		}

		[NotNull]
		public IVideoChannel VideoChannel { get; }

		/// <summary>
		/// Uses the Timestamp key first, then SourceTimestamp, and converts either one to local
		/// time. If the provider is null or has neither key, it falls back to the current local
		/// clock.
		/// </summary>
		private static DateTime TryExtractTimestamp(IMetadataProvider frameMetadataProvider) {
			if (frameMetadataProvider != null) {
				if (frameMetadataProvider.TryGetValue(FrameMetadataKey.Timestamp.Key, out DateTimeOffset timestamp)) {
					return timestamp.LocalDateTime;
				}
				else if (frameMetadataProvider.TryGetValue(FrameMetadataKey.SourceTimestamp.Key, out timestamp)) {
					return timestamp.LocalDateTime;
				}
			}

			return DateTime.Now;
		}

		private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider) {
			lock (SyncRoot) {
				// Frames that arrive after Dispose are ignored, because by then _frameReference
				// has already been disposed.
				if (IsDisposed) {
					return;
				}

				frameImageDataReference.CopyTo(_frameReference);
				frameMetadataProvider.CopyTo(_frameMetadata, true);

				_timestamp = TryExtractTimestamp(frameMetadataProvider);
			}
		}

		internal bool TryFetchFrame(Reference<ImageData> frameImageDataReference, MetadataContainer metadata, out DateTime timestamp) {
			lock (SyncRoot) {
				if (IsDisposed || !_frameReference.HasValue) {
					timestamp = default(DateTime);
					return false;
				}

				// Either target may be null to skip copying that part, but the timestamp is still
				// returned on success.
				if (frameImageDataReference != null) {
					_frameReference.CopyTo(frameImageDataReference);
				}

				if (metadata != null) {
					_frameMetadata.CopyTo(metadata, true);
				}

				timestamp = _timestamp;
				return true;
			}
		}

		public bool IsDisposed { get; private set; }

		public void Dispose() {
			// The outer check avoids taking the lock once the channel is disposed. The inner check
			// makes concurrent callers dispose the subscription and the reference only once.
			if (!IsDisposed) {
				lock (SyncRoot) {
					if (!IsDisposed) {
						_subscription.Dispose();
						_frameReference.Dispose();

						IsDisposed = true;
					}
				}
			}
		}
	}
}
