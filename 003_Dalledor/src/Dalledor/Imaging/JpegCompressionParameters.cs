/*
 * Wraps a JpegImageWriteOptions instance so that JPEG compressors can receive quality and buffer
 * size through the generic CompressionParameters type. Both properties read and write the wrapped
 * options, and those options do the range checks.
 */
using System;
using System.Globalization;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	[Serializable()]
	public sealed class JpegCompressionParameters : CompressionParameters
	{
		private readonly JpegImageWriteOptions _options;

		internal JpegImageWriteOptions Options
		{
			get
			{
				return _options;
			}
		}

		public JpegCompressionParameters( int quality )
		{
			// The range is checked here as well as in the Quality setter, so a bad value fails
			// before any options object is created.
			if ( quality >= 1 && quality <= 100 )
			{
				this._options = new JpegImageWriteOptions();
				this._options.Quality = quality;
			}
			else
			{
				throw new ArgumentOutOfRangeException( "quality", "Quality must be in [1..100] range." );
			}
		}

		public JpegCompressionParameters()
		{
			this._options = new JpegImageWriteOptions();
			// Reads the process-wide default once, at construction; later changes to that default
			// do not affect this instance.
			this._options.Quality = JpegImageFormat.DefaultCompressionQuality;
		}

		public override ImageDataFormat CompressionFormat
		{
			get
			{
				return JpegImageFormat.JpegDataFormat;
			}
		}

		public int Quality
		{
			get
			{
				return _options.Quality;
			}

			set
			{
				_options.Quality = value;
			}
		}

		public int BufferSize
		{
			get
			{
				return _options.BufferSize;
			}

			set
			{
				_options.BufferSize = value;
			}
		}

		public override String ToString()
		{
			return String.Format( CultureInfo.InvariantCulture, "Quality = {0}", Quality );
		}
	}
}
