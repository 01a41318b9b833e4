/*
 * Initialization parameters for an image-only core: SaveTo writes the image process channel count
 * into the kernel parameters and zeroes both video channel counts before the base class saves its
 * own values.
 */
using Dalledor;
using Recar2.Core;
using Recar2.Internals;

namespace Recar2
{
	public sealed class ImageCoreInitializationParameters : BaseCoreInitializationParameters
	{
		private int _imageProcessChannelCount;

		public int ImageProcessChannelCount
		{
			get
			{
				return _imageProcessChannelCount;
			}
			set
			{
				// The range check rejects counts outside the bounds 0 and 16; the constructor
				// starts from 16.
				Verify.Argument.IsInRange(0, value, 16, "value");
				_imageProcessChannelCount = value;
			}
		}

		public ImageCoreInitializationParameters()
		{
			_imageProcessChannelCount = 16;
		}

		internal override void SaveTo(KernelInitializationParameters parameters)
		{
			parameters.ImageProcessChannelCount = this.ImageProcessChannelCount;
			parameters.VideoProcessChannelCount = 0;
			parameters.VideoOnlyViewChannelCount = 0;
			base.SaveTo(parameters);
		}
	}
}
