/*
 * Wraps libjpeg compression and decompression: compress sets up the compressor, hands rows to a
 * writer chosen by pixel layout, and finishes; decompress and read_size read from memory. Each
 * entry point allocates its error manager and codec struct, creates the codec, and in nested
 * finally blocks destroys the codec before freeing both structs. Writers turn each layout into
 * rows of 1 or 3 bytes per pixel and pass them one at a time through write_row; reading writes
 * each decoded row at its scanline offset in the target.
 */
using System;
using Dalledor.Imaging.Jpeg.Native;
using JpegLibrary = Dalledor.Imaging.Jpeg.Library;

namespace Dalledor.Imaging
{
	/// <summary>
	/// The libjpeg work behind JpegImage and JpegImageFormat: compression through a destination
	/// manager with a row writer per layout, and decompression from memory. The tables name the
	/// 3-component layouts JCS_RGB for pixels stored B, G, R; Debian's libjpeg-turbo takes that
	/// order as JCS_EXT_BGR, so the order is named so at the call.
	/// </summary>
	public static partial class JpegImage
	{
		/// <summary>
		/// Other color spaces pass through unchanged. compress passes 1 or 3 components, so it gets
		/// JCS_EXT_BGR; the 4-component BGRX order is reached through decompress.
		/// </summary>
		private static J_COLOR_SPACE ToLibraryOrder( J_COLOR_SPACE colorSpace, int components )
		{
			if ( colorSpace == J_COLOR_SPACE.JCS_RGB )
				return components == 4 ? J_COLOR_SPACE.JCS_EXT_BGRX : J_COLOR_SPACE.JCS_EXT_BGR;

			return colorSpace;
		}

		/// <summary>
		/// Compresses imageData into dest: one row after another through the writer.
		/// </summary>
		internal static unsafe void compress( ImageData imageData, J_COLOR_SPACE colorSpace, jpeg_destination_mgr* dest, jpeg_data_writer writer, JpegImageWriteOptions options )
		{
			var error = JpegLibrary.AllocStruct<jpeg_error_mgr>();
			var cinfo = JpegLibrary.AllocStruct<jpeg_compress_struct>();

			try
			{
				// The error manager is attached before jpeg_create_compress, which libjpeg needs
				// in order to report errors during creation.
				cinfo->err = JpegLibrary.SetupErrorHandling( error );
				jpeglib.jpeg_create_compress( cinfo );

				try
				{
					// Anything other than grayscale is fed as 3 bytes per pixel, which every
					// writer below produces.
					var components = colorSpace == J_COLOR_SPACE.JCS_GRAYSCALE ? 1 : 3;

					cinfo->dest = dest;
					cinfo->image_width = (uint) imageData.Width;
					cinfo->image_height = (uint) imageData.Height;
					cinfo->input_components = components;
					cinfo->in_color_space = ToLibraryOrder( colorSpace, components );

					// jpeg_set_defaults depends on in_color_space, so it follows that assignment;
					// jpeg_set_colorspace afterwards only changes the color space stored in the
					// JPEG.
					jpeglib.jpeg_set_defaults( cinfo );
					if ( options != null && options.ColorSpace != JpegColorSpace.Unknown )
						jpeglib.jpeg_set_colorspace( cinfo, (J_COLOR_SPACE) options.ColorSpace );

					// The last argument forces baseline quantization tables; without options the
					// format's default quality is used.
					jpeglib.jpeg_set_quality( cinfo, options != null ? options.Quality : JpegImageFormat.DefaultCompressionQuality, Constants.TRUE );
					jpeglib_writing.jpeg_start_compress( cinfo, Constants.TRUE );

					// The writer must pass all image_height rows before jpeg_finish_compress,
					// which libjpeg requires.
					writer( cinfo, imageData );

					jpeglib_writing.jpeg_finish_compress( cinfo );
				}
				finally
				{
					jpeglib.jpeg_destroy_compress( cinfo );
				}
			}
			finally
			{
				JpegLibrary.FreeStruct( cinfo );
				JpegLibrary.FreeStruct( error );
			}
		}

		private static unsafe void write_row( jpeg_compress_struct* cinfo, byte* row )
		{
			jpeglib_writing.jpeg_write_scanlines( cinfo, &row, 1 );
		}

		/// <summary>
		/// Rows of Y8 and BGR24 are what libjpeg takes, as they are.
		/// </summary>
		private static unsafe void write_image_direct( jpeg_compress_struct* cinfo, ImageData source )
		{
			// Works for any layout whose row bytes match input_components, passing the source rows
			// without copying.
			var slice = source.Slice0;

			for ( int y = 0; y < source.Height; y++ )
				write_row( cinfo, (byte*) slice.Pointer + (long) y * slice.Stride );
		}

		/// <summary>
		/// Each BGRX32 row is repacked to B, G, R, dropping the padding byte.
		/// </summary>
		private static unsafe void write_image_BGRX32( jpeg_compress_struct* cinfo, ImageData source )
		{
			var slice = source.Slice0;
			var row = new byte[ source.Width * 3 ];

			fixed ( byte* dst = row )
			{
				for ( int y = 0; y < source.Height; y++ )
				{
					// The long cast keeps y * stride from overflowing int on large images.
					var src = (byte*) slice.Pointer + (long) y * slice.Stride;

					for ( int x = 0; x < source.Width; x++ )
					{
						// Keeps bytes 0 to 2 of every 4 and drops byte 3. Example: width 2, source
						// bytes 0..7 become 0,1,2,4,5,6.
						dst[ 3 * x ] = src[ 4 * x ];
						dst[ 3 * x + 1 ] = src[ 4 * x + 1 ];
						dst[ 3 * x + 2 ] = src[ 4 * x + 2 ];
					}

					write_row( cinfo, dst );
				}
			}
		}

		/// <summary>
		/// Builds each row of Y, Cb, Cr triplets from the planes; sample gives a pixel's U and V.
		/// </summary>
		private static unsafe void write_image_YCbCr( jpeg_compress_struct* cinfo, ImageData source, SampleChroma sample )
		{
			var luma = source.Slice0;
			var row = new byte[ source.Width * 3 ];

			fixed ( byte* dst = row )
			{
				for ( int y = 0; y < source.Height; y++ )
				{
					var src = (byte*) luma.Pointer + (long) y * luma.Stride;

					for ( int x = 0; x < source.Width; x++ )
					{
						// Luma is one byte per pixel in Slice0; the chroma pair comes from the
						// sample callback.
						dst[ 3 * x ] = src[ x ];
						sample( source, x, y, out dst[ 3 * x + 1 ], out dst[ 3 * x + 2 ] );
					}

					write_row( cinfo, dst );
				}
			}
		}

		private delegate void SampleChroma( ImageData source, int x, int y, out byte u, out byte v );

		private static unsafe void write_image_planar_YUV( jpeg_compress_struct* cinfo, ImageData source )
		{
			write_image_YCbCr( cinfo, source, ( ImageData image, int x, int y, out byte u, out byte v ) =>
			{
				// Max(1, ...) keeps a factor of zero from dividing by zero. Example: factor 2 and
				// x = 5 give cx = 2.
				var cx = x / System.Math.Max( 1, image.Format.HChromaSubSamplingFactor );
				var cy = y / System.Math.Max( 1, image.Format.VChromaSubSamplingFactor );

				u = ( (byte*) image.Slice1.Pointer )[ (long) cy * image.Slice1.Stride + cx ];
				v = ( (byte*) image.Slice2.Pointer )[ (long) cy * image.Slice2.Stride + cx ];
			} );
		}

		private static unsafe void write_image_planar_NV12( jpeg_compress_struct* cinfo, ImageData source )
		{
			write_image_YCbCr( cinfo, source, ( ImageData image, int x, int y, out byte u, out byte v ) =>
			{
				// Slice1 holds interleaved U, V byte pairs, one pair per 2x2 pixel block. Example:
				// x = 5, y = 3 reads row 1 at byte 4.
				var pair = (byte*) image.Slice1.Pointer + (long) ( y / 2 ) * image.Slice1.Stride + ( x / 2 ) * 2;

				u = pair[ 0 ];
				v = pair[ 1 ];
			} );
		}

		private static unsafe void write_image_planar_NV21( jpeg_compress_struct* cinfo, ImageData source )
		{
			write_image_YCbCr( cinfo, source, ( ImageData image, int x, int y, out byte u, out byte v ) =>
			{
				var pair = (byte*) image.Slice1.Pointer + (long) ( y / 2 ) * image.Slice1.Stride + ( x / 2 ) * 2;

				// Same pair layout as NV12 with V stored first.
				v = pair[ 0 ];
				u = pair[ 1 ];
			} );
		}

		/// <summary>
		/// Reads every decoded row into the rows of destination.
		/// </summary>
		private static unsafe void read_image_direct( jpeg_decompress_struct* dinfo, ImageData destination )
		{
			read_rows( dinfo, (byte*) destination.Slice0.Pointer, destination.Slice0.Stride );
		}

		/// <summary>
		/// jpeg_read_scanlines advances output_scanline, which both ends the loop and places each
		/// row. Example: stride 1920 puts scanline 2 at byte 3840.
		/// </summary>
		internal static unsafe void read_rows( jpeg_decompress_struct* dinfo, byte* target, int targetStride )
		{
			while ( dinfo->output_scanline < dinfo->output_height )
			{
				var row = target + (long) dinfo->output_scanline * targetStride;
				jpeglib_reading.jpeg_read_scanlines( dinfo, &row, 1 );
			}
		}

		/// <summary>
		/// Decompresses length bytes of JPEG data into the rows at target, in the given color space.
		/// </summary>
		internal static unsafe void decompress( byte* data, int length, byte* target, int targetStride, J_COLOR_SPACE colorSpace, int components )
		{
			var error = JpegLibrary.AllocStruct<jpeg_error_mgr>();
			var dinfo = JpegLibrary.AllocStruct<jpeg_decompress_struct>();

			try
			{
				dinfo->err = JpegLibrary.SetupErrorHandling( error );
				jpeglib.jpeg_create_decompress( dinfo );

				try
				{
					jpeglib.jpeg_mem_src( dinfo, data, (nuint) length );

					// With TRUE, libjpeg treats data that has no image as an error; any other
					// result is also rejected here.
					if ( jpeglib_reading.jpeg_read_header( dinfo, Constants.TRUE ) != Constants.JPEG_HEADER_OK )
						throw new JpegLibException( "JPEG header not found." );

					// Set after the header is read and before decompression starts, the window in
					// which libjpeg accepts an output color space.
					dinfo->out_color_space = ToLibraryOrder( colorSpace, components );

					jpeglib_reading.jpeg_start_decompress( dinfo );
					read_rows( dinfo, target, targetStride );
					jpeglib_reading.jpeg_finish_decompress( dinfo );
				}
				finally
				{
					jpeglib.jpeg_destroy_decompress( dinfo );
				}
			}
			finally
			{
				JpegLibrary.FreeStruct( dinfo );
				JpegLibrary.FreeStruct( error );
			}
		}

		/// <summary>
		/// Reads the image size from the header of the JPEG data.
		/// </summary>
		internal static unsafe Dalledor.Primitives.Size read_size( byte[] data )
		{
			var error = JpegLibrary.AllocStruct<jpeg_error_mgr>();
			var dinfo = JpegLibrary.AllocStruct<jpeg_decompress_struct>();

			try
			{
				dinfo->err = JpegLibrary.SetupErrorHandling( error );
				jpeglib.jpeg_create_decompress( dinfo );

				try
				{
					// The array is pinned only while jpeg_read_header reads it; the size is taken
					// afterwards from the struct, not the array.
					fixed ( byte* ptr = data )
					{
						jpeglib.jpeg_mem_src( dinfo, ptr, (nuint) data.Length );

						if ( jpeglib_reading.jpeg_read_header( dinfo, Constants.TRUE ) != Constants.JPEG_HEADER_OK )
							throw new JpegLibException( "JPEG header not found." );
					}

					return new Dalledor.Primitives.Size( (int) dinfo->image_width, (int) dinfo->image_height );
				}
				finally
				{
					jpeglib.jpeg_destroy_decompress( dinfo );
				}
			}
			finally
			{
				JpegLibrary.FreeStruct( dinfo );
				JpegLibrary.FreeStruct( error );
			}
		}
	}

	public static partial class JpegImageFormat
	{
		private static unsafe void Jpeg_to_RGB32( ImageData source, Byte* target, Int32 targetStride )
		{
			// Asks for 4 bytes per pixel in B, G, R, X order; Slice0.Stride is passed as the
			// compressed data length.
			JpegImage.decompress( (byte*) source.Slice0.Pointer.ToPointer(), source.Slice0.Stride, target, targetStride, J_COLOR_SPACE.JCS_RGB, 4 );
		}

		private static unsafe void decompress( byte* data, int length, byte* target, int targetStride, J_COLOR_SPACE colorSpace )
		{
			// Grayscale decodes to 1 byte per pixel, every other color space to 3.
			JpegImage.decompress( data, length, target, targetStride, colorSpace, colorSpace == J_COLOR_SPACE.JCS_GRAYSCALE ? 1 : 3 );
		}
	}
}
