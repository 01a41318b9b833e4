/*
 * Wraps an UnsafePlanarToPackedConversionDelegate as a planar-to-packed converter. Three source
 * planes are read and one packed target is written. Each plane reaches the delegate as a byte
 * pointer with its own stride.
 */
using System;
using IntPtr = System.IntPtr;

namespace Dalledor.Imaging
{
   public sealed class UnsafeDelegatePlanarToPackedColorConverter : BasePlanarToPackedColorConverter
   {
      private readonly UnsafePlanarToPackedConversionDelegate _conversionDelegate;

      public UnsafeDelegatePlanarToPackedColorConverter(
         ImageDataFormat sourceFormat, ImageDataFormat targetFormat,
         UnsafePlanarToPackedConversionDelegate conversionDelegate)
         : base(sourceFormat, targetFormat)
      {
         Verify.Argument.IsNotNull(conversionDelegate, "conversionDelegate");
         _conversionDelegate = conversionDelegate;
      }

      protected override unsafe void ConvertCore(ImageData source, ImageData target)
      {
         // Source Slice0, Slice1 and Slice2 fill the y, u and v positions. The target gives only
         // Slice0, and the dimensions come from the source.
         _conversionDelegate((byte*) source.Slice0.Pointer, source.Slice0.Stride,
                             (byte*) source.Slice1.Pointer, source.Slice1.Stride,
                             (byte*) source.Slice2.Pointer, source.Slice2.Stride,
                             (byte*) target.Slice0.Pointer, target.Slice0.Stride,
                             source.Width, source.Height);
      }

      protected override unsafe void ConvertCore(IntPtr y, int ystride,
                                                 IntPtr u, int ustride,
                                                 IntPtr v, int vstride,
                                                 IntPtr target, int targetStride,
                                                 int width, int height)
      {
         // Same delegate call with caller-given planes; no ImageData or slice lookup is involved.
         _conversionDelegate((byte*) y, ystride,
                             (byte*) u, ustride,
                             (byte*) v, vstride,
                             (byte*) target, targetStride,
                             width, height);
      }
   }
}
