/*
 * Copies the bytes of compressed image data into a stream; the byte count is the first slice's
 * stride.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	internal static partial class Utility
	{
		public static void WriteDirect( ImageData source, Stream target, int bufferSize )
		{
			ArrayImageDataBuffer buffer = source.Buffer as ArrayImageDataBuffer;
			if ( buffer != null )
			{
				// A managed byte array is written in a single call starting at the buffer's
				// offset, with no extra chunk.
				byte[] array = buffer.Array as byte[];
				if ( array != null )
				{
					target.Write( array, buffer.Offset, source.Slice0.Stride );
					return;
				}
			}

			var chunk = new byte[ bufferSize ];
			IntPtr pointer = source.Slice0.Pointer;
			int valueLength = source.Slice0.Stride;
			if ( valueLength > 0 )
			{
				do
				{
					int remaining = valueLength;
					// Any other buffer goes through a chunk of bufferSize bytes; for example, a
					// 20000-byte stride with a bufferSize of 8192 gives writes of 8192, 8192 and
					// 3616 bytes.
					int count = (remaining > bufferSize)? bufferSize : remaining;
					Marshal.Copy( pointer, chunk, 0, count );
					target.Write( chunk, 0, count );
					valueLength -= count;
					pointer += count;
				}
				while ( valueLength > 0 );
			}
		}
	}
}
