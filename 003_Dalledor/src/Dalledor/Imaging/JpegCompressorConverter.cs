/*
 * Compresses raw image data of one fixed source format into JPEG, acting as both a registered
 * color converter and an ICompressor. Every entry point ends in Compress, including ConvertCore,
 * which passes no parameters. Compress encodes into a native chain of buffers, using the color
 * space and writer delegate given at construction, and then copies that chain into the target
 * image. The matrix overloads lock the image data they need first and release it once compression
 * returns.
 */
using System;
using Dalledor.Imaging.Jpeg.Native;

using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	internal class JpegCompressorConverter : BaseColorConverter, ICompressor
	{
		/// <summary>
		/// The color space and row writer are passed unchanged to JpegImage.compress on every call;
		/// they are chosen together with the source format when the converter is registered.
		/// </summary>
		private readonly J_COLOR_SPACE _colorSpace;
		private readonly jpeg_data_writer _writer;

		public JpegCompressorConverter( ImageDataFormat from, ImageDataFormat to, J_COLOR_SPACE colorSpace, jpeg_data_writer writer ) : base( from, to )
		{
			_colorSpace = colorSpace;
			_writer = writer;
		}

		protected override void ConvertCore( ImageData source, ImageData target )
		{
			this.Compress( source, target, null );
		}

		/// <summary>
		/// Returns null for null, so Compress falls back to its defaults; any other
		/// CompressionParameters type is rejected with ArgumentException rather than ignored.
		/// </summary>
		private static JpegCompressionParameters GetParams( CompressionParameters cparams )
		{
			if ( cparams != null )
			{
				JpegCompressionParameters parameters = (cparams as JpegCompressionParameters);
				if ( parameters == null )
				{
					throw new ArgumentException( "Invalid compression parameters type.", "cparams" );
				}
				return parameters;
			}
			return null;
		}

		private void Compress( ImageData source, ImageData target, JpegCompressionParameters cparams )
		{
			JpegImageWriteOptions writeOptions;

			IImageDataBufferAllocator targetBufferAllocator;
			// With parameters, the write options are kept and a missing allocator still falls back
			// to the array allocator; without parameters, the write options are null and every
			// default applies.
			if ( cparams != null )
			{
				targetBufferAllocator = cparams.ImageDataBufferAllocator;
				writeOptions = cparams.Options;
				if ( targetBufferAllocator == null )
				{
					targetBufferAllocator = ArrayImageDataBuffer.Allocator; 
				}
			}
			else
			{
				targetBufferAllocator = ArrayImageDataBuffer.Allocator; 
				writeOptions = null;
			}

			int bufferSize = writeOptions != null ? writeOptions.BufferSize : JpegImageWriteOptions.DefaultBufferSize;
			unsafe
			{
				jpeg_destination_mgr* buffersChainDest = WriteDestinations.jpeg_buffer_chain_dest( bufferSize );
				try
				{
					JpegImage.compress( source, _colorSpace, buffersChainDest, _writer, writeOptions );
					// The chain is copied into the target only after compress has finished, sized
					// by the source width and height.
					Utility.WriteBuffer( WriteDestinations.jpeg_buffer_chain_dest_get( buffersChainDest ), target, targetBufferAllocator, source.Width, source.Height );
				}
				finally
				{
					// Frees the native chain on success and on failure alike, so a throwing
					// compress does not leak it.
					WriteDestinations.jpeg_buffer_chain_dest_free( buffersChainDest );
				}
			}

			// Keeps this converter reachable until the native work above has returned.
			GC.KeepAlive( this );
		}

		public virtual void Convert( ImageData source, ImageData target, CompressionParameters cparams )
		{
			this.Compress( source, target, JpegCompressorConverter.GetParams( cparams ) );
		}

		public virtual void ConvertMatrix( IImageMatrix source, Rectangle srcRect, IImageMatrix target, CompressionParameters cparams )
		{
			// Only the srcRect region is locked and compressed; the using blocks release both
			// locks even if compression throws.
			using ( ImageData srcData = source.LockData( srcRect ) )
			{
				using ( ImageData dstData = target.LockData() )
				{
					this.Compress( srcData, dstData, JpegCompressorConverter.GetParams( cparams ) );
				}
			}
		}

		public virtual void ConvertMatrix( IImageMatrix source, IImageMatrix target, CompressionParameters cparams )
		{
			using ( ImageData srcData = source.LockData() )
			{
				using ( ImageData dstData = target.LockData() )
				{
					this.Compress( srcData, dstData, JpegCompressorConverter.GetParams( cparams ) );
				}
			}
		}

		public virtual void ConvertToMatrix( ImageData source, IImageMatrix target, CompressionParameters cparams )
		{
			using ( ImageData dstData = target.LockData() )
			{
				this.Compress( source, dstData, JpegCompressorConverter.GetParams( cparams ) );
			}
		}

		public virtual void ConvertFromMatrix( IImageMatrix source, Rectangle srcRect, ImageData target, CompressionParameters cparams )
		{
			using ( ImageData srcData = source.LockData( srcRect ) )
			{
				this.Compress( srcData, target, JpegCompressorConverter.GetParams( cparams ) );
			}
		}

		public virtual void ConvertFromMatrix( IImageMatrix source, ImageData target, CompressionParameters cparams )
		{
			using ( ImageData srcData = source.LockData() )
			{
				this.Compress( srcData, target, JpegCompressorConverter.GetParams( cparams ) );
			}
		}
	}
}
