/*
 * Wraps an UnsafePackedToPackedConversionDelegate as a packed-to-packed converter. Each IntPtr is
 * cast to a byte pointer so the delegate can address bytes directly. Both ConvertCore overrides
 * end in the same delegate call.
 */
using System;

namespace Dalledor.Imaging
{
   public sealed class UnsafeDelegatePackedToPackedColorConverter : BasePackedToPackedColorConverter
   {
      private readonly UnsafePackedToPackedConversionDelegate _conversionDelegate;

      public UnsafeDelegatePackedToPackedColorConverter(
         ImageDataFormat sourceFormat, ImageDataFormat targetFormat,
         UnsafePackedToPackedConversionDelegate conversionDelegate)
         : base(sourceFormat, targetFormat)
      {
         Verify.Argument.IsNotNull(conversionDelegate, "conversionDelegate");
         _conversionDelegate = conversionDelegate;
      }

      protected override unsafe void ConvertCore(ImageData source, ImageData target)
      {
         // Only Slice0 of each image is passed, and the dimensions come from the source, so the
         // target must be at least that large.
         _conversionDelegate((byte*) source.Slice0.Pointer, source.Slice0.Stride,
                             (byte*) target.Slice0.Pointer, target.Slice0.Stride,
                             source.Width, source.Height);
      }

      protected override unsafe void ConvertCore(IntPtr source, int sourceStride,
                                                 IntPtr target, int targetStride,
                                                 int width, int height)
      {
         // The pointer overload passes the caller's strides and dimensions through unchanged.
         _conversionDelegate((byte*) source, sourceStride,
                             (byte*) target, targetStride,
                             width, height);
      }
   }
}
