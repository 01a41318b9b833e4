/*
 * Wraps a PackedToPackedConversionDelegate as a packed-to-packed converter. Both ConvertCore
 * overrides reduce their input to pointers, strides, width and height and call the same delegate.
 */
using System;

namespace Dalledor.Imaging
{
   public sealed class DelegatePackedToPackedColorConverter : BasePackedToPackedColorConverter
   {
      private readonly PackedToPackedConversionDelegate _conversionDelegate;

      public DelegatePackedToPackedColorConverter(
         ImageDataFormat sourceFormat, ImageDataFormat targetFormat,
         PackedToPackedConversionDelegate conversionDelegate)
         : base(sourceFormat, targetFormat)
      {
         Verify.Argument.IsNotNull(conversionDelegate, "conversionDelegate");
         _conversionDelegate = conversionDelegate;
      }

      protected override void ConvertCore(ImageData source, ImageData target)
      {
         // Only Slice0 of each image is used, and width and height come from the source alone, so
         // the target has to be at least that large.
         _conversionDelegate(source.Slice0.Pointer, source.Slice0.Stride,
                             target.Slice0.Pointer, target.Slice0.Stride,
                             source.Width, source.Height);
      }

      protected override void ConvertCore(IntPtr source, int sourceStride,
                                          IntPtr target, int targetStride,
                                          int width, int height)
      {
         _conversionDelegate(source, sourceStride, target, targetStride, width, height);
      }
   }
}
