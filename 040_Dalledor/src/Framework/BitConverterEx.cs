/*
 * Writes primitive values into an existing byte array at a chosen offset instead of allocating a
 * new array. Every overload checks the array and offset. All but the bool one then pin the array
 * and store the value through a pointer of the same width, so the bytes land in the machine's
 * native order and the offset need not be aligned. The uint and ulong overloads store through int
 * and long pointers of matching size.
 */
using System.Runtime.CompilerServices;

namespace Dalledor.Framework;

public static class BitConverterEx
{
    public static void GetBytes(bool value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        // The range is inclusive and capped at the last index; for an empty array the cap is -1,
        // so no start index passes.
        Verify.Argument.IsInRange(0, startIndex, array.Length - 1, nameof(startIndex));

        // true is stored as 1 and false as 0, one byte either way.
        array[startIndex] = value ?
            (byte)1 : (byte)0;
    }

    public static unsafe void GetBytes(char value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        // The cap leaves room for both bytes: in a 4-byte array startIndex may be 0, 1 or 2.
        Verify.Argument.IsInRange(0, startIndex, array.Length - 2, nameof(startIndex));

        // fixed pins the array so the collector cannot move it while the raw pointer writes into
        // it.
        fixed (byte* buffer = array)
            *(char*)(buffer + startIndex) = value;
    }

    public static unsafe void GetBytes(double value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        // Eight bytes are written; in a 10-byte array the largest start is 2, filling bytes 2
        // through 9.
        Verify.Argument.IsInRange(0, startIndex, array.Length - 8, nameof(startIndex));

        fixed (byte* buffer = array)
            *(double*)(buffer + startIndex) = value;
    }
    public static unsafe void GetBytes(short value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        Verify.Argument.IsInRange(0, startIndex, array.Length - 2, nameof(startIndex));

        fixed (byte* buffer = array)
            *(short*)(buffer + startIndex) = value;
    }

    public static unsafe void GetBytes(int value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        // Four bytes are written: in a 10-byte array startIndex 6 fills bytes 6 to 9, and 7 is
        // rejected.
        Verify.Argument.IsInRange(0, startIndex, array.Length - 4, nameof(startIndex));

        fixed (byte* buffer = array)
            *(int*)(buffer + startIndex) = value;
    }

    public static unsafe void GetBytes(long value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        Verify.Argument.IsInRange(0, startIndex, array.Length - 8, nameof(startIndex));

        fixed (byte* buffer = array)
            *(long*)(buffer + startIndex) = value;
    }

    public static unsafe void GetBytes(float value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        Verify.Argument.IsInRange(0, startIndex, array.Length - 4, nameof(startIndex));

        fixed (byte* buffer = array)
            *(float*)(buffer + startIndex) = value;
    }

    public static unsafe void GetBytes(ushort value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        Verify.Argument.IsInRange(0, startIndex, array.Length - 2, nameof(startIndex));

        fixed (byte* buffer = array)
            *(ushort*)(buffer + startIndex) = value;
    }

    public static unsafe void GetBytes(uint value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        Verify.Argument.IsInRange(0, startIndex, array.Length - 4, nameof(startIndex));

        fixed (byte* buffer = array)
            *(int*)(buffer + startIndex) = (int)value;
    }

    public static unsafe void GetBytes(ulong value, byte[] array, int startIndex)
    {
        Verify.Argument.IsNotNull(array, nameof(array));
        Verify.Argument.IsNotNegative(startIndex, nameof(startIndex));
        Verify.Argument.IsInRange(0, startIndex, array.Length - 8, nameof(startIndex));

        fixed (byte* buffer = array)
            *(long*)(buffer + startIndex) = (long)value;
    }
}
