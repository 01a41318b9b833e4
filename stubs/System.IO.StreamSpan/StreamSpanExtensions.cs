// Stand-in for Stream.Read(Span<byte>), which .NET Core 2.1+ has and .NET Framework 4.8 / mono do
// not: reads through a pooled array and copies into the span, as the base Stream of .NET Core does.
using System.Buffers;

namespace System.IO
{
	internal static class StreamSpanExtensions
	{
		public static int Read(this Stream stream, Span<byte> buffer)
		{
			byte[] array = ArrayPool<byte>.Shared.Rent(buffer.Length);
			try
			{
				int read = stream.Read(array, 0, buffer.Length);
				new ReadOnlySpan<byte>(array, 0, read).CopyTo(buffer);
				return read;
			}
			finally
			{
				ArrayPool<byte>.Shared.Return(array);
			}
		}
	}
}
