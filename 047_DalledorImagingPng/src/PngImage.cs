/*
 * Reads, wraps and writes PNG-compressed image data. The static constructor fills two tables:
 * decode transforms keyed by output format, and encoders keyed by input format. It then creates
 * the PNG DataFormat and registers color-space converters built from those tables, so DataFormat
 * exists before any converter refers to it. Wrap keeps PNG bytes as an ImageData whose single
 * slice has the encoded length as its stride, and that stride is later read back as a byte count
 * when such data is decoded or written out unchanged. TryDecode overloads validate their arguments
 * and funnel into a memory, stream or custom-callback core, while encode overloads copy PNG input
 * verbatim and otherwise look up an encoder.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.IO;
using Dalledor.Framework;
using Dalledor.Imaging.Png.Native;
using Dalledor.Primitives;
using Dalledor.Verify;


namespace Dalledor.Imaging.Png;


public static partial class PngImage
{
	/// <summary>
	/// Output formats the decoder can be asked for directly; PickBestReadTransform consults this
	/// table first, and the constructor registers one decoder converter per entry.
	/// </summary>
	private static readonly Dictionary<ImageDataFormat, TransformSetup> _readTransforms;

	/// <summary>
	/// Source formats the encode overloads accept, each mapped to the encoder that handles it. All
	/// five planar YUV layouts share one encoder instance, while NV12 and NV21 each get their own.
	/// A format not listed here makes every encode overload throw NotSupportedException.
	/// </summary>
	private static readonly Dictionary<ImageDataFormat, InternalImageEncoder> _formatOptions;


	static PngImage()
	{
		_readTransforms = new Dictionary<ImageDataFormat, TransformSetup>
		{
			[ImageDataFormat.Y8] = TransformToY8Setup.Instance,
			[ImageDataFormat.Y16] = TransformToY16Setup.Instance,
			[ImageDataFormat.BGR24] = TransformToBGR24Setup.Instance,
			[ImageDataFormat.BGRX32] = TransformToBGRX32Setup.Instance,
		};

		// A capacity of 12 holds the eleven entries below without a resize.
		_formatOptions = new Dictionary<ImageDataFormat, InternalImageEncoder>(12)
		{
			[ImageDataFormat.Y8] = Y8ImageEncoder.Instance,
			[ImageDataFormat.Y16] = Y16ImageEncoder.Instance,
			[ImageDataFormat.BGR24] = BGR24ImageEncoder.Instance,
			[ImageDataFormat.BGRX32] = BGRX32ImageEncoder.Instance,
			[ImageDataFormat.YUV410P] = PlanarYUVImageEncoder.Instance,
			[ImageDataFormat.YUV411P] = PlanarYUVImageEncoder.Instance,
			[ImageDataFormat.YUV420P] = PlanarYUVImageEncoder.Instance,
			[ImageDataFormat.YUV422P] = PlanarYUVImageEncoder.Instance,
			[ImageDataFormat.YUV444P] = PlanarYUVImageEncoder.Instance,
			[ImageDataFormat.NV12] = PlanarNV12ImageEncoder.Instance,
			[ImageDataFormat.NV21] = PlanarNV21ImageEncoder.Instance
		};

		// DataFormat must be assigned before the registration loops below, because every converter
		// is built with it.
		DataFormat = ImageDataFormat.CreateCompressedFormat("PNG", true, false, new PngService());

		
		ColorSpaceConverter.RegisterConverter(new DefaultReflector(DataFormat));

		// Registers four decoder converters, one from PNG to each read format.
		foreach (var pair in _readTransforms)
		{
			ColorSpaceConverter.RegisterConverter(new PngDecoderColorConverter(DataFormat, pair.Key, pair.Value));
		}

		// Registers eleven encoder converters, one per key of _formatOptions, each converting from
		// that format to PNG.
		foreach (var pair in _formatOptions)
		{
			ColorSpaceConverter.RegisterConverter(new PngEncoderColorConverter(pair.Key, DataFormat, pair.Value));
		}
	}


	public static ImageDataFormat DataFormat { get; }



	/// <summary>
	/// Wraps the caller's array without decoding it; only the header is parsed, for width and
	/// height. If that parse throws, the newly created buffer is disposed before rethrowing so it
	/// does not linger; on success it is handed to the returned ImageData.
	/// </summary>
	private static unsafe ImageData WrapCore(byte[] buffer, int offset, int length)
	{
		Size imageSize;

		var imageData = new ArrayImageDataBuffer(buffer, offset, length);

		try
		{
			imageSize = GetImageSize((byte*)imageData.Pointer, length);
		}
		catch
		{
			imageData.Dispose();
			throw;
		}

		// The slice's stride is set to the encoded byte length, not a row pitch;
		// GetInputDescriptor, WriteDirect and TryDecode(ImageData) read it back as a byte count.
		return new ImageData(imageData, new ImageDataSlice(imageData.Pointer, length), imageSize.Width, imageSize.Height, DataFormat);
	}


	public static ImageData Wrap(byte[] buffer)
	{
		Argument.IsNotNull(buffer);
		Argument.IsTrue(buffer.Length >= Library.MinimumPngImageSize, nameof(buffer), message: "Too short to contain PNG image.");

		return WrapCore(buffer, 0, buffer.Length);
	}

	/// <summary>
	/// Example: a 100-byte array with offset 90 and length 20 fails the last check, since 20 &gt;
	/// 100 - 90. Writing the bound as a subtraction keeps offset + length from overflowing int.
	/// </summary>
	public static ImageData Wrap(byte[] buffer, int offset, int length)
	{
		Argument.IsNotNull(buffer);
		Argument.IsTrue(length >= Library.MinimumPngImageSize, nameof(length), message: "Too short to contain PNG image.");
		Argument.IsNotNegative(offset);
		Argument.IsPositive(length);
		Argument.IsTrue(offset <= buffer.Length && length <= buffer.Length - offset, nameof(length), message: "Offset and length exceed the array.");

		return WrapCore(buffer, offset, length);
	}
	
	public static ImageData Wrap(ArraySegment<byte> buffer)
	{
		Argument.IsTrue(buffer.Count >= Library.MinimumPngImageSize, nameof(buffer), message: "Too short to contain PNG image.");

		return WrapCore(buffer.Array, buffer.Offset, buffer.Count);
	}



	/// <summary>
	/// Builds the in-memory read cursor for a wrapped PNG: the start pointer, plus the whole
	/// encoded length as the bytes remaining.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe StackInputDescriptor GetInputDescriptor(ImageData source)
	{
		var slice = source.Slice0;

		return new StackInputDescriptor
		{
			ptr = (byte*)slice.Pointer,
			remaining = slice.Stride
		};
	}


	/// <summary>
	/// A preferred format wins if it is in _readTransforms. Otherwise PNG color types 0 (gray) and
	/// 4 (gray with alpha) go to Y16 at 16-bit depth or Y8 below that, and every other type goes to
	/// BGR24. Example: YUV420P is not a read format, so an 8-bit color type 6 image with that
	/// preference falls through to BGR24.
	/// </summary>
	private static TransformSetup PickBestReadTransform(ImageDataFormat? preferredFormat, int colorType, int bitDepth)
	{
		if (preferredFormat is not null &&
			_readTransforms.TryGetValue(preferredFormat, out TransformSetup? setup))
			return setup;

		if (colorType == 0 ||
			colorType == 4)
		{
			if (bitDepth == 16)
				return TransformToY16Setup.Instance;

			return TransformToY8Setup.Instance;
		}

		return TransformToBGR24Setup.Instance;
	}



	/// <summary>
	/// Decodes a wrapped PNG ImageData by reading its single slice as one contiguous byte range.
	/// </summary>
	public static unsafe bool TryDecode(ImageData source, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat = null)
	{
		Argument.IsNotNull(source);
		Argument.IsTrue(source.Format == DataFormat, nameof(source), "Must be of PNG format.");
		Argument.IsTrue(source.Slice0.Stride >= Library.MinimumPngImageSize, nameof(source), "Must contain PNG image.");

		Argument.IsNotNull(imageDataAllocator);
		Argument.IsNotNull(outputReference);
		Argument.IsFalse(outputReference.IsDisposed, nameof(outputReference), message: "Specified reference is disposed.");
		
		return TryDecodeMemory((byte*)source.Slice0.Pointer, source.Slice0.Stride, imageDataAllocator, outputReference, preferredFormat);
	}
	
	/// <summary>
	/// The caller guarantees length readable bytes at source; here only non-null and a positive
	/// length are checked.
	/// </summary>
	public static unsafe bool TryDecode(byte* source, long length, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat = null)
	{
		Argument.IsNotNull(source);
		Argument.IsPositive(length);

		Argument.IsNotNull(imageDataAllocator);
		Argument.IsNotNull(outputReference);
		Argument.IsFalse(outputReference.IsDisposed, nameof(outputReference), message: "Specified reference is disposed.");

		return TryDecodeMemory(source, length, imageDataAllocator, outputReference, preferredFormat);
	}
	
	public static unsafe bool TryDecode(IntPtr source, long length, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat = null)
	{
		Argument.IsTrue(source != IntPtr.Zero, nameof(source), message: "Must be non-zero.");
		Argument.IsPositive(length);

		Argument.IsNotNull(imageDataAllocator);
		Argument.IsNotNull(outputReference);
		Argument.IsFalse(outputReference.IsDisposed, nameof(outputReference), message: "Specified reference is disposed.");

		return TryDecodeMemory((byte*)source, length, imageDataAllocator, outputReference, preferredFormat);
	}

	/// <summary>
	/// This overload does not dispose the stream; the caller keeps ownership of it.
	/// </summary>
	public static bool TryDecode(Stream stream, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat = null)
	{
		Argument.IsNotNull(stream);
		Argument.IsTrue(stream.CanRead, nameof(stream), message: "Readable stream is required.");

		Argument.IsNotNull(imageDataAllocator);
		Argument.IsNotNull(outputReference);
		Argument.IsFalse(outputReference.IsDisposed, nameof(outputReference), message: "Specified reference is disposed.");
		
		return TryDecodeStream(stream, imageDataAllocator, outputReference, preferredFormat);
	}

	/// <summary>
	/// The file is opened read-only with FileShare.Read and closed once decoding returns or throws.
	/// </summary>
	public static bool TryDecode(string fileName, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat = null)
	{
		Argument.IsNeitherNullNorWhitespace(fileName);

		Argument.IsNotNull(imageDataAllocator);
		Argument.IsNotNull(outputReference);
		Argument.IsFalse(outputReference.IsDisposed, nameof(outputReference), message: "Specified reference is disposed.");

		using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			return TryDecodeStream(stream, imageDataAllocator, outputReference, preferredFormat);
	}
	
	public static bool TryDecode(ReadCallbacks readCallbacks, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat = null)
	{
		Argument.IsNotNull(readCallbacks);

		Argument.IsNotNull(imageDataAllocator);
		Argument.IsNotNull(outputReference);
		Argument.IsFalse(outputReference.IsDisposed, nameof(outputReference), message: "Specified reference is disposed.");

		return TryDecodeCustomCallbacks(readCallbacks, imageDataAllocator, outputReference, preferredFormat);
	}
	
	
	/// <summary>
	/// The array is pinned only while TryDecodeMemory runs, so the pointer is valid just for that
	/// call.
	/// </summary>
	public static unsafe bool TryDecode(byte[] source, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat = null)
	{
		Argument.IsNotNull(source);
		Argument.IsTrue(source.Length >= Library.MinimumPngImageSize, nameof(source), message: "Source does not contain PNG image.");
		
		Argument.IsNotNull(imageDataAllocator);
		Argument.IsNotNull(outputReference);
		Argument.IsFalse(outputReference.IsDisposed, nameof(outputReference), message: "Specified reference is disposed.");
		
		fixed (byte* ptr = source)
			return TryDecodeMemory(ptr, source.Length, imageDataAllocator, outputReference, preferredFormat);
	}

	public static unsafe bool TryDecode(byte[] source, int offset, int length, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat = null)
	{
		Argument.IsNotNull(source);
		Argument.IsNotNegative(offset);
		// Offset and length are checked individually, then that offset plus length fits inside the
		// array.
		Argument.IsTrue(length >= Library.MinimumPngImageSize, nameof(source), "Too small to contain PNG image.");
		Argument.IsTrue(offset <= source.Length && length <= source.Length - offset, nameof(length), message: "Offset and length exceed the array.");

		Argument.IsNotNull(imageDataAllocator);
		Argument.IsNotNull(outputReference);
		Argument.IsFalse(outputReference.IsDisposed, nameof(outputReference), message: "Specified reference is disposed.");
		
		// The pointer is advanced by offset so decoding starts at the first byte of the range.
		fixed (byte* ptr = source)
			return TryDecodeMemory(ptr + offset, length, imageDataAllocator, outputReference, preferredFormat);
	}

	/// <summary>
	/// Pins the segment's backing array and starts decoding at the segment's offset.
	/// </summary>
	public static unsafe bool TryDecode(ArraySegment<byte> source, IImageDataAllocator imageDataAllocator, Reference<ImageData> outputReference, ImageDataFormat? preferredFormat = null)
	{
		Argument.IsTrue(source.Count >= Library.MinimumPngImageSize, nameof(source), message: "Source does not contain PNG image.");
		
		Argument.IsNotNull(imageDataAllocator);
		Argument.IsNotNull(outputReference);
		Argument.IsFalse(outputReference.IsDisposed, nameof(outputReference), message: "Specified reference is disposed.");

		fixed (byte* src = source.Array)
			return TryDecodeMemory(src + source.Offset, source.Count, imageDataAllocator, outputReference, preferredFormat);
	}



	/// <summary>
	/// Copies the PNG bytes verbatim; used when the source is already PNG, so encoder options are
	/// not applied.
	/// </summary>
	private static void WriteDirect(ImageData imageData, Stream stream)
	{
		Library.Write(stream, imageData.Slice0.Pointer, imageData.Slice0.Stride);
	}

	/// <summary>
	/// OnFlush runs only when the callbacks were created with noFlush set to false.
	/// </summary>
	private static unsafe void WriteDirect(ImageData imageData, WriteCallbacks writeCallbacks)
	{
		writeCallbacks.OnWrite((byte*)imageData.Slice0.Pointer, imageData.Slice0.Stride);

		if (!writeCallbacks.NoFlush)
			writeCallbacks.OnFlush();
	}

	/// <summary>
	/// Stride is the encoded length here, so the array is exactly the size of the PNG data.
	/// </summary>
	private static byte[] WriteDirectToArray(ImageData imageData)
	{
		var buffer = new byte[imageData.Slice0.Stride];

		System.Runtime.InteropServices.Marshal.Copy(imageData.Slice0.Pointer, buffer, 0, buffer.Length);

		return buffer;
	}

	private static unsafe IImageDataBuffer WriteDirectToBuffer(ImageData imageData, IImageDataBufferAllocator allocator)
	{
		var numBytes = imageData.Slice0.Stride;
		var buffer = allocator.Allocate(numBytes);

		Library.CopyMemory((void*)imageData.Slice0.Pointer, (byte*)buffer.Pointer, numBytes);

		return buffer;
	}

	/// <summary>
	/// Shared by the encode overloads: rejects null, disposed, and zero- or negative-sized images
	/// before any format dispatch.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void ValidateInputImageData(ImageData source)
	{
		Argument.IsNotNull(source);
		Argument.IsFalse(source.IsDisposed, nameof(source), message: "Specified image data is disposed.");
		Argument.IsFalse(source.Width <= 0 || source.Height <= 0, nameof(source), message: "Specified image is empty.");
	}


	/// <summary>
	/// Each encode overload makes the same choice: PNG input is copied as is, a format found in
	/// _formatOptions is encoded with that encoder, and anything else throws NotSupportedException.
	/// </summary>
	public static unsafe void Encode(ImageData source, Stream outputStream, PngEncoderOptions? options = null)
	{
		ValidateInputImageData(source);
		Argument.IsNotNull(outputStream);
		Argument.IsTrue(outputStream.CanWrite, nameof(outputStream), message: "Writable stream is required.");
		
		if (source.Format == DataFormat)
		{
			WriteDirect(source, outputStream);
			return;
		}

		if (!_formatOptions.TryGetValue(source.Format, out var formatOptions))
			throw new NotSupportedException($"Specified image format '{source.Format.Name}' is not supported.");

		EncodeCore(
			source,
			outputStream,
			StaticWriteCallbacks.StreamWritePointer,
			StaticWriteCallbacks.StreamFlushPointer,
			formatOptions,
			options);
	}

	public static unsafe void Encode(ImageData source, string outputFileName, PngEncoderOptions? options = null)
	{
		ValidateInputImageData(source);
		Argument.IsNeitherNullNorWhitespace(outputFileName);

		// FileMode.Create replaces any existing file. The stream is disposed when the method exits
		// on every path, including the early direct-copy return.
		using var stream = new FileStream(outputFileName, FileMode.Create, FileAccess.Write, FileShare.Read);
		
		if (source.Format == DataFormat)
		{
			WriteDirect(source, stream);
			return;
		}

		if (!_formatOptions.TryGetValue(source.Format, out var formatOptions))
			throw new NotSupportedException($"Specified image format '{source.Format.Name}' is not supported.");

		EncodeCore(
			source,
			stream,
			StaticWriteCallbacks.StreamWritePointer,
			StaticWriteCallbacks.StreamFlushPointer,
			formatOptions,
			options);
	}

	public static unsafe void Encode(ImageData source, WriteCallbacks writeCallbacks, PngEncoderOptions? options = null)
	{
		ValidateInputImageData(source);
		Argument.IsNotNull(writeCallbacks);
		
		if (source.Format == DataFormat)
		{
			WriteDirect(source, writeCallbacks);
			return;
		}

		if (!_formatOptions.TryGetValue(source.Format, out var formatOptions))
			throw new NotSupportedException($"Specified image format '{source.Format.Name}' is not supported.");

		// Passes the callbacks object as the write target with the shared OnWrite pointer. The
		// flush pointer is null when NoFlush is set and OnFlush otherwise.
		EncodeCore(
			source,
			writeCallbacks,
			WriteCallbacks.OnWritePointer,
			writeCallbacks.NoFlush ? StaticWriteCallbacks.NoFlushPointer : WriteCallbacks.OnFlushPointer,
			formatOptions,
			options);
	}

	public static IImageDataBuffer EncodeToBuffer(ImageData source, IImageDataBufferAllocator allocator, PngEncoderOptions? options = null)
	{
		ValidateInputImageData(source);
		Argument.IsNotNull(allocator);

		if (source.Format == DataFormat)
			return WriteDirectToBuffer(source, allocator);

		if (!_formatOptions.TryGetValue(source.Format, out var formatOptions))
			throw new NotSupportedException($"Specified image format '{source.Format.Name}' is not supported.");

		return EncodeToBufferCore(source, allocator, formatOptions, options);
	}

	public static byte[] EncodeToArray(ImageData source, PngEncoderOptions? options = null)
	{
		ValidateInputImageData(source);

		if (source.Format == DataFormat)
			return WriteDirectToArray(source);

		if (!_formatOptions.TryGetValue(source.Format, out var formatOptions))
			throw new NotSupportedException($"Specified image format '{source.Format.Name}' is not supported.");

		return EncodeToArrayCore(source, formatOptions, options);
	}
}


/// <summary>
/// Format service attached to DataFormat: it reads the image size from a PNG header and recognises
/// the .png extension.
/// </summary>
internal sealed class PngService : ICompressedFormatService
{
	public unsafe Size ParseHeader(byte[] data)
	{
		Argument.IsNotNull(data);

		fixed (byte* ptr = data)
			return PngImage.GetImageSize(ptr, data.Length);
	}

	/// <summary>
	/// The match is case-insensitive and expects the leading dot, so ".PNG" matches and "png" does
	/// not.
	/// </summary>
	public bool SupportsFileExtension(string fileExtension)
	{
		if (string.Equals(fileExtension, ".png", StringComparison.OrdinalIgnoreCase))
			return true;

		return false;
	}
}
