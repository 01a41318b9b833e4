/*
 * Wraps an UnsafePackedToPlanarConversionDelegate as a packed-to-planar converter. One packed
 * source plane is read and three target planes are written. Each plane reaches the delegate as a
 * byte pointer with its own stride.
 */
using System;

using IntPtr = System.IntPtr;

namespace Dalledor.Imaging
{
   public sealed class UnsafeDelegatePackedToPlanarColorConverter : BasePackedToPlanarColorConverter
   {
      private readonly UnsafePackedToPlanarConversionDelegate _conversionDelegate;

      public UnsafeDelegatePackedToPlanarColorConverter(
         ImageDataFormat sourceFormat, ImageDataFormat targetFormat,
         UnsafePackedToPlanarConversionDelegate conversionDelegate)
         : base(sourceFormat, targetFormat)
      {
         Verify.Argument.IsNotNull(conversionDelegate, "conversionDelegate");
         _conversionDelegate = conversionDelegate;
      }

      protected override unsafe void ConvertCore(ImageData source, ImageData target)
      {
         // The source supplies only Slice0. Target Slice0, Slice1 and Slice2 fill the y, u and v
         // positions in that order, and width and height are taken from the source.
         _conversionDelegate((byte*) source.Slice0.Pointer, source.Slice0.Stride,
                             (byte*) target.Slice0.Pointer, target.Slice0.Stride,
                             (byte*) target.Slice1.Pointer, target.Slice1.Stride,
                             (byte*) target.Slice2.Pointer, target.Slice2.Stride,
                             source.Width, source.Height);
      }

      protected override unsafe void ConvertCore(IntPtr source, int sourceStride,
                                                 IntPtr y, int ystride,
                                                 IntPtr u, int ustride,
                                                 IntPtr v, int vstride,
                                                 int width, int height)
      {
         // Same delegate call with caller-given planes; no ImageData or slice lookup is involved.
         _conversionDelegate((byte*) source, sourceStride,
                             (byte*) y, ystride,
                             (byte*) u, ustride,
                             (byte*) v, vstride,
                             width, height);
      }
   }
}
