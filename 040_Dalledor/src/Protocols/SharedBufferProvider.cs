using System;
using System.Runtime.CompilerServices;

namespace Dalledor.Protocols
{
  /// <summary>
  /// Provides a single shared buffer.
  /// </summary>
  public class SharedBufferProvider
  {
    private byte[] _buffer;

    /// <summary>
    /// Allocates a buffer of specified size.
    /// </summary>
    /// <param name="size">The size of the buffer in bytes.</param>
    /// <returns>The allocated buffer.</returns>
    public ArraySegment<byte> Allocate(int size)
    {
      const int defaultSize = 16;

      if (_buffer == null || _buffer.Length < size)
      {
        var arraySize = size > defaultSize ? size : defaultSize;
        _buffer = new byte[arraySize];
      }

      return new ArraySegment<byte>(_buffer, 0, size);
    }
  }
}
