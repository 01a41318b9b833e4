/*
 * Turns any Action over a source and a target ImageData into a color converter. The base class
 * holds the formats and calls ConvertCore, which passes both arguments unchanged to the delegate.
 */
using System;

namespace Dalledor.Imaging
{
   public class DelegateColorConverter : BaseColorConverter
   {
      private readonly Action<ImageData, ImageData> _conversionDelegate;

      public DelegateColorConverter(ImageDataFormat sourceFormat, ImageDataFormat targetFormat,
                                    Action<ImageData, ImageData> conversionDelegate)
                                    : base(sourceFormat, targetFormat)
      {
         Verify.Argument.IsNotNull(conversionDelegate, "conversionDelegate");
         _conversionDelegate = conversionDelegate;
      }

      protected override void ConvertCore(ImageData source, ImageData target)
      {
         _conversionDelegate(source, target);
      }
   }
}
