/*
 * Copies a segment of an array into a new array of exactly the requested length, and checks the
 * arguments through Verify before Array.Copy runs.
 */
using System;

namespace Dalledor.Framework
{
  public static class ArrayExtensions
  {
    public static T[] Clone<T>(this T[] array, int startIndex, int length)
    {
      Verify.Argument.IsNotNull(array, nameof(array));

      // An empty source accepts only startIndex 0 and length 0; otherwise length is bounded by the
      // elements left after startIndex.
      if (array.Length == 0)
      {
        Verify.Argument.IsInRange(startIndex == 0, nameof(startIndex), "Start index must be 0 when array is zero-length.");
        Verify.Argument.IsInRange(length == 0, nameof(length), "Segment length must be 0 when array is zero-length.");
      }
      else
      {
        Verify.Argument.IsInRange(0, startIndex, array.Length, nameof(startIndex));
        Verify.Argument.IsInRange(0, length, array.Length - startIndex, nameof(length));
      }

      var result = new T[length];
      Array.Copy(array, startIndex, result, 0, length);
      return result;
    }
  }
}
