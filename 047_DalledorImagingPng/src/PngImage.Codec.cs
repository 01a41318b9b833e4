/*
 * Encodes image data to PNG and decodes PNG data through libpng, with every path built the same
 * way: create a libpng struct and its info struct, hand libpng an I/O pointer plus native callback
 * pointers, run the work, then destroy both structs in a finally block. Encoding goes through
 * WriteCore, with the output being a pinned managed object (a stream or custom callbacks) or a
 * stack-held chain of blocks that is then copied into an array, a buffer or image data. Decoding
 * goes through ReadHeader, which picks and configures a transform, and then ReadRows. ReadHeader
 * must run before ReadRows on the same structs.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Dalledor.Framework;
using Dalledor.Imaging.Png.Native;
using Dalledor.Primitives;

namespace Dalledor.Imaging.Png;

/// <summary>
/// The libpng work behind PngImage's public entry points (PngImage.cs): header parsing, the
/// write path (into a stream, custom callbacks or a buffer chain) and the read path.
/// </summary>
public static partial class PngImage
{
	/// <summary>
	/// Reads width and height from the IHDR chunk that must follow the 8-byte signature.
	/// </summary>
	internal static unsafe Size GetImageSize(byte* data, long length)
	{
		// 24 bytes cover the 8-byte signature, the 4-byte chunk length, the 4-byte chunk type and
		// the two 4-byte dimensions read below.
		if (length < 24 || libpng.png_sig_cmp(data, 0, 8) != 0 ||
			data[12] != (byte)'I' || data[13] != (byte)'H' || data[14] != (byte)'D' || data[15] != (byte)'R')
			throw new LibPngException("Invalid PNG header.");

		// The dimensions are big-endian, so bytes 00 00 01 00 give a width of 256.
		var width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
		var height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];

		return new Size(width, height);
	}

	private static unsafe png_struct* CreateWriteStruct(void* errorPointer, void* errorCallback)
	{
		png_struct* png;

		// The version string stays pinned only for the create call, which checks it against the
		// loaded library.
		fixed (byte* version = Library.VersionAsBytes)
			png = libpng.png_create_write_struct((sbyte*)version, errorPointer, errorCallback, null);

		if (png == null)
			throw new LibPngException("Unable to create PNG write structure.");

		return png;
	}

	private static unsafe png_struct* CreateReadStruct(void* errorPointer, void* errorCallback)
	{
		png_struct* png;

		fixed (byte* version = Library.VersionAsBytes)
			png = libpng.png_create_read_struct((sbyte*)version, errorPointer, errorCallback, null);

		if (png == null)
			throw new LibPngException("Unable to create PNG read structure.");

		return png;
	}

	/// <summary>
	/// Writes the header, the rows of source through the encoder and the end of the image.
	/// </summary>
	internal static unsafe void WriteCore(png_struct* png, png_info* info, ImageData source, void* ioPointer, void* writeCallback, void* flushCallback, InternalImageEncoder encoder, PngEncoderOptions options)
	{
		// The I/O pointer is passed back to every write and flush callback, so it must stay valid
		// until png_write_end returns.
		libpng.png_set_write_fn(png, ioPointer, writeCallback, flushCallback);
		libpng.png_set_compression_level(png, options.CompressionLevel);
		libpng.png_set_IHDR(png, info, (uint)source.Width, (uint)source.Height, encoder.BitDepth, encoder.ColorType,
			(int)options.InterlaceType, (int)options.CompressionType, (int)options.FilterType);
		libpng_writing.png_write_info(png, info);

		// BGR ordering is enabled after the header is written and before any rows, so it applies
		// only to pixel data.
		if (encoder.SetBGR)
			libpng.png_set_bgr(png);

		// This returns 7 for Adam7 interlacing and 1 otherwise, and the encoder writes every row
		// once per pass.
		var passes = libpng.png_set_interlace_handling(png);

		encoder.WriteImage(png, passes, source);

		libpng_writing.png_write_end(png, info);
	}

	private static unsafe void EncodeCore(ImageData source, object output, void* writeCallback, void* flushCallback, InternalImageEncoder encoder, PngEncoderOptions? options)
	{
		options ??= PngEncoderOptions.Defaults;

		// The handle keeps the output object alive and turns it into a stable pointer that the
		// callbacks resolve back to it.
		var outputHandle = GCHandle.Alloc(output);
		var png = CreateWriteStruct(null, StaticErrorCallbacks.StaticCallbackPointer);
		png_info* info = null;

		try
		{
			info = libpng.png_create_info_struct(png);
			WriteCore(png, info, source, (void*)GCHandle.ToIntPtr(outputHandle), writeCallback, flushCallback, encoder, options);
		}
		finally
		{
			// Cleanup runs even when creating the info struct or writing throws. The handle is
			// freed only after libpng is torn down, so no callback can see a freed handle.
			libpng.png_destroy_write_struct(&png, &info);
			outputHandle.Free();
		}
	}

	/// <summary>
	/// Encodes into a chain of libpng-allocated blocks, hands the chain to copy, then frees it.
	/// </summary>
	private static unsafe T EncodeToChain<T>(ImageData source, InternalImageEncoder encoder, PngEncoderOptions? options, Func<IntPtr, T> copy)
	{
		options ??= PngEncoderOptions.Defaults;

		// The chain is a local struct and its address is the I/O pointer, so it is valid only
		// inside this call.
		var chain = new BufferChain { buffer_size = options.BufferSize };
		var png = CreateWriteStruct(null, StaticErrorCallbacks.StaticCallbackPointer);
		png_info* info = null;

		try
		{
			info = libpng.png_create_info_struct(png);
			WriteCore(png, info, source, &chain, StaticWriteCallbacks.BufferChainWritePointer, StaticWriteCallbacks.NoFlushPointer, encoder, options);

			// The copy runs before the finally block, because the blocks are freed there and the
			// pointer dangles afterwards.
			return copy((IntPtr)(&chain));
		}
		finally
		{
			// The blocks are released through png before png itself is destroyed.
			chain.Free(png);
			libpng.png_destroy_write_struct(&png, &info);
		}
	}

	private static unsafe IImageDataBuffer EncodeToBufferCore(ImageData source, IImageDataBufferAllocator allocator, InternalImageEncoder encoder, PngEncoderOptions? options)
	{
		return EncodeToChain(source, encoder, options, chainPointer =>
		{
			var chain = (BufferChain*)chainPointer;
			// Length is the total byte count across all blocks, so one allocation holds the whole
			// PNG.
			var buffer = allocator.Allocate(chain->length);

			chain->WriteTo((byte*)buffer.Pointer);

			return buffer;
		});
	}

	private static unsafe byte[] EncodeToArrayCore(ImageData source, InternalImageEncoder encoder, PngEncoderOptions? options)
	{
		return EncodeToChain(source, encoder, options, chainPointer =>
		{
			var chain = (BufferChain*)chainPointer;
			var array = new byte[chain->length];

			fixed (byte* ptr = array)
				chain->WriteTo(ptr);

			return array;
		});
	}

	/// <summary>
	/// Encodes source into target as PNG data held in a buffer of its own.
	/// </summary>
	internal static unsafe void EncodeToImageData(ImageData source, ImageData target, InternalImageEncoder encoder, PngEncoderOptions? options)
	{
		EncodeToChain(source, encoder, options, chainPointer =>
		{
			var chain = (BufferChain*)chainPointer;

			// The buffer is sized to the exact compressed length, and target keeps the source's
			// width and height.
			target.AllocateCompressedImageBuffer(ArrayImageDataBuffer.Allocator, source.Width, source.Height, chain->length);
			chain->WriteTo((byte*)target.Slice0.Pointer);

			return true;
		});
	}

	/// <summary>
	/// Reads the header and sets the transforms up; returns the number of interlace passes.
	/// </summary>
	internal static unsafe int ReadHeader(png_struct* png, png_info* info, void* ioPointer, void* readCallback, Func<int, int, TransformSetup> pickTransform, out TransformSetup setup)
	{
		uint width, height;
		int bitDepth, colorType, interlaceType, compressionType, filterType;

		// The read function must be set before png_read_info, which pulls the signature and header
		// through it.
		libpng.png_set_read_fn(png, ioPointer, readCallback);
		libpng_reading.png_read_info(png, info);
		libpng.png_get_IHDR(png, info, &width, &height, &bitDepth, &colorType, &interlaceType, &compressionType, &filterType);

		// The transform is picked from the header's color type and bit depth, so it can only be
		// chosen after png_read_info.
		setup = pickTransform(colorType, bitDepth);
		setup.Configure(png, info, bitDepth, colorType);

		// Interlace handling and the transforms must be set before png_read_update_info, which
		// recomputes the row size from them.
		var passes = libpng.png_set_interlace_handling(png);
		libpng_reading.png_read_update_info(png, info);

		return passes;
	}

	/// <summary>
	/// Reads every row of every pass into the rows at scan0, then finishes the image.
	/// </summary>
	internal static unsafe void ReadRows(png_struct* png, png_info* info, int passes, TransformSetup setup, byte* scan0, int stride)
	{
		var height = (int)libpng.png_get_image_height(png, info);
		// The row size reflects the configured transforms, not the raw file layout.
		var rowBytes = (long)libpng.png_get_rowbytes(png, info);

		// A wider decoded row would overrun into the next target row.
		if (rowBytes > stride)
			throw new LibPngException("Decoded row does not fit the target stride.");

		// On interlaced images each pass revisits every row and fills in that pass's pixels. The
		// rows must therefore be the same memory across passes, which is why the decode goes
		// straight into the target.
		for (var pass = 0; pass < passes; pass++)
		{
			for (var y = 0; y < height; y++)
				libpng_reading.png_read_row(png, scan0 + (long)y * stride, null);
		}

		libpng_reading.png_read_end(png, null);

		// PNG keeps 16-bit samples big-endian; Y16 image data holds them in machine order.
		if (setup.TargetFormat == ImageDataFormat.Y16 && BitConverter.IsLittleEndian)
		{
			for (var y = 0; y < height; y++)
			{
				var row = scan0 + (long)y * stride;

				// The check i + 1 < rowBytes leaves a trailing odd byte alone. For example, bytes
				// 12 34 become 34 12, so a little-endian read still gives 0x1234.
				for (long i = 0; i + 1 < rowBytes; i += 2)
				{
					var b = row[i];
					row[i] = row[i + 1];
					row[i + 1] = b;
				}
			}
		}
	}

	private static unsafe bool TryDecodeCore(void* ioPointer, void* readCallback, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat)
	{
		var png = CreateReadStruct(null, StaticErrorCallbacks.StaticCallbackPointer);
		png_info* info = null;

		try
		{
			info = libpng.png_create_info_struct(png);

			var passes = ReadHeader(png, info, ioPointer, readCallback,
				(colorType, bitDepth) => PickBestReadTransform(preferredFormat, colorType, bitDepth), out var setup);

			var width = (int)libpng.png_get_image_width(png, info);
			var height = (int)libpng.png_get_image_height(png, info);

			// If the allocator declines, the method returns false before any pixel data is read,
			// and the finally block still destroys the read struct.
			if (!imageDataAllocator.TryAllocate(outputReference, setup.TargetFormat, width, height))
				return false;

			var target = outputReference.Value;
			ReadRows(png, info, passes, setup, (byte*)target.Slice0.Pointer, target.Slice0.Stride);

			return true;
		}
		finally
		{
			libpng.png_destroy_read_struct(&png, &info, null);
		}
	}

	private static unsafe bool TryDecodeMemory(byte* source, long length, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat)
	{
		// The descriptor lives on the stack, and the read callback advances ptr and shrinks
		// remaining through its address.
		var descriptor = new StackInputDescriptor { ptr = source, remaining = length };

		return TryDecodeCore(&descriptor, StaticReadCallbacks.StackDescriptorReadPointer, imageDataAllocator, outputReference, preferredFormat);
	}

	private static unsafe bool TryDecodeHandle(object input, void* readCallback, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat)
	{
		// The handle is freed only after TryDecodeCore returns or throws, so the callbacks never
		// resolve a freed handle.
		var handle = GCHandle.Alloc(input);

		try
		{
			return TryDecodeCore((void*)GCHandle.ToIntPtr(handle), readCallback, imageDataAllocator, outputReference, preferredFormat);
		}
		finally
		{
			handle.Free();
		}
	}

	private static unsafe bool TryDecodeStream(Stream stream, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat) =>
		TryDecodeHandle(stream, StaticReadCallbacks.StreamReadPointer, imageDataAllocator, outputReference, preferredFormat);

	private static unsafe bool TryDecodeCustomCallbacks(ReadCallbacks readCallbacks, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat) =>
		TryDecodeHandle(readCallbacks, ReadCallbacks.OnReadPointer, imageDataAllocator, outputReference, preferredFormat);

	/// <summary>
	/// Decodes PNG data of source into the rows at target with the given transform.
	/// </summary>
	internal static unsafe void DecodeTo(ImageData source, IntPtr target, int targetStride, TransformSetup transformSetup)
	{
		// This reads from source's first slice, whose Stride is the compressed byte count.
		var descriptor = GetInputDescriptor(source);
		var png = CreateReadStruct(null, StaticErrorCallbacks.StaticCallbackPointer);
		png_info* info = null;

		try
		{
			info = libpng.png_create_info_struct(png);

			// The header's color type and bit depth are ignored, and the caller's transform is
			// always used, so targetStride must fit the rows that transform produces.
			var passes = ReadHeader(png, info, &descriptor, StaticReadCallbacks.StackDescriptorReadPointer, (colorType, bitDepth) => transformSetup, out var setup);
			ReadRows(png, info, passes, setup, (byte*)target, targetStride);
		}
		finally
		{
			libpng.png_destroy_read_struct(&png, &info, null);
		}
	}
}
