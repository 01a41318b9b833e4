using System;
using System.IO;
using System.Runtime.InteropServices;
using Dalledor.Imaging.Jpeg.IO;
using Dalledor.Imaging.Jpeg.Native;
using Dalledor.Imaging.Png.Native;
using JpegLibrary = Dalledor.Imaging.Jpeg.Library;

namespace Dalledor.Imaging
{
	/// <summary>
	/// Where libpng writes: the write and flush callbacks and their io pointer, and either a stream
	/// (held through a handle) or a chain of native blocks.
	/// </summary>
	internal unsafe struct png_io_write_context
	{
		public void* write_fn;
		public void* flush_fn;
		public void* io_ptr;
		public IntPtr stream_handle;
		public BufferChain chain;
	}

	/// <summary>
	/// The native helpers the JPEG and PNG writers call: destinations that write into a stream or
	/// collect the output in a chain of blocks. The JPEG ones are Dalledor.Imaging.Jpeg's
	/// destination managers over libjpeg; the PNG ones hand libpng its write callbacks.
	/// </summary>
	internal static unsafe class WriteDestinations
	{
		private delegate void PngWriteCallback( png_struct* png, byte* data, nuint size );

		private static readonly PngWriteCallback _pngChainWrite = png_chain_write;
		private static readonly void* _pngChainWritePointer = Marshal.GetFunctionPointerForDelegate( _pngChainWrite ).ToPointer();

		public static jpeg_destination_mgr* jpeg_stream_dest( Stream stream, int bufferSize )
		{
			return StaticStreamWriteCallbacks.Alloc( stream, bufferSize );
		}

		public static void jpeg_stream_dest_free( jpeg_destination_mgr* dest )
		{
			StaticStreamWriteCallbacks.Free( dest );
		}

		public static jpeg_destination_mgr* jpeg_buffer_chain_dest( int bufferSize )
		{
			return BufferChainWriteCallbacks.Alloc( bufferSize );
		}

		public static BufferChain* jpeg_buffer_chain_dest_get( jpeg_destination_mgr* dest )
		{
			return BufferChainWriteCallbacks.GetChain( dest );
		}

		public static void jpeg_buffer_chain_dest_free( jpeg_destination_mgr* dest )
		{
			BufferChainWriteCallbacks.Free( dest );
		}

		public static png_io_write_context* png_stream_dest( Stream stream, int bufferSize )
		{
			var context = JpegLibrary.AllocStruct<png_io_write_context>();

			// libpng buffers its own output (the compression buffer), so bufferSize is not needed
			// for a stream.
			context->stream_handle = GCHandle.ToIntPtr( GCHandle.Alloc( stream ) );
			context->io_ptr = (void*) context->stream_handle;
			context->write_fn = Dalledor.Imaging.Png.StaticWriteCallbacks.StreamWritePointer;
			context->flush_fn = Dalledor.Imaging.Png.StaticWriteCallbacks.StreamFlushPointer;

			return context;
		}

		public static void png_stream_dest_free( png_io_write_context* context )
		{
			if ( context == null ) return;

			if ( context->stream_handle != IntPtr.Zero )
				GCHandle.FromIntPtr( context->stream_handle ).Free();

			JpegLibrary.FreeStruct( context );
		}

		public static png_io_write_context* png_buffer_chain_dest( int bufferSize )
		{
			var context = JpegLibrary.AllocStruct<png_io_write_context>();

			context->chain.buffer_size = bufferSize;
			context->io_ptr = &context->chain;
			context->write_fn = _pngChainWritePointer;
			context->flush_fn = null;

			return context;
		}

		public static BufferChain* png_buffer_chain_dest_get( png_io_write_context* context )
		{
			return &context->chain;
		}

		public static void png_buffer_chain_dest_free( png_io_write_context* context )
		{
			if ( context == null ) return;

			context->chain.Free();
			JpegLibrary.FreeStruct( context );
		}

		/// <summary>
		/// Appends what libpng writes to the chain, filling the last block and adding blocks of
		/// buffer_size bytes as needed.
		/// </summary>
		private static void png_chain_write( png_struct* png, byte* data, nuint size )
		{
			var chain = (BufferChain*) Dalledor.Imaging.Png.Native.libpng.png_get_io_ptr( png );
			var remaining = checked( (int) size );

			while ( remaining > 0 )
			{
				var entry = chain->last;
				if ( entry == null || entry->written >= entry->length )
				{
					entry = JpegLibrary.AllocStruct<BufferChainEntry>();
					entry->data = (byte*) JpegLibrary.Alloc( chain->buffer_size );
					entry->length = chain->buffer_size;

					if ( chain->last == null )
						chain->first = entry;
					else
						chain->last->next = entry;
					chain->last = entry;
				}

				var count = System.Math.Min( remaining, entry->length - entry->written );
				JpegLibrary.CopyMemory( data, entry->data + entry->written, count );
				entry->written += count;
				chain->length += count;
				data += count;
				remaining -= count;
			}
		}
	}

	internal static partial class Utility
	{
		/// <summary>
		/// Copies the chained output into a compressed buffer of the target, of the given image
		/// size.
		/// </summary>
		public static unsafe void WriteBuffer( BufferChain* chain, ImageData target, IImageDataBufferAllocator allocator, int width, int height )
		{
			target.AllocateCompressedImageBuffer( allocator, width, height, chain->length );
			chain->WriteTo( (byte*) target.Slice0.Pointer );
		}
	}

	internal static class ImageMatrixLockExtensions
	{
		/// <summary>
		/// Returns a lock taken with LockData: the locked image data releases it when disposed.
		/// </summary>
		public static void UnlockData( this IImageMatrix matrix, ImageData data )
		{
			data.Dispose();
		}
	}
}
