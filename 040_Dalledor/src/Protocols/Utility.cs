using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Dalledor.Protocols
{
  /// <summary>
  /// Provides helpers for array segments.
  /// </summary>
  internal static class Utility
  {
    /// <summary>
    /// Removes the specified number of elements from the start of the segment.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void TrimStart<T>(ref ArraySegment<T> data, int count)
    {
      data = new ArraySegment<T>(data.Array, data.Offset + count, data.Count - count);
    }
    /// <summary>
    /// Returns the segment without the specified number of elements at its start.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ArraySegment<T> TrimStart<T>(ArraySegment<T> data, int count)
    {
      return new ArraySegment<T>(data.Array, data.Offset + count, data.Count - count);
    }
    /// <summary>
    /// Cuts the specified number of elements from the start of the segment and returns them.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ArraySegment<T> Slice<T>(ref ArraySegment<T> data, int count)
    {
      var slice = new ArraySegment<T>(data.Array, data.Offset, count);
      data = new ArraySegment<T>(data.Array, data.Offset + count, data.Count - count);

      return slice;
    }
    /// <summary>
    /// Copies as many bytes as fit from the source to the target and advances both.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Copy(ref ArraySegment<byte> source, ref ArraySegment<byte> target)
    {
      var count = System.Math.Min(source.Count, target.Count);

      if (count > 0)
      {
        Buffer.BlockCopy(source.Array, source.Offset, target.Array, target.Offset, count);
        TrimStart(ref source, count);
        TrimStart(ref target, count);
      }
    }

    /// <summary>
    /// Gets the default encoding of strings.
    /// </summary>
    public static Encoding DefaultStringEncoding { get; } = Encoding.Unicode;
  }
}
