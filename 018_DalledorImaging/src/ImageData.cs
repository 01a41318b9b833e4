/*
 * Describes a block of pixel memory as up to three slices, each a pointer and a stride, plus
 * width, height and format, and may own an IImageDataBuffer that backs them. Instances come from
 * three sources. The FromArray factories pin a caller array and lay out slices with
 * ImageDataLayout. The constructors take a ready layout or ready slices. AllocateImageBuffer and
 * AllocateCompressedImageBuffer fill an instance with memory from an allocator. Replacing Buffer
 * disposes the previous one, and Dispose clears the slices and releases the buffer, so slice
 * pointers must not be used after either.
 */
using System;

using Size = Dalledor.Primitives.Size;

namespace Dalledor.Imaging
{
   /// <summary>
   /// Represents raw image data consisting of 0-3 slices, each containing data 
   /// for a packed or a planar image component.
   /// </summary>
   public class ImageData : IDisposable
   {
      /// <summary>
      /// Owned buffer: the Buffer setter disposes whatever was here before, and Dispose(true)
      /// releases it.
      /// </summary>
      private IImageDataBuffer _buffer;

      /// <summary>
      /// Creates uninitialized <see cref="ImageData"/> of the specified format.
      /// </summary>
      public static ImageData CreateEmpty(ImageDataFormat format)
      {
         // The result has zero width and height, no buffer and default slices.
         return new ImageData(format);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Dalledor.Imaging.ImageData"/> class using
      /// the specified array as an underlying data buffer.
      /// </summary>
      /// <param name="array">A byte array containing pixel data.</param>
      /// <param name="width">Image width.</param>
      /// <param name="height">Image height.</param>
      /// <param name="format">Image data format.</param>
      /// <param name="align">The alignment of each slice in bytes.</param>
      /// <exception cref="ArgumentNullException">format or array is <c>null</c>.</exception>
      /// <exception cref="ArgumentException">The array size is not sufficient to hold image data.</exception>
      public static ImageData FromArray(byte[] array, int width, int height,
                                        ImageDataFormat format, int align = 32)
      {
         Verify.Argument.IsNotNull(format, "format");

         // A 0x0 image returns empty before array is checked, so array may then be null. A single
         // zero dimension fails the positive checks below.
         if (width == 0 && height == 0)
            return new ImageData(format);

         Verify.Argument.IsNotNull(array, "array");
         Verify.Argument.IsPositive(width, "width");
         Verify.Argument.IsPositive(height, "height");

         // Checked before pinning, so a too-small array throws without ever allocating a GC
         // handle.
         if (ImageDataLayout.GetRequiredCapacity(format, width, height, align) > array.Length)
            throw new ArgumentException("Required capacity exceeds the array size.", "array");

         // The buffer pins array; from here the ImageData owns the pin, and its Dispose releases
         // it.
         var buffer = new ArrayImageDataBuffer(array);

         try
         {
            var slices = ImageDataLayout.Create(buffer.Pointer, format, width, height, align);

            return new ImageData(format)
            {
               Buffer = buffer,
               Width = width,
               Height = height,
               Slice0 = slices.Slice0,
               Slice1 = slices.Slice1,
               Slice2 = slices.Slice2
            };
         }
         catch
         {
            // Unpins the array if layout or construction throws, then rethrows the original
            // exception.
            buffer.Dispose();
            throw;
         }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Dalledor.Imaging.ImageData"/> class using
      /// the specified array as an underlying data buffer.
      /// </summary>
      /// <param name="array">A byte array containing pixel data.</param>
      /// <param name="offset">The offset of the image data inside the array.</param>
      /// <param name="length">The length of the image data.</param>
      /// <param name="width">Image width.</param>
      /// <param name="height">Image height.</param>
      /// <param name="format">Image data format.</param>
      /// <param name="align">The alignment of each slice in bytes.</param>
      public static ImageData FromArray(byte[] array, int offset, int length,
                                        int width, int height,
                                        ImageDataFormat format, int align = 32)
      {
         Verify.Argument.IsNotNull(format, "format");

         if (width == 0 && height == 0)
            return new ImageData(format);

         Verify.Argument.IsNotNull(array, "array");
         Verify.Argument.IsNotNegative(offset, "offset");
         Verify.Argument.IsNotNegative(length, "length");
         // Example: a 1000-byte array accepts offset 100 with length 900 but rejects length 901.
         Verify.Argument.IsTrue((offset + length) <= array.Length, "length", "Specified length exceeds array boundaries.");
         Verify.Argument.IsPositive(width, "width");
         Verify.Argument.IsPositive(height, "height");

         // Capacity is compared with length rather than the array size, since the layout starts at
         // offset.
         if (ImageDataLayout.GetRequiredCapacity(format, width, height, align) > length)
            throw new ArgumentException("Required capacity exceeds the specified length.", "length");

         // Pointer starts offset bytes into the pinned array, so slices are laid out from there.
         var buffer = new ArrayImageDataBuffer(array, offset, length);

         try
         {
            var slices = ImageDataLayout.Create(buffer.Pointer, format, width, height, align);

            return new ImageData(format)
            {
               Buffer = buffer,
               Width = width,
               Height = height,
               Slice0 = slices.Slice0,
               Slice1 = slices.Slice1,
               Slice2 = slices.Slice2
            };
         }
         catch
         {
            buffer.Dispose();
            throw;
         }
      }

      /// <summary>
      /// Used by the empty and FromArray paths; Width and Height stay 0 until they are set.
      /// </summary>
      private ImageData(ImageDataFormat format)
      {
         Verify.Argument.IsNotNull(format, "format");
         Format = format;
      }

      /// <summary>
      /// No buffer is attached, so the caller keeps the memory behind the layout alive as long as
      /// this instance is used.
      /// </summary>
      public ImageData(ImageDataLayout layout, int width, int height, ImageDataFormat format)
      {
         // Both dimensions must be zero or both positive: 0x10 fails on height and 10x0 fails on
         // width.
         Verify.Argument.IsNotNegative(width, "width");
         Verify.Argument.IsNotNegative(height, "height");
         Verify.Argument.IsFalse(width == 0 && height != 0, "height", "Height must be 0 if width is 0.");
         Verify.Argument.IsFalse(height == 0 && width != 0, "width", "Width must be 0 if height is 0.");
         Verify.Argument.IsNotNull(format, "format");

         Slice0 = layout.Slice0;
         Slice1 = layout.Slice1;
         Slice2 = layout.Slice2;
         Width = width;
         Height = height;
         Format = format;
      }
      
      /// <summary>
      /// buffer becomes owned: it is disposed when Buffer is replaced or this instance is disposed.
      /// A null buffer is accepted.
      /// </summary>
      public ImageData(IImageDataBuffer buffer, ImageDataLayout layout,
         int width, int height, ImageDataFormat format)
      {
         Verify.Argument.IsNotNegative(width, "width");
         Verify.Argument.IsNotNegative(height, "height");
         Verify.Argument.IsFalse(width == 0 && height != 0, "height", "Height must be 0 if width is 0.");
         Verify.Argument.IsFalse(height == 0 && width != 0, "width", "Width must be 0 if height is 0.");
         Verify.Argument.IsNotNull(format, "format");

         Buffer = buffer;
         Slice0 = layout.Slice0;
         Slice1 = layout.Slice1;
         Slice2 = layout.Slice2;
         Width = width;
         Height = height;
         Format = format;
      }

      /// <summary>
      /// Slice1 and Slice2 keep their default value.
      /// </summary>
      public ImageData(IImageDataBuffer buffer, ImageDataSlice slice0, 
         int width, int height, ImageDataFormat format)
      {
         Verify.Argument.IsNotNegative(width, "width");
         Verify.Argument.IsNotNegative(height, "height");
         Verify.Argument.IsFalse(width == 0 && height != 0, "height", "Height must be 0 if width is 0.");
         Verify.Argument.IsFalse(height == 0 && width != 0, "width", "Width must be 0 if height is 0.");
         Verify.Argument.IsNotNull(format, "format");

         Buffer = buffer;
         Slice0 = slice0;
         Width = width;
         Height = height;
         Format = format;
      }

      public ImageData(IImageDataBuffer buffer, ImageDataSlice slice0, ImageDataSlice slice1, ImageDataSlice slice2,
         int width, int height, ImageDataFormat format)
      {
         Verify.Argument.IsNotNegative(width, "width");
         Verify.Argument.IsNotNegative(height, "height");
         Verify.Argument.IsFalse(width == 0 && height != 0, "height", "Height must be 0 if width is 0.");
         Verify.Argument.IsFalse(height == 0 && width != 0, "width", "Width must be 0 if height is 0.");
         Verify.Argument.IsNotNull(format, "format");

         Buffer = buffer;
         Slice0 = slice0;
         Slice1 = slice1;
         Slice2 = slice2;
         Width = width;
         Height = height;
         Format = format;
      }

      public ImageData(ImageDataSlice slice0, int width, int height, ImageDataFormat format)
      {
         Verify.Argument.IsNotNegative(width, "width");
         Verify.Argument.IsNotNegative(height, "height");
         Verify.Argument.IsFalse(width == 0 && height != 0, "height", "Height must be 0 if width is 0.");
         Verify.Argument.IsFalse(height == 0 && width != 0, "width", "Width must be 0 if height is 0.");
         Verify.Argument.IsNotNull(format, "format");

         Slice0 = slice0;
         Width = width;
         Height = height;
         Format = format;
      }

      /// <summary>
      /// Slices are stored as given, with no buffer, so the caller owns their memory.
      /// </summary>
      public ImageData(ImageDataSlice slice0, ImageDataSlice slice1, ImageDataSlice slice2,
         int width, int height, ImageDataFormat format)
      {
         Verify.Argument.IsNotNegative(width, "width");
         Verify.Argument.IsNotNegative(height, "height");
         Verify.Argument.IsFalse(width == 0 && height != 0, "height", "Height must be 0 if width is 0.");
         Verify.Argument.IsFalse(height == 0 && width != 0, "width", "Width must be 0 if height is 0.");
         Verify.Argument.IsNotNull(format, "format");

         Slice0 = slice0;
         Slice1 = slice1;
         Slice2 = slice2;
         Width = width;
         Height = height;
         Format = format;
      }

      /// <summary>
      /// One-slice image over memory given by its start and row length; the subclass keeps the
      /// memory alive.
      /// </summary>
      protected ImageData(IntPtr scan0, int width, int height, int stride, ImageDataFormat format)
         : this(new ImageDataSlice(scan0, stride), width, height, format)
      {
      }

      /// <summary>
      /// Takes a System.Drawing.Size and unpacks it into width and height.
      /// </summary>
      protected ImageData(IntPtr scan0, System.Drawing.Size size, int stride, ImageDataFormat format)
         : this(scan0, size.Width, size.Height, stride, format)
      {
      }

      /// <summary>
      /// Dispose(false) does nothing here, so finalization leaves the buffer alone. A buffer with
      /// its own finalizer, such as ArrayImageDataBuffer, then releases itself.
      /// </summary>
      ~ImageData()
      {
         Dispose(false);
      }

      /// <summary>
      /// Start of the first slice.
      /// </summary>
      public IntPtr Scan0
      {
         get { return Slice0.Pointer; }
         // Keeps the stride and role and replaces only the pointer.
         protected set { Slice0 = new ImageDataSlice(value, Slice0.Stride, Slice0.Role); }
      }

      /// <summary>
      /// Row length in bytes of the first slice.
      /// </summary>
      public int Stride
      {
         get { return Slice0.Stride; }
         // Keeps the pointer and role and replaces only the row length.
         protected set { Slice0 = new ImageDataSlice(Slice0.Pointer, value, Slice0.Role); }
      }

      public IImageDataBuffer Buffer
      {
         get { return _buffer; }
         protected set
         {
            // The reference check keeps a reassignment of the same buffer from disposing it. Only
            // the buffer changes here; callers update the slices alongside.
            if (!ReferenceEquals(_buffer, value))
            {
               _buffer?.Dispose();
               _buffer = value;
            }
         }
      }

      public ImageDataSlice Slice0 { get; protected set; }
      public ImageDataSlice Slice1 { get; protected set; }
      public ImageDataSlice Slice2 { get; protected set; }

      public int Width { get; protected set; }
      public int Height { get; protected set; }

      /// <summary>
      /// Built from Width and Height on each access.
      /// </summary>
      public Size Size => new Size(Width, Height);

      public ImageDataFormat Format { get; }

      /// <summary>
      /// Rounds pointer up to the next multiple of align. Example: 0x1004 with align 32 gives (4100
      /// + 31) / 32 = 129, and 129 * 32 = 4128, which is 0x1020. An already aligned pointer comes
      /// back unchanged.
      /// </summary>
      private static IntPtr AlignPointer(IntPtr pointer, int align)
      {
         var n = pointer.ToInt64();
         n = align*((n + (align - 1))/align); 
         return new IntPtr(n);
      }

      public void AllocateImageBuffer(IImageDataBufferAllocator allocator,
                                      int width, int height,
                                      int align = 4)
      {
         Verify.Argument.IsNotNull(allocator, "allocator");
         Verify.Argument.IsNotNegative(width, "width");
         Verify.Argument.IsNotNegative(height, "height");
         Verify.Argument.IsFalse(width == 0 && height != 0, "height", "Height must be 0 if width is 0.");
         Verify.Argument.IsFalse(height == 0 && width != 0, "width", "Width must be 0 if height is 0.");
         Verify.Argument.IsPositive(align, "align");
         Verify.State.IsNotDisposed(this, IsDisposed);

         // Realigning is needed only when the allocator's alignment is not a multiple of align.
         // Example: ArrayImageDataBuffer.Allocator in a 64-bit process reports 8. With align 4, 8
         // % 4 = 0 and nothing is realigned; with align 32 the remainder is 8, so 32 extra bytes
         // are requested.
         var lessAlign = allocator.Align % align != 0;
         // The extra align bytes cover the up to align - 1 bytes skipped by rounding the pointer
         // up, so the layout still fits inside the allocated block.
         var size = ImageDataLayout.GetRequiredCapacity(Format, width, height, align) +
            32 /*%16 == 0 */ + (lessAlign ? align : 0);
         
         // Releases the old buffer before allocating the new one, so both are never held at once.
         Buffer = null;
         Buffer = allocator.Allocate(size);

         // An allocator that returns null leaves an empty 0x0 image with unused slices rather than
         // throwing.
         if (Buffer != null)
         {
            // The layout starts at the rounded pointer when realignment is needed, otherwise at
            // the buffer's own start.
            var layout = ImageDataLayout.Create(lessAlign ? (IntPtr) AlignPointer(Buffer.Pointer, align) : Buffer.Pointer,
               Format, width, height, align);

            Width = width;
            Height = height;

            Slice0 = layout.Slice0;
            Slice1 = layout.Slice1;
            Slice2 = layout.Slice2;
         }
         else
         {
            Width = 0;
            Height = 0;

            Slice0 = ImageDataSlice.Unused;
            Slice1 = ImageDataSlice.Unused;
            Slice2 = ImageDataSlice.Unused;
         }
      }

      public void AllocateCompressedImageBuffer(IImageDataBufferAllocator allocator,
                                                int width, int height, int size)
      {
         Verify.Argument.IsNotNull(allocator, "allocator");
         Verify.Argument.IsNotNegative(width, "width");
         Verify.Argument.IsNotNegative(height, "height");
         Verify.Argument.IsFalse(width == 0 && height != 0, "height", "Height must be 0 if width is 0.");
         Verify.Argument.IsFalse(height == 0 && width != 0, "width", "Width must be 0 if height is 0.");
         // Compressed data occupies a single slice with no row layout, so other format types are
         // refused.
         Verify.State.IsTrue(Format.FormatType == ImageDataFormatType.Compressed, "This method can only be used for compressed formats.");
         Verify.State.IsNotDisposed(this, IsDisposed);

         // currently supported only one slice
         Width = width;
         Height = height;

         // A 0x0 request skips allocation and falls through to the reset at the end.
         if (width != 0)
         {
            //reallocate if needed
            if (Buffer != null && Buffer.Size != size)
            {
               // A buffer of another size is disposed. One of exactly size bytes is reused as is,
               // keeping its old contents.
               Buffer = null;
            }

            if (Buffer == null)
            {
               Buffer = allocator.Allocate(size);
            }

            if (Buffer != null)
            {
               // The whole buffer is one slice whose stride is the compressed byte count; a
               // 5000-byte frame gets stride 5000.
               Slice0 = new ImageDataSlice(Buffer.Pointer, size, ImageDataSliceRole.Compressed);
               Slice1 = ImageDataSlice.Unused;
               Slice2 = ImageDataSlice.Unused;
               return;
            }
         }

         // Reached for a 0x0 request or when the allocator returned null.
         Buffer = null;
         Slice0 = ImageDataSlice.Unused;
         Slice1 = ImageDataSlice.Unused;
         Slice2 = ImageDataSlice.Unused;
      }

      public override string ToString()
      {
         // Gives the format name followed by width x height, such as 640x480.
         return $"{Format.Name} {Width}x{Height}";
      }

      protected virtual void Dispose(bool disposing)
      {
         // Only explicit disposal releases the buffer. The slices are reset first, so no pointer
         // into released memory stays exposed.
         if (disposing)
         {
            Slice0 = ImageDataSlice.Unused;
            Slice1 = ImageDataSlice.Unused;
            Slice2 = ImageDataSlice.Unused;
            Buffer = null;
         }
      }

      public bool IsDisposed { get; private set; }

      public void Dispose()
      {
         // Repeated calls are ignored, and IsDisposed becomes true only after Dispose(true)
         // finishes.
         if (!IsDisposed)
         {
            GC.SuppressFinalize(this);
            Dispose(true);
            IsDisposed = true;
         }
      }
   }
}
