/*
 * Writes ImageData to a stream as PNG. A static table maps each supported raw format to a PNG bit
 * depth, a PNG color type and a writer delegate. Write looks the format up, opens a native write
 * context over the stream, and passes it to compress together with those values and the options.
 * Data already in the PNG format is copied to the stream unchanged. Unlike the JPEG table, this
 * one holds no read routines and accepts Y16.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	public static partial class PngImage
	{
		/// <summary>
		/// Single shared delegate instances, held in static fields so they stay reachable and every
		/// table entry reuses them.
		/// </summary>
		internal static unsafe class Delegates
		{
			public static readonly png_data_writer write_image_direct = PngImage.write_image_direct;
			public static readonly png_data_writer write_image_BGRX32 = PngImage.write_image_BGRX32;
			public static readonly png_data_writer write_image_planar_YUV = PngImage.write_image_planar_YUV;
			public static readonly png_data_writer write_image_planar_NV12 = PngImage.write_image_planar_NV12;
			public static readonly png_data_writer write_image_planar_NV21 = PngImage.write_image_planar_NV21;
		}

		/// <summary>
		/// One table entry: a bit depth and color type, both handed to compress unchanged, plus the
		/// row routines; ReadMethod is null in every entry.
		/// </summary>
		private struct FormatOptions
		{
			public readonly Int32 BitDepth;
			public readonly Int32 ColorType;

			public readonly png_data_reader ReadMethod;
			public readonly png_data_writer WriteMethod;

			public FormatOptions( Int32 bitDepth, Int32 colorType, png_data_reader readMethod, png_data_writer writeMethod )
			{
				BitDepth = bitDepth;
				ColorType = colorType;

				ReadMethod  = readMethod;
				WriteMethod = writeMethod;
			}
		}

		private static readonly Dictionary< ImageDataFormat, FormatOptions > _formatOptions = PngImage.CreateFormatOptions();

		private static Dictionary< ImageDataFormat, FormatOptions > CreateFormatOptions()
		{
			var options = new Dictionary< ImageDataFormat, FormatOptions >();

			// Color type 0 is PNG greyscale; Y8 and Y16 differ only in bit depth (8 versus 16) and
			// share one writer.
			options.Add( ImageDataFormat.Y8, new FormatOptions( 8, 0, null, PngImage.Delegates.write_image_direct ) );
			options.Add( ImageDataFormat.Y16, new FormatOptions( 16, 0, null, PngImage.Delegates.write_image_direct ) );

			// Color type 2 is PNG truecolor at 8 bits per sample; every color format below,
			// including the YUV and NV layouts, is written this way.
			options.Add( ImageDataFormat.BGR24, new FormatOptions( 8, 2, null, PngImage.Delegates.write_image_direct ) );
			options.Add( ImageDataFormat.BGRX32, new FormatOptions( 8, 2, null, PngImage.Delegates.write_image_BGRX32 ) );

			options.Add( ImageDataFormat.YUV410P, new FormatOptions( 8, 2, null, PngImage.Delegates.write_image_planar_YUV ) );
			options.Add( ImageDataFormat.YUV411P, new FormatOptions( 8, 2, null, PngImage.Delegates.write_image_planar_YUV ) );
			options.Add( ImageDataFormat.YUV420P, new FormatOptions( 8, 2, null, PngImage.Delegates.write_image_planar_YUV ) );
			options.Add( ImageDataFormat.YUV422P, new FormatOptions( 8, 2, null, PngImage.Delegates.write_image_planar_YUV ) );
			options.Add( ImageDataFormat.YUV444P, new FormatOptions( 8, 2, null, PngImage.Delegates.write_image_planar_YUV ) );

			options.Add( ImageDataFormat.NV12, new FormatOptions( 8, 2, null, PngImage.Delegates.write_image_planar_NV12 ) );
			options.Add( ImageDataFormat.NV21, new FormatOptions( 8, 2, null, PngImage.Delegates.write_image_planar_NV21 ) );

			return options;
		}

		[return: MarshalAsAttribute( UnmanagedType.U1 )]
		public static bool CanWrite( ImageData imageData )
		{
			return PngImage.CanWrite( imageData, null );
		}

		[return: MarshalAsAttribute( UnmanagedType.U1 )]
		public static bool CanWrite( ImageData imageData, PngImageWriteOptions options )
		{
			// Null, disposed or zero-sized images return false rather than throwing, unlike Write.
			if ( imageData != null && !imageData.IsDisposed )
			{
				if ( imageData.Width > 0 && imageData.Height > 0 )
				{
					// PNG data is already encoded, so it is always writable by copying.
					if ( imageData.Format == PngImageFormat.PngDataFormat )
					{
						return true;
					}
					return _formatOptions.ContainsKey( imageData.Format );
				}
			}
			return false;
		}

		public static void Write( ImageData imageData, Stream stream )
		{
			PngImage.Write( imageData, stream, null );
		}

		public static void Write( ImageData imageData, Stream stream, PngImageWriteOptions options )
		{
			if ( imageData == null )
			{
				throw new ArgumentNullException( "imageData" );
			}
			if ( imageData.IsDisposed )
			{
				throw new ArgumentException( "Specified image data is disposed.", "imageData" );
			}
			// This check runs before the stream checks, so an empty image throws for imageData
			// even when stream is null.
			if ( imageData.Width > 0 && imageData.Height > 0 )
			{
				if ( stream == null )
				{
					throw new ArgumentNullException( "stream" );
				}
				if ( !stream.CanWrite )
				{
					throw new ArgumentException( "Writable stream is required.", "stream" );
				}

				if ( imageData.Format == PngImageFormat.PngDataFormat )
				{
					// Falls back to DefaultBufferSize; the stored bytes are copied as they are, so
					// compression level and interlacing do not apply on this path.
					int bufferSize = options != null ? options.BufferSize : PngImageWriteOptions.DefaultBufferSize;
					Utility.WriteDirect( imageData, stream, bufferSize );
				}
				else
				{
					FormatOptions formatOptions;
					// Unlisted formats throw NotSupportedException before any native context is
					// created.
					if ( !_formatOptions.TryGetValue( imageData.Format, out formatOptions ) )
					{
						throw new NotSupportedException( "Specified image format is not supported." );
					}

					int bufferSize = options != null ? options.BufferSize : PngImageWriteOptions.DefaultBufferSize;
					unsafe
					{
						png_io_write_context* writeIo = WriteDestinations.png_stream_dest( stream, bufferSize );
						try
						{
							PngImage.compress( imageData, formatOptions.BitDepth, formatOptions.ColorType, writeIo, formatOptions.WriteMethod, options );
						}
						finally
						{
							// Freed in finally, so the context is released even when compress
							// throws.
							WriteDestinations.png_stream_dest_free( writeIo );
						}
					}
				}
			}
			else
			{
				throw new ArgumentException( "Specified image is empty.", "imageData" );
			}
		}
	}
}
