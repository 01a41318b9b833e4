using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Dalledor.OpenVINO;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2.Algorithms;

/// <summary>
/// Methods for output processing.
/// </summary>
/// <remarks> Knowledge of the <see cref="Blob"/> output is required. </remarks>
public static class BlobExtensions
{
    /// <summary>
    /// Outputs decoder for <see cref="QPointNetOutputDecoder"/> network.
    /// </summary>
    /// <param name="blob">Network's output.</param>
    /// <returns>New <see cref="QPointNetOutputDecoder"/> instance.</returns>
    public static QPointNetOutputDecoder CreateQPointNetOutputDecoder(this Blob blob)
    {
        return new QPointNetOutputDecoder(blob);
    }

    /// <summary>
    /// Outputs decoder for <see cref="YoloOutputDecoder"/> network.
    /// </summary>
    /// <param name="blob">Network's output.</param>
    /// <param name="region">Network's output parameters.</param>
    /// <returns>New <see cref="YoloOutputDecoder"/> instance.</returns>
    public static YoloOutputDecoder CreateYoloOutputDecoder(this Blob blob, YoloOutputParameters region)
    {
        return new YoloOutputDecoder(blob, region);
    }

    /// <summary>
    /// Outputs decoder for several <see cref="YoloOutputDecoder"/>s networks.
    /// </summary>
    /// <param name="blob">First network's output.</param>
    /// <param name="region">First network's output parameters.</param>
    /// <returns>New <see cref="YoloOutputsDecoder"/> instance.</returns>
    public static YoloOutputsDecoder CreateYoloOutputsDecoder(this Blob blob, YoloOutputParameters region)
    {
        return new YoloOutputsDecoder(blob, region);
    }

    /// <summary>
    /// This method is thread-safe. 
    /// </summary>
    public static float[] Softmax(this Blob blob, int classesCount)
    {
        // Copies exactly classesCount floats from the start of the native buffer. The blob must
        // hold at least that many values.
        var blobPtr = blob.GetBuffer();
        var arr = new float[classesCount];
        Marshal.Copy(blobPtr, arr, 0, arr.Length);

        SoftmaxUnsafe(arr);
        return arr;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static unsafe float CalcSoftmaxSum(float* array, int length)
    {
        float sum = 0;
        for (int i = 0; i < length; i++)
        {
            sum += MathF.Exp(array[i]);
        }

        return sum;
    }


    /// <summary>
    /// Normalises the array in place so its values sum to 1. Example: {0, 0} becomes {0.5, 0.5}.
    /// Large inputs can overflow MathF.Exp to infinity, which yields NaN values.
    /// </summary>
    public static unsafe void SoftmaxUnsafe(float[] array)
    {
        fixed (float* arrayPtr = array)
        {
            // The sum must be computed from the original values before any element is overwritten.
            var sum = CalcSoftmaxSum(arrayPtr, array.Length);

            for (int i = 0; i < array.Length; i++)
            {
                array[i] = MathF.Exp(array[i]) / sum;
            }
        }
    }

    /// <summary>
    /// Pointer variant of the in-place softmax. It returns the same pointer it was given, for
    /// chaining.
    /// </summary>
    public static unsafe float* Softmax(float* array, int length)
    {
        var sum = CalcSoftmaxSum(array, length);

        for (int i = 0; i < length; i++)
        {
            array[i] = MathF.Exp(array[i]) / sum;
        }

        return array;
    }

    /// <summary>
    /// Returns a new array and leaves the input unchanged.
    /// </summary>
    public static float[] Softmax(this float[] arr)
    {
        var managedArr = new float[arr.Length];
        Array.Copy(arr, managedArr, arr.Length);
        SoftmaxUnsafe(managedArr);

        return managedArr;
    }
}
