/*
 * Mutable PNG encoder settings: compression level from 0 to 9, color type, interlace method and
 * buffer size. Only the level, the interlace method and the buffer size are checked; the color
 * type is stored as given.
 */
using System;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	[Serializable]
	public class PngImageWriteOptions
	{
		internal static int DefaultCompressionLevel = 6;
		internal static PngColorType DefaultColorType = PngColorType.Unknown;
		internal static PngInterlaceMethod DefaultInterlaceMethod = PngInterlaceMethod.None;
		internal static int DefaultBufferSize = 8192;

		private int _compressionLevel;
		private PngColorType _colorType;
		private PngInterlaceMethod _interlaceMethod;
		private int _bufferSize;

		public PngImageWriteOptions()
		{
			// The level starts from the literal 6 rather than DefaultCompressionLevel; the other
			// three fields take their static defaults.
			_compressionLevel = 6;
			_interlaceMethod = DefaultInterlaceMethod;
			_colorType = DefaultColorType;
			_bufferSize = DefaultBufferSize;
		}

		public int CompressionLevel
		{
			get
			{
				return _compressionLevel;
			}

			set
			{
				if ( value < 0 || value > 9 )
				{
					throw new ArgumentOutOfRangeException( "value", "Value must be in [0..9] range." );
				}
				_compressionLevel = value;
			}
		}

		public PngColorType ColorType
		{
			get
			{
				return _colorType;
			}

			set 
			{
				_colorType = value;
			}
		}

		public PngInterlaceMethod InterlaceMethod
		{
			get
			{
				return _interlaceMethod;
			}

			set
			{
				// Only None and Adam7 are accepted; any other value, including an undefined number
				// cast to the enum, throws and leaves the field unchanged.
				switch ( value )
				{
					case PngInterlaceMethod.None:
					case PngInterlaceMethod.Adam7:
					{
						_interlaceMethod = value;
						break;
					}
					default:
					{
						throw new ArgumentOutOfRangeException( "value" );
					}
				}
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
				// Zero and negative sizes are rejected, so a stored buffer size is always at least
				// 1.
				if ( value < 1 )
				{
					throw new ArgumentOutOfRangeException( "value", "Positive value is required." );
				}
				_bufferSize = value;
			}
		}
	}
}
