/*
 * Keeps a video buffer filled with frames sampled from the live matrix. The buffer is created on
 * first use, and its capacity is re-read from the configuration before each added frame, so
 * configuration changes take effect at the next stored frame.
 */
using Dalledor.Video;

namespace Recar2.Algorithms.UI
{
	internal sealed partial class ImageProviderAsImageSource
	{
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
			var imageMatrix = ImageSourceMatrix;
			if (imageMatrix != null
				&& !imageMatrix.IsEmpty)
			{
				// Only one frame in each BufferFrameDutyRatio is stored. With a ratio of 3, the
				// counter runs 1, 2, 0, so the third, sixth and later multiples of three are
				// added. Null or empty matrices do not advance the counter.
				_frameNumber = (_frameNumber + 1) % Context.UIConfiguration.Parameters.BufferFrameDutyRatio;
				if (_frameNumber == 0)
				{
					UpdateBufferSize();
					_videoBuffer.Add(imageMatrix);
				}
			}
		}
	}
}
