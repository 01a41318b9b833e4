/*
 * Base for converters whose target is one packed slice, given as a raw pointer and a row stride in
 * bytes. Each public entry point checks the source format against SourceFormat and obtains
 * ImageData, either directly, through LockData or through the inherited Lock for a rectangle. It
 * then hands that data to the abstract pointer-based ConvertCore that subclasses implement.
 * Overloads taking a managed Array pin it for the duration of the conversion, and the using blocks
 * dispose the locked source data once ConvertCore returns.
 */
using System;
using Dalledor.Primitives;
using Rectangle = Dalledor.Primitives.Rectangle;

namespace Dalledor.Imaging
{
   public abstract class BaseToPackedColorConverter : BaseColorConverter, IToPackedColorConverter
   {
      /// <summary>
      /// Subclass work: write the converted pixels of source starting at target, advancing
      /// targetStride bytes per row.
      /// </summary>
      protected abstract void ConvertCore(ImageData source, IntPtr target, int targetStride);

      protected BaseToPackedColorConverter(ImageDataFormat sourceFormat, ImageDataFormat targetFormat)
         : base(sourceFormat, targetFormat)
      {
      }

      /// <summary>
      /// Adapts the base class's two-ImageData conversion by passing only the target's first slice;
      /// other target slices are ignored.
      /// </summary>
      protected override void ConvertCore(ImageData source, ImageData target)
      {
         ConvertCore(source, target.Slice0.Pointer, target.Slice0.Stride);
      }

      /// <summary>
      /// Direct path: only the source format is checked, and target and targetStride reach
      /// ConvertCore as given.
      /// </summary>
      public void Convert(ImageData source, IntPtr target, int targetStride)
      {
         Verify.Argument.IsNotNull(source, "source");
         Verify.Argument.IsEqualTo(SourceFormat, source.Format, "source");

         ConvertCore(source, target, targetStride);
      }
      
      public void ConvertFromMatrix(IImageMatrix source, IntPtr target, int targetStride)
      {
         Verify.Argument.IsNotNull(source, "source");
         Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, "source");

         // The locked data is disposed when the call ends, so ConvertCore must not keep the
         // pointers it receives.
         using (var imageData = source.LockData())
            ConvertCore(imageData, target, targetStride);
      }

      /// <summary>
      /// Pins the whole array and writes from its first element.
      /// </summary>
      public void ConvertFromMatrix(IImageMatrix source, Array target, int targetStride)
      {
         Verify.Argument.IsNotNull(source, "source");
         Verify.Argument.IsNotNull(target, "target");
         Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, "source");

         using (var imageData = source.LockData())
         {
            // Pinning stops the GC from moving the array while the converter writes through the
            // raw pointer. GCHandle.Alloc throws if the element type is not blittable.
            var targetGch = System.Runtime.InteropServices.GCHandle.Alloc(target, System.Runtime.InteropServices.GCHandleType.Pinned);

            try
            {
               ConvertCore(imageData, targetGch.AddrOfPinnedObject(), targetStride);
            }
            finally
            {
               // Freed in finally so that a failed conversion still unpins the array.
               targetGch.Free();
            }
         }
      }
     
      public void ConvertFromMatrix(IImageMatrix source, Array target, int targetOffset, int targetStride)
      {
         Verify.Argument.IsNotNull(source, "source");
         Verify.Argument.IsNotNull(target, "target");
         Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, "source");

         using (var imageData = source.LockData())
         {
            var targetGch = System.Runtime.InteropServices.GCHandle.Alloc(target, System.Runtime.InteropServices.GCHandleType.Pinned);
            // targetOffset counts elements, not bytes. For an int[] with targetOffset 10 the
            // pointer moves 4 * 10 = 40 bytes past the start.
            var targetPtr = targetGch.AddrOfPinnedObject() + System.Runtime.InteropServices.Marshal.SizeOf(target.GetType().GetElementType()) * targetOffset;

            try
            {
               ConvertCore(imageData, targetPtr, targetStride);
            }
            finally
            {
               targetGch.Free();
            }
         }
      }

      public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, IntPtr target, int targetStride)
      {
         Verify.Argument.IsNotNull(source, "source");
         Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, "source");
         // The rectangle must lie inside the source: X and Y not negative, Right no greater than
         // Width and Bottom no greater than Height.
         Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, "srcRect");

         // The inherited Lock takes srcRect in place of LockData; its result is disposed after the
         // call, as in the whole-matrix overloads.
         using (var imageData = Lock(source, srcRect))
            ConvertCore(imageData, target, targetStride);
      }

      public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, Array target, int targetStride)
      {
         Verify.Argument.IsNotNull(source, "source");
         Verify.Argument.IsNotNull(target, "target");
         Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, "source");
         Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, "srcRect");

         using (var imageData = Lock(source, srcRect))
         {
            var targetGch = System.Runtime.InteropServices.GCHandle.Alloc(target, System.Runtime.InteropServices.GCHandleType.Pinned);

            try
            {
               ConvertCore(imageData, targetGch.AddrOfPinnedObject(), targetStride);
            }
            finally
            {
               targetGch.Free();
            }
         }
      }
     
      public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, Array target, int targetOffset, int targetStride)
      {
         Verify.Argument.IsNotNull(source, "source");
         Verify.Argument.IsNotNull(target, "target");
         Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, "source");
         Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, "srcRect");

         using (var imageData = Lock(source, srcRect))
         {
            // The pin is taken after the source lock and released in finally before the lock is
            // disposed.
            var targetGch = System.Runtime.InteropServices.GCHandle.Alloc(target, System.Runtime.InteropServices.GCHandleType.Pinned);
            // The same element-size scaling as in the overload without a rectangle.
            var targetPtr = targetGch.AddrOfPinnedObject() + System.Runtime.InteropServices.Marshal.SizeOf(target.GetType().GetElementType()) * targetOffset;

            try
            {
               ConvertCore(imageData, targetPtr, targetStride);
            }
            finally
            {
               targetGch.Free();
            }
         }
      }
   }
}
