/*
 * Encodes ImageData to PNG through libpng and decodes PNG data into raw layouts. compress creates
 * the write and info structures and routes output through the callbacks in the write context. It
 * sets the compression level and header, writes the info chunk and asks libpng for the number of
 * interlace passes. It then hands the passes to a row-writer delegate, finishes the stream, and
 * destroys both structures even on failure. The write_image_* methods fit that delegate shape,
 * each passing the rows to one encoder, and the Png_to_* methods decode through
 * Dalledor.Imaging.Png with a transform setup for each target layout.
 */
using System;
using Dalledor.Imaging.Png;
using Dalledor.Imaging.Png.Native;
using PngLibrary = Dalledor.Imaging.Png.PngImage;

namespace Dalledor.Imaging
{
	/// <summary>
	/// The libpng work behind PngImage and PngImageFormat: compression into a write context with a
	/// row writer per layout (Dalledor.Imaging.Png's encoders write the rows), and decoding through
	/// Dalledor.Imaging.Png's read transforms.
	/// </summary>
	public static partial class PngImage
	{
		internal static unsafe void compress( ImageData imageData, int bitDepth, int colorType, png_io_write_context* context, png_data_writer writer, PngImageWriteOptions options )
		{
			png_struct* png;

			fixed ( byte* version = Dalledor.Imaging.Png.Library.VersionAsBytes )
				png = libpng.png_create_write_struct( (sbyte*) version, null, StaticErrorCallbacks.StaticCallbackPointer, null );

			// libpng returns null when it cannot create the structure; nothing has been allocated
			// yet, so this throw comes before the try.
			if ( png == null )
				throw new PngLibException( "Unable to create PNG write structure." );

			// Starts as null so that the destroy in finally sees a null info pointer if creation
			// never finished.
			png_info* info = null;

			try
			{
				info = libpng.png_create_info_struct( png );

				// With no options the PngImageFormat defaults apply; only Adam7 turns interlacing
				// on, and any other method writes without interlacing.
				var interlace = options != null ? options.InterlaceMethod == PngInterlaceMethod.Adam7 : PngImageFormat.DefaultEnableInterlacing;

				libpng.png_set_write_fn( png, context->io_ptr, context->write_fn, context->flush_fn );
				libpng.png_set_compression_level( png, options != null ? options.CompressionLevel : PngImageFormat.DefaultCompressionLevel );
				// bitDepth and colorType are passed through as the caller chose them and must
				// agree with the rows the writer delivers.
				libpng.png_set_IHDR( png, info, (uint) imageData.Width, (uint) imageData.Height, bitDepth, colorType,
					interlace ? Constants.PNG_INTERLACE_ADAM7 : Constants.PNG_INTERLACE_NONE, Constants.PNG_COMPRESSION_TYPE_DEFAULT, Constants.PNG_FILTER_TYPE_DEFAULT );
				libpng_writing.png_write_info( png, info );

				// Called after png_write_info so libpng knows the interlace method. It returns 7
				// for Adam7 and 1 otherwise, and the writer must send every row once per pass.
				var passes = libpng.png_set_interlace_handling( png );

				writer( png, passes, imageData );

				// Written only after the writer has sent all rows of all passes.
				libpng_writing.png_write_end( png, info );
			}
			finally
			{
				// Frees both structures whether writing succeeded or threw.
				libpng.png_destroy_write_struct( &png, &info );
			}
		}

		/// <summary>
		/// Y8, Y16 and BGR24 rows go as they are (BGR24 with libpng's BGR order, Y16 swapped to
		/// PNG's big-endian samples).
		/// </summary>
		private static unsafe void write_image_direct( png_struct* png, int passes, ImageData source )
		{
			if ( source.Format == ImageDataFormat.Y16 )
			{
				Y16ImageEncoder.Instance.WriteImage( png, passes, source );
			}
			else if ( source.Format == ImageDataFormat.BGR24 )
			{
				// Must be set before any row is written so libpng swaps blue and red into PNG's
				// RGB order as it writes.
				libpng.png_set_bgr( png );
				BGR24ImageEncoder.Instance.WriteImage( png, passes, source );
			}
			else
			{
				Y8ImageEncoder.Instance.WriteImage( png, passes, source );
			}
		}

		private static unsafe void write_image_BGRX32( png_struct* png, int passes, ImageData source )
		{
			BGRX32ImageEncoder.Instance.WriteImage( png, passes, source );
		}

		private static unsafe void write_image_planar_YUV( png_struct* png, int passes, ImageData source )
		{
			PlanarYUVImageEncoder.Instance.WriteImage( png, passes, source );
		}

		private static unsafe void write_image_planar_NV12( png_struct* png, int passes, ImageData source )
		{
			PlanarNV12ImageEncoder.Instance.WriteImage( png, passes, source );
		}

		private static unsafe void write_image_planar_NV21( png_struct* png, int passes, ImageData source )
		{
			PlanarNV21ImageEncoder.Instance.WriteImage( png, passes, source );
		}
	}

	public static partial class PngImageFormat
	{
		private static unsafe void Png_to_Y8( ImageData source, byte* target, int targetStride )
		{
			// The same decode serves all four targets: rows land at targetStride apart from
			// target, and only the transform setup picks the output layout.
			PngLibrary.DecodeTo( source, (IntPtr) target, targetStride, TransformToY8Setup.Instance );
		}

		private static unsafe void Png_to_Y16( ImageData source, byte* target, int targetStride )
		{
			PngLibrary.DecodeTo( source, (IntPtr) target, targetStride, TransformToY16Setup.Instance );
		}

		private static unsafe void Png_to_BGR24( ImageData source, byte* target, int targetStride )
		{
			PngLibrary.DecodeTo( source, (IntPtr) target, targetStride, TransformToBGR24Setup.Instance );
		}

		private static unsafe void Png_to_BGRX32( ImageData source, byte* target, int targetStride )
		{
			PngLibrary.DecodeTo( source, (IntPtr) target, targetStride, TransformToBGRX32Setup.Instance );
		}
	}
}
