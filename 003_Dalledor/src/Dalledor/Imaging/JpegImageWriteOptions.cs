/*
 * Mutable encoder settings for JPEG writing: quality from 1 to 100, a positive buffer size for
 * output chunks, and a color space that is not validated.
 */
using System;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	[Serializable]
	public class JpegImageWriteOptions
	{
		internal static int DefaultQuality = 90;
		internal static int DefaultBufferSize = 8192;
		internal static JpegColorSpace DefaultColorSpace = JpegColorSpace.Unknown;

		private int _quality;
		private int _bufferSize;
		private JpegColorSpace _colorSpace;

		public JpegImageWriteOptions()
		{
			// Quality and buffer size start from the literals 90 and 8192, so changing
			// DefaultQuality or DefaultBufferSize does not alter new instances; only the color
			// space reads its static default.
			_quality = 90;
			_bufferSize = 8192;
			_colorSpace = DefaultColorSpace;
		}

		public int Quality
		{
			get
			{
				return _quality;
			}

			set
			{
				if ( value < 1 || value > 100 )
				{
					throw new ArgumentOutOfRangeException( "value", "Quality must be in [1..100] range." );
				}
				_quality = value;
			}
		}

		public int BufferSize
		{
			get
			{
				return _bufferSize;
			}

			set
			{
				if ( value < 1 )
				{
					throw new ArgumentOutOfRangeException( "value", "Positive value is required." );
				}
				_bufferSize = value;
			}
		}

		public JpegColorSpace ColorSpace
		{
			get
			{
				return _colorSpace;
			}

			set 
			{
				_colorSpace = value;
			}
		}
	}
}
