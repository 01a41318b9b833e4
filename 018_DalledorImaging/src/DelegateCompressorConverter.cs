/*
 * Adapts a CompressDelegate to both the color converter base and ICompressor. Every entry point
 * ends in the same delegate call. The matrix overloads first lock the source, whole or by
 * rectangle through the inherited Lock, and/or the target. The using blocks dispose the locked
 * data once the delegate returns.
 */
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
   public class DelegateCompressorConverter : BaseColorConverter, ICompressor
   {
      private CompressDelegate CompressDelegate { get; }

      public DelegateCompressorConverter(
         ImageDataFormat sourceFormat, ImageDataFormat targetFormat,
         CompressDelegate compressDelegate)
         : base(sourceFormat, targetFormat)
      {
         Verify.Argument.IsNotNull(compressDelegate, "compressDelegate");

         this.CompressDelegate = compressDelegate;
      }

      protected override void ConvertCore(ImageData source, ImageData target)
      {
         // The plain converter path has no compression parameters, so the delegate must accept a
         // null cparams.
         CompressDelegate(source, target, null);
      }

      public void Convert(ImageData source, ImageData target, CompressionParameters cparams)
      {
         CompressDelegate(source, target, cparams);
      }

      public void ConvertMatrix(IImageMatrix source, IImageMatrix target, CompressionParameters cparams)
      {
         // The source is locked before the target, and the using blocks dispose them in reverse
         // order, target first.
         using (var sourceData = source.LockData())
         using (var targetData = target.LockData())
            CompressDelegate(sourceData, targetData, cparams);
      }

      public void ConvertMatrix(IImageMatrix source, Rectangle srcRect, IImageMatrix target, CompressionParameters cparams)
      {
         // The inherited Lock with srcRect replaces LockData for the source only; the target is
         // always locked whole.
         using (var sourceData = Lock(source, srcRect))
         using (var targetData = target.LockData())
            CompressDelegate(sourceData, targetData, cparams);
      }

      public void ConvertToMatrix(ImageData source, IImageMatrix target, CompressionParameters cparams)
      {
         using (var targetData = target.LockData())
            CompressDelegate(source, targetData, cparams);
      }

      public void ConvertFromMatrix(IImageMatrix source, ImageData target, CompressionParameters cparams)
      {
         using (var sourceData = source.LockData())
            CompressDelegate(sourceData, target, cparams);
      }

      public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, ImageData target, CompressionParameters cparams)
      {
         using (var sourceData = Lock(source, srcRect))
            CompressDelegate(sourceData, target, cparams);
      }
   }
}
