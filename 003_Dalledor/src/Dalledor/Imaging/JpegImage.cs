/*
 * Writes ImageData to a stream as JPEG. A static table maps each supported raw format to a JPEG
 * color space plus reader and writer delegates. Write looks the format up, opens a native stream
 * destination, and hands the image, color space, destination, writer and options to compress. Data
 * already in the JPEG format bypasses the table and is copied to the stream unchanged. CanWrite
 * answers the same format question without writing anything.
 */
using System;
using Dalledor.Imaging.Jpeg.Native;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	public static partial class JpegImage
	{
		/// <summary>
		/// Holds one delegate instance per row routine in static fields, so this table and the
		/// converters registered in JpegImageFormat share the same objects, and those objects stay
		/// reachable for the life of the process.
		/// </summary>
		internal static unsafe class Delegates
		{
			public static readonly jpeg_data_reader read_image_direct  = JpegImage.read_image_direct;

			public static readonly jpeg_data_writer write_image_direct = JpegImage.write_image_direct;
			public static readonly jpeg_data_writer write_image_BGRX32 = JpegImage.write_image_BGRX32;
			public static readonly jpeg_data_writer write_image_planar_YUV = JpegImage.write_image_planar_YUV;
			public static readonly jpeg_data_writer write_image_planar_NV12 = JpegImage.write_image_planar_NV12;
			public static readonly jpeg_data_writer write_image_planar_NV21 = JpegImage.write_image_planar_NV21;
		}

		/// <summary>
		/// One table entry: the JPEG color space the encoder is told about and the routines that
		/// move pixel rows; a null ReadMethod means the format has no reader here.
		/// </summary>
		private struct FormatOptions
		{
			public readonly J_COLOR_SPACE ColorSpace;

			public readonly jpeg_data_reader  ReadMethod;
			public readonly jpeg_data_writer  WriteMethod;

			public FormatOptions( J_COLOR_SPACE colorSpace, jpeg_data_reader readMethod, jpeg_data_writer writeMethod )
			{
				ColorSpace = colorSpace;

				ReadMethod = readMethod;
				WriteMethod = writeMethod;
			}
		}

		private static readonly Dictionary< ImageDataFormat, FormatOptions > _formatOptions = JpegImage.CreateFormatOptions();

		private static Dictionary< ImageDataFormat, FormatOptions > CreateFormatOptions()
		{
			var options = new Dictionary< ImageDataFormat, FormatOptions >();

			// Only Y8 and BGR24 get a read routine; every other entry has null there.
			options.Add( ImageDataFormat.Y8, new FormatOptions( J_COLOR_SPACE.JCS_GRAYSCALE, JpegImage.Delegates.read_image_direct, JpegImage.Delegates.write_image_direct ) );
			options.Add( ImageDataFormat.BGR24, new FormatOptions( J_COLOR_SPACE.JCS_RGB, JpegImage.Delegates.read_image_direct, JpegImage.Delegates.write_image_direct ) );
			options.Add( ImageDataFormat.BGRX32, new FormatOptions( J_COLOR_SPACE.JCS_RGB, null, JpegImage.Delegates.write_image_BGRX32 ) );

			// The five planar YUV layouts share one writer and the YCbCr color space, while NV12
			// and NV21 each get their own writer.
			options.Add( ImageDataFormat.YUV410P, new FormatOptions( J_COLOR_SPACE.JCS_YCbCr, null, JpegImage.Delegates.write_image_planar_YUV ) );
			options.Add( ImageDataFormat.YUV411P, new FormatOptions( J_COLOR_SPACE.JCS_YCbCr, null, JpegImage.Delegates.write_image_planar_YUV ) );
			options.Add( ImageDataFormat.YUV420P, new FormatOptions( J_COLOR_SPACE.JCS_YCbCr, null, JpegImage.Delegates.write_image_planar_YUV ) );
			options.Add( ImageDataFormat.YUV422P, new FormatOptions( J_COLOR_SPACE.JCS_YCbCr, null, JpegImage.Delegates.write_image_planar_YUV ) );
			options.Add( ImageDataFormat.YUV444P, new FormatOptions( J_COLOR_SPACE.JCS_YCbCr, null, JpegImage.Delegates.write_image_planar_YUV ) );

			options.Add( ImageDataFormat.NV12, new FormatOptions( J_COLOR_SPACE.JCS_YCbCr, null, JpegImage.Delegates.write_image_planar_NV12 ) );
			options.Add( ImageDataFormat.NV21, new FormatOptions( J_COLOR_SPACE.JCS_YCbCr, null, JpegImage.Delegates.write_image_planar_NV21 ) );

			return options;
		}

		[return: MarshalAsAttribute( UnmanagedType.U1 )]
		public static bool CanWrite( ImageData imageData )
		{
			return JpegImage.CanWrite( imageData, null );
		}

		[return: MarshalAsAttribute( UnmanagedType.U1 )]
		public static bool CanWrite( ImageData imageData, JpegImageWriteOptions options )
		{
			// Null, disposed or zero-sized images return false rather than throwing, unlike Write.
			if ( imageData != null && !imageData.IsDisposed )
			{
				if ( imageData.Width > 0 && imageData.Height > 0 )
				{
					// Already-compressed JPEG data is always writable, because Write then copies
					// its bytes as they are.
					if ( imageData.Format == JpegImageFormat.JpegDataFormat )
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
			JpegImage.Write( imageData, stream, null );
		}

		public static void Write( ImageData imageData, Stream stream, JpegImageWriteOptions options )
		{
			if ( imageData == null )
			{
				throw new ArgumentNullException( "imageData" );
			}
			if ( imageData.IsDisposed )
			{
				throw new ArgumentException( "Specified image data is disposed.", "imageData" );
			}
			// The empty check comes before the stream checks, so a zero-sized image throws for
			// imageData even when stream is null.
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

				if ( imageData.Format == JpegImageFormat.JpegDataFormat )
				{
					// Without options, the default buffer size applies; the bytes go straight to
					// the stream with no re-encoding, so quality settings have no effect on this
					// path.
					int bufferSize = options != null ? options.BufferSize : JpegImageWriteOptions.DefaultBufferSize;
					Utility.WriteDirect( imageData, stream, bufferSize );
				}
				else
				{
					FormatOptions formatOptions;
					// A format missing from the table, such as Y16, fails here before any native
					// resource is created.
					if ( !_formatOptions.TryGetValue( imageData.Format, out formatOptions ) )
					{
						throw new NotSupportedException( "Specified image format is not supported." );
					}

					int bufferSize = options != null ? options.BufferSize : JpegImageWriteOptions.DefaultBufferSize;
					unsafe
					{
						jpeg_destination_mgr* streamDest = WriteDestinations.jpeg_stream_dest( stream, bufferSize );
						try
						{
							JpegImage.compress( imageData, formatOptions.ColorSpace, streamDest, formatOptions.WriteMethod, options );
						}
						finally
						{
							// Frees the stream destination whether compress succeeds or throws.
							WriteDestinations.jpeg_stream_dest_free( streamDest );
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
