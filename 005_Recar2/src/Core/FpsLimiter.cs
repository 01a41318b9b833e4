/*
 * Throttles a frame stream to at most Limit frames per second, publishing a pushed frame to Images
 * only when enough time has passed since the last published frame's timestamp. Any overshoot is
 * carried as compensation that shortens the next required gap. While Images has no subscribers
 * nothing is published and false is returned.
 */
using System;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Recar2.Core {
	internal sealed class FpsLimiter {
		private static readonly ILog Log = LogManager.GetLog(typeof(FpsLimiter));


		[NotNull]
		private readonly ImageSourceSubscriptions _fpsLimitedImagesStream;


		[NotNull]
		public IImageSourceImages Images => _fpsLimitedImagesStream;


		private double? _limit;
		private volatile int _frameDelta;


		public double? Limit {
			get => _limit;

			set {
				var prev = _limit;
				var next = value;

				if (prev != next) {
					_limit = value;

					if (value.HasValue && value > 0) {
						// Minimum gap in milliseconds: a limit of 25 gives 40; a null, zero or
						// negative limit gives 0, which lets every frame through.
						_frameDelta = (int)(1000.0 / value.Value);
					}
					else {
						_frameDelta = 0;
					}
				}
			}
		}

		
		public bool PreferSourceTimestamps {
			get;
			set;
		}


		private DateTime _last;

		private int _compensation;


		public FpsLimiter(IImageDataAllocator imageDataAllocator) {
			Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));

			_fpsLimitedImagesStream = new ImageSourceSubscriptions(imageDataAllocator);
		}


		/// <summary>
		/// Uses the source timestamp when preferred and present, else the frame timestamp, else the
		/// current local time.
		/// </summary>
		private DateTime ExtractTimestamp(IMetadataProvider frameMetadataProvider) {
			if (PreferSourceTimestamps) {
				if (frameMetadataProvider.TryGetValue(FrameMetadataKey.SourceTimestamp.Key, out DateTimeOffset sourceFrameTimestamp)) {
					return sourceFrameTimestamp.LocalDateTime;
				}
			}

			if (frameMetadataProvider.TryGetValue(FrameMetadataKey.Timestamp.Key, out DateTimeOffset frameTimestamp)) {
				return frameTimestamp.LocalDateTime;
			}

			return DateTime.Now;
		}


		public bool TryPushFrame(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider) {
			if (_fpsLimitedImagesStream.HasSubscribers) {
				int delta = _frameDelta - _compensation;

				if (delta > 0) {
					DateTime timestamp = ExtractTimestamp(frameMetadataProvider);

					// A timestamp earlier than the last one restarts timing from it; the interval
					// becomes zero, so this frame is dropped.
					if (timestamp < _last) {
						_last = timestamp;
						Log.Warn("Frame timestamp is less than previous. Possible system time or timezone change.");
					}

					TimeSpan interval = timestamp - _last;

					if (interval.TotalMilliseconds >= delta) {
						int result = _fpsLimitedImagesStream.Publish(frameImageDataReference, frameMetadataProvider);

						_last = timestamp;
						// With a 40 ms gap and a 47 ms interval, compensation becomes 7 and the
						// next frame needs only 33 ms. A 100 ms interval gives 60, making the next
						// delta negative, so that frame is published unconditionally and
						// compensation is cleared.
						_compensation = Math.Max(0, (int)(interval.TotalMilliseconds - delta));

						return result > 0;
					}
				}
				else {
					_compensation = 0;

					return _fpsLimitedImagesStream.Publish(frameImageDataReference, frameMetadataProvider) > 0;
				}
			}

			return false;
		}


		public void Reset() {
			// Clears the last timestamp so the next frame's interval is huge and it is published.
			_last = default(DateTime);
			_compensation = 0;
		}
	}
}
