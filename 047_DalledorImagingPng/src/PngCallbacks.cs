using System;
using System.IO;
using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

/// <summary>
/// The native-side bodies of the libpng callbacks whose delegates and pointers the partial classes
/// beside this file hold. io_ptr/error_ptr carry a GCHandle (or, for the stack descriptor and the
/// buffer chain, a plain pointer).
/// </summary>
internal static partial class StaticWriteCallbacks
{
	private static unsafe void OnStreamWrite(png_struct* png, byte* data, nuint size)
	{
		var stream = Library.GetInstance<Stream>(libpng.png_get_io_ptr(png));

		Library.Write(stream, (IntPtr)data, checked((int)size));
	}

	private static unsafe void OnStreamFlush(png_struct* png)
	{
		Library.GetInstance<Stream>(libpng.png_get_io_ptr(png)).Flush();
	}

	private static unsafe void OnBufferChainWrite(png_struct* png, byte* data, nuint size)
	{
		((BufferChain*)libpng.png_get_io_ptr(png))->Write(png, data, checked((int)size));
	}
}

internal static partial class StaticReadCallbacks
{
	private static unsafe void OnStreamRead(png_struct* png, byte* data, nuint size)
	{
		var stream = Library.GetInstance<Stream>(libpng.png_get_io_ptr(png));
		var buffer = CachedBuffers.Rent();

		try
		{
			var remaining = checked((long)size);

			while (remaining > 0)
			{
				var read = stream.Read(buffer, 0, (int)System.Math.Min(buffer.Length, remaining));
				if (read <= 0)
					throw new LibPngException("Unexpected end of PNG stream.");

				fixed (byte* src = buffer)
					Library.CopyMemory(src, data, read);

				data += read;
				remaining -= read;
			}
		}
		finally
		{
			CachedBuffers.Return(buffer);
		}
	}

	private static unsafe void OnStackDescriptorRead(png_struct* png, byte* data, nuint size)
	{
		var descriptor = (StackInputDescriptor*)libpng.png_get_io_ptr(png);
		var count = checked((long)size);

		if (descriptor->remaining < count)
			throw new LibPngException("Unexpected end of PNG data.");

		Library.CopyMemory(descriptor->ptr, data, count);
		descriptor->ptr += count;
		descriptor->remaining -= count;
	}
}

public abstract partial class ReadCallbacks
{
	private static unsafe void OnRead(png_struct* png, byte* data, nuint size)
	{
		Library.GetInstance<ReadCallbacks>(libpng.png_get_io_ptr(png)).OnRead(data, checked((int)size));
	}
}

public abstract partial class WriteCallbacks
{
	private static unsafe void OnWrite(png_struct* png, byte* data, nuint size)
	{
		Library.GetInstance<WriteCallbacks>(libpng.png_get_io_ptr(png)).OnWrite(data, checked((int)size));
	}

	private static unsafe void OnFlush(png_struct* png)
	{
		Library.GetInstance<WriteCallbacks>(libpng.png_get_io_ptr(png)).OnFlush();
	}
}

internal static partial class StaticErrorCallbacks
{
	/// <summary>
	/// Hands the message to the context whose handle is the error pointer; Context.OnError throws.
	/// </summary>
	private static unsafe void OnErrorCallback(png_struct* png, sbyte* msg)
	{
		var context = Library.GetInstance<Context>(libpng.png_get_error_ptr(png));

		context.OnError(new string(msg));
	}
}

internal unsafe partial struct BufferChainEntry
{
	/// <summary>
	/// One libpng allocation holds the entry and, right behind it, its data block.
	/// </summary>
	public static BufferChainEntry* Allocate(png_struct* png, int size)
	{
		var entry = (BufferChainEntry*)libpng.png_malloc(png, (nuint)(sizeof(BufferChainEntry) + size));

		entry->data = (byte*)(entry + 1);
		entry->length = size;
		entry->written = 0;
		entry->next = null;

		return entry;
	}

	public static void Free(png_struct* png, BufferChainEntry* entry)
	{
		libpng.png_free(png, entry);
	}
}
