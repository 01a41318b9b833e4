/*
 * Creates the JPEG compressed-format descriptor once and, in the same static constructor,
 * registers every JPEG converter with ColorSpaceConverter. These are a same-format copier,
 * decompressors to Y8, BGR24 and BGRX32, and compressors from the ten raw formats that JpegImage
 * can also write. Each compressor uses the same color space and writer delegate as JpegImage's
 * table. The class also holds the process-wide default quality that new parameter objects start
 * from.
 */
using System;
using Dalledor.Imaging.Jpeg.Native;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	public static partial class JpegImageFormat
	{
		/// <summary>
		/// Assigned once in the static constructor and returned by JpegDataFormat; it is also the
		/// target format of every registered compressor.
		/// </summary>
		private static readonly ImageDataFormat _jpeg;
		/// <summary>
		/// Shared by all threads and read by the parameterless JpegCompressionParameters
		/// constructor; it starts at 90.
		/// </summary>
		private static int _compressionQuality;

		unsafe static JpegImageFormat()
		{
			_jpeg = ImageDataFormat.CreateCompressedFormat( "Jpeg", true, false, new JpegService() );
			_compressionQuality = 90;
			
			// A Jpeg-to-Jpeg copier, so converting JPEG data to its own format yields an
			// independent copy of the compressed bytes.
			ColorSpaceConverter.RegisterConverter( new DefaultReflector( JpegImageFormat._jpeg ) );
			ColorSpaceConverter.RegisterConverter( new Decompressor( _jpeg, ImageDataFormat.Y8,    JpegImageFormat.Jpeg_to_Y8  ) );
			ColorSpaceConverter.RegisterConverter( new Decompressor( _jpeg, ImageDataFormat.BGR24,  JpegImageFormat.Jpeg_to_RGB24 ) );
			ColorSpaceConverter.RegisterConverter( new Decompressor( _jpeg, ImageDataFormat.BGRX32, JpegImageFormat.Jpeg_to_RGB32 ) );

			// These pairs repeat the entries of JpegImage's format table; a change to one should
			// go to both, so that this converter and JpegImage.Write encode a format alike.
			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.Y8,     JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_GRAYSCALE, JpegImage.Delegates.write_image_direct ) );
			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.BGR24,  JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_RGB,       JpegImage.Delegates.write_image_direct ) );
			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.BGRX32, JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_RGB,       JpegImage.Delegates.write_image_BGRX32 ) );

			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.YUV410P, JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_YCbCr, JpegImage.Delegates.write_image_planar_YUV ) );
			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.YUV411P, JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_YCbCr, JpegImage.Delegates.write_image_planar_YUV ) );
			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.YUV420P, JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_YCbCr, JpegImage.Delegates.write_image_planar_YUV ) );
			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.YUV422P, JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_YCbCr, JpegImage.Delegates.write_image_planar_YUV ) );
			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.YUV444P, JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_YCbCr, JpegImage.Delegates.write_image_planar_YUV ) );

			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.NV12, JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_YCbCr, JpegImage.Delegates.write_image_planar_NV12 ) );
			ColorSpaceConverter.RegisterConverter( new JpegCompressorConverter( ImageDataFormat.NV21, JpegImageFormat._jpeg, J_COLOR_SPACE.JCS_YCbCr, JpegImage.Delegates.write_image_planar_NV21 ) );
		}

		private static unsafe void Jpeg_to_Y8( ImageData source, Byte* target, Int32 targetStride )
		{
			// The source slice's stride is passed next to its pointer as the compressed byte
			// count, and the output is decoded as grayscale into the target rows.
			decompress( (byte*) source.Slice0.Pointer.ToPointer(), source.Slice0.Stride, target, targetStride, J_COLOR_SPACE.JCS_GRAYSCALE );
		}

		private static unsafe void Jpeg_to_RGB24( ImageData source, Byte* target, Int32 targetStride )
		{
			// Same as Jpeg_to_Y8, but asks the decoder for JCS_RGB for the BGR24 target.
			decompress( (byte*) source.Slice0.Pointer.ToPointer(), source.Slice0.Stride, target, targetStride, J_COLOR_SPACE.JCS_RGB );
		}

		public static ImageDataFormat JpegDataFormat
		{
			get
			{
				return _jpeg;
			}
		}

		public static int DefaultCompressionQuality
		{
			get 
			{
				return _compressionQuality;
			}

			set 
			{
				// Values outside 1 to 100 are rejected, and the old default stays in place.
				if ( value < 1 || value > 100 )
				{
					throw new ArgumentOutOfRangeException( "value", "Quality must be in range [1..100]." );					
				}
				_compressionQuality = value;
			}
		}
	}
}
