/*
 * Limits processing to at most a set number of images per time window, where a window opens at the
 * first call and reopens at the first call on or after its end.
 */
using System;
using Dalledor;
using Dalledor.Primitives;
using Dalledor.Verify;
using Recar2.Core;

namespace Recar2
{
	internal sealed class ImageProcessLimiter
	{
		private readonly TimeSpan _timeInterval;
		private readonly Int32 _imageCount;
		private DateTime _beginInterval;
		private Int32 _remainingImageCount;

		public ImageProcessLimiter(TimeSpan timeInterval, int imageCount)
		{
			_timeInterval = timeInterval;
			_imageCount = imageCount;
			_beginInterval = DateTime.MinValue;
		}

		public bool CanProcessed(DateTime now)
		{
			// An image count of zero turns the limit off.
			if (_imageCount == 0)
			{
				return true;
			}

			if (_beginInterval == DateTime.MinValue || now >= _beginInterval + _timeInterval)
			{
				_beginInterval = now;
				_remainingImageCount = _imageCount;
			}
			// With 3 images per second: calls at 0.0, 0.2 and 0.5 s leave 2, 1 and 0 and pass, one
			// at 0.8 s leaves -1 and fails, and one at 1.0 s opens a new window.
			_remainingImageCount--;
			return _remainingImageCount >= 0;
		}
	}
}
