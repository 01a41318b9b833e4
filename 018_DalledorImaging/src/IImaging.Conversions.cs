using System;
using System.Runtime.InteropServices;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Provides base color converter from packed input data to unknown output data.
    /// </summary>
    public abstract class BaseFromPackedColorConverter : BaseColorConverter, IFromPackedColorConverter
    {
        /// <summary>
        /// Inherited classes must override this method to provide actual color conversion algorithm.
        /// </summary>
        /// <param name="source">Pointer to the source data buffer.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="target">Output (converted) data.</param>
        protected abstract void ConvertCore(IntPtr source, Int32 sourceStride, ImageData target);

        #region  --  BaseColorConverter  --

        /// <summary>
        /// Initializes a new instance of the BaseFromPackedColorConverter class.
        /// </summary>
        /// <param name="sourceFormat">Specifies input color data format.</param>
        /// <param name="targetFormat">Specifies output color data format.</param>
        protected BaseFromPackedColorConverter(ImageDataFormat sourceFormat, ImageDataFormat targetFormat) : base(sourceFormat, targetFormat) { }

        /// <summary>
        /// Inherited classes must override this method to provide actual color conversion algorithm.
        /// </summary>
        /// <param name="source">Input (source) data.</param>
        /// <param name="target">Output (converted) data.</param>
        protected override void ConvertCore(ImageData source, ImageData target) { this.ConvertCore(source.Slice0.Pointer, source.Slice0.Stride, target); }
        #endregion

        #region  --  IFromPackedColorConverter  --

        /// <summary>
        /// Converts input image byte data to the specified data matrix.
        /// </summary>
        /// <param name="source">Points to the start of the input image data.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void Convert(IntPtr source, Int32 sourceStride, ImageData target)
        {
            // Only the target is checked here; the raw source pointer and stride are passed on as
            // given. The caller must make sure the buffer holds enough rows of sourceStride bytes
            // for the target's size.
            Verify.Argument.IsNotNull(target, nameof(target));
            // The target must already be in this converter's output format, because ConvertCore
            // writes that format's layout directly into its memory.
            Verify.Argument.IsEqualTo(TargetFormat, target.Format, nameof(target));
            // The size of the conversion comes from the target ImageData, not from any argument.
            this.ConvertCore(source, sourceStride, target);
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceOffset">Specifies the element offset of byte array <paramref name="source"/>, from where to start the actual data reading.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertToMatrix(Array source, Int32 sourceOffset, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            // The matrix is resized to the requested size before locking, so ConvertCore always
            // receives a target whose size equals width by height. Existing contents of a
            // differently sized matrix are not relied upon.
            target.Resize(width, height);
            // With a zero width or height, the resized matrix holds no pixels, so the method
            // returns before locking the data or pinning the source.
            if (target.IsEmpty) { return; }
            using (ImageData data = target.LockData())
            {
                // The array is pinned so the garbage collector cannot move it while ConvertCore
                // reads through a raw pointer. The handle is freed in the finally block so the
                // array becomes movable again even when the conversion throws.
                GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
                // The offset counts array elements, not bytes, so it is scaled by the element
                // size. For an Int32 array with sourceOffset 10, reading starts 40 bytes past the
                // pinned start. For a byte array the offset and the byte count are the same.
                IntPtr ptr = IntPtr.Add(handle.AddrOfPinnedObject(), Marshal.SizeOf(source.GetType().GetElementType()) * sourceOffset);
                try { this.ConvertCore(ptr, sourceStride, data); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertToMatrix(Array source, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            target.Resize(width, height);
            if (target.IsEmpty) { return; }
            using (ImageData data = target.LockData())
            {
                GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
                try { this.ConvertCore(handle.AddrOfPinnedObject(), sourceStride, data); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceOffset">Specifies the element offset of byte array <paramref name="source"/>, from where to start the actual data reading.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <param name="targetX">Specifies an horizontal position of the target image matrix, from where write output data to.</param>
        /// <param name="targetY">Specifies a vertical position of the target image matrix, from where write output data to.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertToMatrix(Array source, Int32 sourceOffset, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target, Int32 targetX, Int32 targetY)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            // The upper bound is target.Width - width, so the written region must fit inside the
            // matrix horizontally. For a 100-wide matrix and a 30-wide region, that bound is 70.
            // When width exceeds target.Width the bound is negative, so no targetX can satisfy it.
            Verify.Argument.IsInRange(0, targetX, target.Width - width, nameof(targetX));
            // The same fit rule applies vertically against target.Height - height. For a 50-high
            // matrix and a 20-high region, that bound is 30.
            Verify.Argument.IsInRange(0, targetY, target.Height - height, nameof(targetY));
            // Only the target rectangle is locked, so ConvertCore writes into that sub-region with
            // the matrix's own row stride. The rest of the matrix is left untouched. The matrix is
            // not resized in this overload.
            using (ImageData data = target.LockData(new Rectangle(targetX, targetY, width, height)))
            {
                GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
                IntPtr ptr = IntPtr.Add(handle.AddrOfPinnedObject(), Marshal.SizeOf(source.GetType().GetElementType()) * sourceOffset);
                try { this.ConvertCore(ptr, sourceStride, data); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <param name="targetX">Specifies an horizontal position of the target image matrix, from where write output data to.</param>
        /// <param name="targetY">Specifies a vertical position of the target image matrix, from where write output data to.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertToMatrix(Array source, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target, Int32 targetX, Int32 targetY)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            Verify.Argument.IsInRange(0, targetX, target.Width - width, nameof(targetX));
            Verify.Argument.IsInRange(0, targetY, target.Height - height, nameof(targetY));
            using (ImageData data = Lock(target, new Rectangle(targetX, targetY, width, height)))
            {
                GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
                try { this.ConvertCore(handle.AddrOfPinnedObject(), sourceStride, data); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data buffer address.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        public void ConvertToMatrix(IntPtr source, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target)
        {
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            // The matrix is resized first, so its locked data has exactly width by height pixels.
            // ConvertCore derives the size from that data.
            target.Resize(width, height);
            // The locked data is disposed when the conversion finishes or throws, which ends the
            // lock on the matrix.
            using (ImageData data = target.LockData()) { this.ConvertCore(source, sourceStride, data); }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data buffer address.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <param name="targetX">Specifies an horizontal position of the target image matrix, from where write output data to.</param>
        /// <param name="targetY">Specifies a vertical position of the target image matrix, from where write output data to.</param>
        public void ConvertToMatrix(IntPtr source, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target, Int32 targetX, Int32 targetY)
        {
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            Verify.Argument.IsInRange(0, targetX, target.Width - width, nameof(targetX));
            Verify.Argument.IsInRange(0, targetY, target.Height - height, nameof(targetY));
            // Only the checked rectangle is locked, so output lands at (targetX, targetY) inside
            // the existing matrix without resizing it.
            using (ImageData data = target.LockData(new Rectangle(targetX, targetY, width, height))) { this.ConvertCore(source, sourceStride, data); }
        }
        #endregion
    }

    /// <summary>
    /// Provides base color converter from one packed color format to another packed color format.
    /// </summary>
    public abstract class BasePackedToPackedColorConverter : BaseColorConverter, IPackedToPackedColorConverter
    {
        /// <summary>
        /// Inherited classes must override this method to provide actual color conversion algorithm.
        /// </summary>
        /// <param name="source">Pointer to the source data buffer.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="target">Pointer to the target data buffer.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <param name="width">Width of an image.</param>
        /// <param name="height">Height of an image.</param>		
        protected abstract void ConvertCore(IntPtr source, Int32 sourceStride, IntPtr target, Int32 targetStride, Int32 width, Int32 height);

        #region  --  BaseColorConverter  --

        /// <summary>
        /// Initializes a new instance of the BasePackedToPackedColorConverter class.
        /// </summary>
        /// <param name="sourceFormat">Specifies input color data format.</param>
        /// <param name="targetFormat">Specifies output color data format.</param>
        protected BasePackedToPackedColorConverter(ImageDataFormat sourceFormat, ImageDataFormat targetFormat) : base(sourceFormat, targetFormat) { }

        /// <summary>
        /// Inherited classes must override this method to provide actual color conversion algorithm.
        /// </summary>
        /// <param name="source">Source application data.</param>
        /// <param name="target">Target application data.</param>
        protected override void ConvertCore(ImageData source, ImageData target)
        {
            // Width and height come from the source, so the target slice must hold at least as
            // many pixels as the source. Only the first slice of each side is used, since both
            // formats are packed.
            this.ConvertCore(source.Slice0.Pointer, source.Slice0.Stride, target.Slice0.Pointer, target.Slice0.Stride, source.Width, source.Height);
        }
        #endregion

        #region  --  IPackedToPackedColorConverter  --

        /// <summary>
        /// Converts raw data to another raw data.
        /// </summary>
        /// <param name="source">Pointer to the source data buffer.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="target">Pointer to the target data buffer.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <param name="width">Width of an image.</param>
        /// <param name="height">Height of an image.</param>	
        public void Convert(IntPtr source, Int32 sourceStride, IntPtr target, Int32 targetStride, Int32 width, Int32 height)
        {
            // Strides and pointers are not checked. Only negative sizes are rejected before the
            // raw conversion runs.
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            this.ConvertCore(source, sourceStride, target, targetStride, width, height);
        }

        /// <summary>
        /// Converts raw data to another raw data.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="target">Target image data byte array.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        public void Convert(Array source, Int32 sourceStride, Array target, Int32 targetStride, Int32 width, Int32 height)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            // The source is pinned before the target. Each handle has its own finally block, so
            // whichever pin succeeded is released even if the second allocation or the conversion
            // fails.
            GCHandle hSource = GCHandle.Alloc(source, GCHandleType.Pinned);
            try
            {
                // The target array is pinned too, because ConvertCore writes through its address.
                GCHandle hTarget = GCHandle.Alloc(target, GCHandleType.Pinned);
                try { this.ConvertCore(hSource.AddrOfPinnedObject(), sourceStride, hTarget.AddrOfPinnedObject(), targetStride, width, height); }
                finally { if (hTarget.IsAllocated) { hTarget.Free(); } }
            }
            finally { if (hSource.IsAllocated) { hSource.Free(); } }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceOffset">Specifies the element offset of byte array <paramref name="source"/>, from where to start the actual data reading.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="target">Target image data byte array.</param>
        /// <param name="targetOffset">Specifies the element offset of byte array <paramref name="target"/>, from where to start writting of output data.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        public void Convert(Array source, Int32 sourceOffset, Int32 sourceStride, Array target, Int32 targetOffset, Int32 targetStride, Int32 width, Int32 height)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            GCHandle hSource = GCHandle.Alloc(source, GCHandleType.Pinned);
            // The source offset is scaled by the source element size. For a UInt16 array with
            // sourceOffset 8, reading starts 16 bytes in.
            IntPtr ptrSource = IntPtr.Add(hSource.AddrOfPinnedObject(), Marshal.SizeOf(source.GetType().GetElementType()) * sourceOffset);
            try
            {
                GCHandle hTarget = GCHandle.Alloc(target, GCHandleType.Pinned);
                // The target offset is scaled separately by the target's own element size, so the
                // two arrays may have different element types. A byte target with targetOffset 8
                // starts 8 bytes in.
                IntPtr ptrTarget = IntPtr.Add(hTarget.AddrOfPinnedObject(), Marshal.SizeOf(target.GetType().GetElementType()) * targetOffset);
                try { this.ConvertCore(ptrSource, sourceStride, ptrTarget, targetStride, width, height); }
                finally { if (hTarget.IsAllocated) { hTarget.Free(); } }
            }
            finally { if (hSource.IsAllocated) { hSource.Free(); } }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data buffer address.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void Convert(IntPtr source, Int32 sourceStride, ImageData target)
        {
            Verify.Argument.IsNotNull(target, nameof(target));
            // Only the target format is checked, since the raw source has no format to compare.
            Verify.Argument.IsEqualTo(TargetFormat, target.Format, nameof(target));
            // Size is taken from the target ImageData. The raw source must supply that many rows
            // of sourceStride bytes.
            this.ConvertCore(source, sourceStride, target.Slice0.Pointer, target.Slice0.Stride, target.Width, target.Height);
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Output (converted) data.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void Convert(ImageData source, IntPtr target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            // Only the source format is checked, and its size drives the conversion. The raw
            // target must have room for source.Height rows of targetStride bytes.
            Verify.Argument.IsEqualTo(SourceFormat, source.Format, nameof(source));
            // Only the first slice of the source is read, because the source is packed.
            this.ConvertCore(source.Slice0.Pointer, source.Slice0.Stride, target, targetStride, source.Width, source.Height);
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceOffset">Specifies the element offset of byte array <paramref name="source"/>, from where to start the actual data reading.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertToMatrix(Array source, Int32 sourceOffset, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            target.Resize(width, height);
            // A resize to zero width or height leaves nothing to convert, so the lock and the pin
            // are skipped.
            if (target.IsEmpty) { return; }
            using (ImageData data = target.LockData())
            {
                GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
                IntPtr ptr = IntPtr.Add(handle.AddrOfPinnedObject(), Marshal.SizeOf(source.GetType().GetElementType()) * sourceOffset);
                // The width and height arguments are passed directly. They equal the locked data's
                // size only because the matrix was resized to them just above.
                try { this.ConvertCore(ptr, sourceStride, data.Slice0.Pointer, data.Slice0.Stride, width, height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertToMatrix(Array source, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            target.Resize(width, height);
            if (target.IsEmpty) { return; }
            using (ImageData data = target.LockData())
            {
                GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
                // The array is read from its first element. The stride alone decides where each
                // following row starts.
                try { this.ConvertCore(handle.AddrOfPinnedObject(), sourceStride, data.Slice0.Pointer, data.Slice0.Stride, width, height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }

            }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceOffset">Specifies the element offset of byte array <paramref name="source"/>, from where to start the actual data reading.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <param name="targetX">Specifies an horizontal position of the target image matrix, from where write output data to.</param>
        /// <param name="targetY">Specifies a vertical position of the target image matrix, from where write output data to.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertToMatrix(Array source, Int32 sourceOffset, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target, Int32 targetX, Int32 targetY)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            // The region must fit inside the existing matrix. With a 64-wide matrix and a 16-wide
            // region, targetX may go up to 48.
            Verify.Argument.IsInRange(0, targetX, target.Width - width, nameof(targetX));
            Verify.Argument.IsInRange(0, targetY, target.Height - height, nameof(targetY));
            // The target region is locked through Lock rather than LockData. The rectangle passed
            // matches the range checks above.
            using (ImageData data = Lock(target, new Rectangle(targetX, targetY, width, height)))
            {
                GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
                IntPtr ptr = IntPtr.Add(handle.AddrOfPinnedObject(), Marshal.SizeOf(source.GetType().GetElementType()) * sourceOffset);
                // The target pointer and stride come from the locked sub-region. Row steps
                // therefore follow the whole matrix's layout while writing starts at the region's
                // corner.
                try { this.ConvertCore(ptr, sourceStride, data.Slice0.Pointer, data.Slice0.Stride, width, height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data byte array.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <param name="targetX">Specifies an horizontal position of the target image matrix, from where write output data to.</param>
        /// <param name="targetY">Specifies a vertical position of the target image matrix, from where write output data to.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="target"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertToMatrix(Array source, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target, Int32 targetX, Int32 targetY)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            Verify.Argument.IsInRange(0, targetX, target.Width - width, nameof(targetX));
            Verify.Argument.IsInRange(0, targetY, target.Height - height, nameof(targetY));
            using (ImageData data = Lock(target, new Rectangle(targetX, targetY, width, height)))
            {
                GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
                // The region's size is passed as width and height, matching the rectangle that was
                // locked.
                try { this.ConvertCore(handle.AddrOfPinnedObject(), sourceStride, data.Slice0.Pointer, data.Slice0.Stride, width, height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data buffer address.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        public void ConvertToMatrix(IntPtr source, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target)
        {
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            target.Resize(width, height);
            // A zero-sized result returns before locking, so ConvertCore is never called with an
            // empty target.
            if (target.IsEmpty) { return; }
            // The target pointer comes from the locked matrix, and the source is read from its raw
            // start with no offset.
            using (ImageData data = target.LockData()) { this.ConvertCore(source, sourceStride, data.Slice0.Pointer, data.Slice0.Stride, width, height); }
        }

        /// <summary>
        /// Converts image byte data to the specified image matrix.
        /// </summary>
        /// <param name="source">Input image data buffer address.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="width">Specifies output image data width.</param>
        /// <param name="height">Specifies output image data height.</param>
        /// <param name="target">Output (converted) data.</param>
        /// <param name="targetX">Specifies an horizontal position of the target image matrix, from where write output data to.</param>
        /// <param name="targetY">Specifies a vertical position of the target image matrix, from where write output data to.</param>
        public void ConvertToMatrix(IntPtr source, Int32 sourceStride, Int32 width, Int32 height, IImageMatrix target, Int32 targetX, Int32 targetY)
        {
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            Verify.Argument.IsInRange(0, targetX, target.Width - width, nameof(targetX));
            Verify.Argument.IsInRange(0, targetY, target.Height - height, nameof(targetY));
            // The matrix keeps its size. Only the checked rectangle is written.
            using (ImageData data = Lock(target, new Rectangle(targetX, targetY, width, height))) { this.ConvertCore(source, sourceStride, data.Slice0.Pointer, data.Slice0.Stride, width, height); }
        }
        #endregion

        #region  --  IToPackedColorConverter  --

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="target">Points to the start of the output data buffer.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, IntPtr target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            // The matrix must be in this converter's input format, because its first slice is read
            // as that packed layout.
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            // The whole matrix is converted, and its size decides how many rows are written to the
            // raw target buffer.
            using (ImageData data = source.LockData()) { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, target, targetStride, data.Width, data.Height); }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="target">Array of bytes to write an output data to.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Array target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            // Format is checked before locking, so a mismatched matrix is rejected without taking
            // a lock.
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            using (ImageData data = source.LockData())
            {
                GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
                // The target array receives data.Height rows of targetStride bytes from its first
                // element onward.
                try { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, handle.AddrOfPinnedObject(), targetStride, data.Width, data.Height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="target">Array of bytes to write an output data to.</param>
        /// <param name="targetOffset">Specifies the element offset of byte array <paramref name="target"/>, from where to start writting of output data.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Array target, Int32 targetOffset, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            using (ImageData data = source.LockData())
            {
                GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
                // The target offset counts elements of the target array. For an Int32 array with
                // targetOffset 4, writing starts 16 bytes in.
                IntPtr ptr = IntPtr.Add(handle.AddrOfPinnedObject(), Marshal.SizeOf(target.GetType().GetElementType()) * targetOffset);
                try { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, ptr, targetStride, data.Width, data.Height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="srcRect">Rectangle to modify.</param>
        /// <param name="target">Points to the start of the output data buffer.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format or <paramref name="srcRect"> is invalid, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, IntPtr target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            // The rectangle must lie fully inside the matrix: no negative origin, and Right and
            // Bottom no greater than Width and Height. A rectangle at X 90 with width 20 on a
            // 100-wide matrix is rejected because its Right is 110.
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, nameof(srcRect));
            // Only the rectangle is locked, so the output holds srcRect's size and rows of the
            // sub-region are stepped with the matrix's stride.
            using (ImageData data = source.LockData(srcRect)) { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, target, targetStride, data.Width, data.Height); }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="srcRect">Rectangle to modify.</param>
        /// <param name="target">Array of bytes to write an output data to.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format or <paramref name="srcRect"> is invalid, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, Array target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, nameof(srcRect));
            // The rectangle was range-checked above, so Lock receives an in-bounds region.
            using (ImageData data = Lock(source, srcRect))
            {
                GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
                // Output size follows the locked region, not the whole matrix.
                try { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, handle.AddrOfPinnedObject(), targetStride, data.Width, data.Height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="srcRect">Rectangle to modify.</param>
        /// <param name="target">Array of bytes to write an output data to.</param>
        /// <param name="targetOffset">Specifies the element offset of byte array <paramref name="target"/>, from where to start writting of output data.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format or <paramref name="srcRect"> is invalid, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, Array target, Int32 targetOffset, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, nameof(srcRect));
            using (ImageData data = Lock(source, srcRect))
            {
                GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
                // The element offset is scaled by the target's element size before writing begins.
                IntPtr ptr = IntPtr.Add(handle.AddrOfPinnedObject(), Marshal.SizeOf(target.GetType().GetElementType()) * targetOffset);
                // Output is written starting at the offset position, for as many rows as the
                // locked region is high.
                try { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, ptr, targetStride, data.Width, data.Height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }
        #endregion
    }

    /// <summary>
    /// Provides base color converter from one packed color format to one planar color format.
    /// </summary>
    public abstract class BasePackedToPlanarColorConverter : BaseColorConverter, IPackedToPlanarColorConverter
    {
        /// <summary>
        /// Inherited classes must override this method to provide actual color conversion algorithm.
        /// </summary>
        /// <param name="source">Points to the start of the source data buffer.</param>
        /// <param name="sourceStride">The row byte length of the source buffer.</param>
        /// <param name="y">Points to the start of the target Y buffer (first buffer).</param>
        /// <param name="ystride">The row byte length of the target Y buffer (first buffer).</param>
        /// <param name="u">Points to the start of the target U buffer (second buffer).</param>
        /// <param name="ustride">The row byte length of the target U buffer (second buffer).</param>
        /// <param name="v">Points to the start of the target V buffer (third buffer).</param>
        /// <param name="vstride">The row byte length of the target V buffer (third buffer).</param>
        /// <param name="width">Width of an image.</param>
        /// <param name="height">Height of an image.</param>		
        protected abstract void ConvertCore(IntPtr source, Int32 sourceStride, IntPtr y, Int32 ystride, IntPtr u, Int32 ustride, IntPtr v, Int32 vstride, Int32 width, Int32 height);

        #region  --  BaseColorConverter  --
        /// <summary>
        /// Initializes a new instance of the BasePackedToPlanarColorConverter class.
        /// </summary>
        /// <param name="sourceFormat">Specifies input color data format.</param>
        /// <param name="targetFormat">Specifies output color data format.</param>
        protected BasePackedToPlanarColorConverter(ImageDataFormat sourceFormat, ImageDataFormat targetFormat) : base(sourceFormat, targetFormat) { Verify.Argument.IsTrue(targetFormat.FormatType == ImageDataFormatType.Planar, nameof(targetFormat), "Planar format required."); }

        /// <summary>
        /// Inherited classes must override this method to provide actual color conversion algorithm.
        /// </summary>
        /// <param name="source">Source application data.</param>
        /// <param name="target">Target application data.</param>
        protected override void ConvertCore(ImageData source, ImageData target)
        {
            // Slices 0, 1 and 2 of the target are passed as the Y, U and V planes in that order,
            // each with its own stride, so planes may differ in row length. The size comes from
            // the source.
            this.ConvertCore(source.Slice0.Pointer, source.Slice0.Stride, target.Slice0.Pointer, target.Slice0.Stride, target.Slice1.Pointer, target.Slice1.Stride, target.Slice2.Pointer, target.Slice2.Stride, source.Width, source.Height);
        }
        #endregion
    }

    /// <summary>
    /// Provides base color converter from one planar color format to one packed color format.
    /// </summary>
    public abstract class BasePlanarToPackedColorConverter : BaseColorConverter, IPlanarToPackedColorConverter
    {
        /// <summary>
        /// Inherited classes must override this method to provide actual color conversion algorithm.
        /// </summary>
        /// <param name="y">Points to the start of the source Y buffer (first buffer).</param>
        /// <param name="ystride">The row byte length of the source Y buffer (first buffer).</param>
        /// <param name="u">Points to the start of the source U buffer (second buffer).</param>
        /// <param name="ustride">The row byte length of the source U buffer (second buffer).</param>
        /// <param name="v">Points to the start of the source V buffer (third buffer).</param>
        /// <param name="vstride">The row byte length of the source V buffer (third buffer).</param>
        /// <param name="target">Points to the start of the target data buffer.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <param name="width">Width of an image.</param>
        /// <param name="height">Height of an image.</param>	
        protected abstract void ConvertCore(IntPtr y, Int32 ystride, IntPtr u, Int32 ustride, IntPtr v, Int32 vstride, IntPtr target, Int32 targetStride, Int32 width, Int32 height);

        #region  --  BaseColorConverter  --
        /// <summary>
        /// Initializes a new instance of the BasePlanarToPackedColorConverter class.
        /// </summary>
        /// <param name="sourceFormat">Specifies input color data format.</param>
        /// <param name="targetFormat">Specifies output color data format.</param>
        protected BasePlanarToPackedColorConverter(ImageDataFormat sourceFormat, ImageDataFormat targetFormat) : base(sourceFormat, targetFormat) { Verify.Argument.IsTrue(sourceFormat.FormatType == ImageDataFormatType.Planar, nameof(sourceFormat), "Planar format required."); }

        /// <summary>
        /// Inherited classes must override this method to provide actual color conversion algorithm.
        /// </summary>
        /// <param name="source">Source application data.</param>
        /// <param name="target">Target application data.</param>
        protected override void ConvertCore(ImageData source, ImageData target)
        {
            // Source slices 0, 1 and 2 are read as the Y, U and V planes in that order, and only
            // the first target slice is written, since the target is packed.
            this.ConvertCore(source.Slice0.Pointer, source.Slice0.Stride, source.Slice1.Pointer, source.Slice1.Stride, source.Slice2.Pointer, source.Slice2.Stride, target.Slice0.Pointer, target.Slice0.Stride, source.Width, source.Height);
        }
        #endregion

        #region  --  IPlanarToPackedColorConverter  --
        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="target">Pointer to the target data buffer.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format, it throws an exception.</paramref></exception>
        public void Convert(ImageData source, IntPtr target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            // The source must match the converter's planar input format so that its three slices
            // hold the expected planes.
            Verify.Argument.IsEqualTo(SourceFormat, source.Format, nameof(source));
            // The raw target must have room for source.Height rows of targetStride bytes.
            this.ConvertCore(source.Slice0.Pointer, source.Slice0.Stride, source.Slice1.Pointer, source.Slice1.Stride, source.Slice2.Pointer, source.Slice2.Stride, target, targetStride, source.Width, source.Height);
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="target">Points to the start of the output data buffer.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, IntPtr target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            // The format is checked before the lock, so a mismatched matrix is not locked.
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            using (ImageData data = source.LockData())
            {
                // The size is read from the matrix itself. Because the whole matrix is locked,
                // this is the same size as the locked data.
                this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, data.Slice1.Pointer, data.Slice1.Stride, data.Slice2.Pointer, data.Slice2.Stride, target, targetStride, source.Width, source.Height);
            }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="target">Array of bytes to write an output data to.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Array target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            using (ImageData data = source.LockData())
            {
                GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
                // The pinned array receives the packed output from its first element. Each row
                // starts targetStride bytes after the previous one.
                try { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, data.Slice1.Pointer, data.Slice1.Stride, data.Slice2.Pointer, data.Slice2.Stride, handle.AddrOfPinnedObject(), targetStride, source.Width, source.Height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="target">Array of bytes to write an output data to.</param>
        /// <param name="targetOffset">Specifies the element offset of byte array <paramref name="target"/>, from where to start writting of output data.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Array target, Int32 targetOffset, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            using (ImageData data = source.LockData())
            {
                GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
                // The offset is scaled by the target element size. For a byte array with
                // targetOffset 100, writing starts 100 bytes in.
                IntPtr ptr = IntPtr.Add(handle.AddrOfPinnedObject(), Marshal.SizeOf(target.GetType().GetElementType()) * targetOffset);
                try { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, data.Slice1.Pointer, data.Slice1.Stride, data.Slice2.Pointer, data.Slice2.Stride, ptr, targetStride, source.Width, source.Height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="srcRect">Rectangle to modify.</param>
        /// <param name="target">Points to the start of the output data buffer.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format or <paramref name="srcRect"> is invalid, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, IntPtr target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            // The rectangle must lie inside the matrix. X and Y must not be negative, and Right
            // and Bottom must not exceed Width and Height.
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, nameof(srcRect));
            using (ImageData data = Lock(source, srcRect))
            {
                // All three planes are read from the locked region, and the output size follows
                // that region.
                this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, data.Slice1.Pointer, data.Slice1.Stride, data.Slice2.Pointer, data.Slice2.Stride, target, targetStride, data.Width, data.Height);
            }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="srcRect">Rectangle to modify.</param>
        /// <param name="target">Array of bytes to write an output data to.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format or <paramref name="srcRect"> is invalid, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, Array target, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            // The same in-bounds rule for srcRect applies before the region is locked and the
            // array is pinned.
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, nameof(srcRect));
            using (ImageData data = Lock(source, srcRect))
            {
                GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
                // The array is pinned only for the conversion call and released in the finally
                // block.
                try { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, data.Slice1.Pointer, data.Slice1.Stride, data.Slice2.Pointer, data.Slice2.Stride, handle.AddrOfPinnedObject(), targetStride, data.Width, data.Height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }

        /// <summary>
        /// Converts specified matrix data to this packed raw data.
        /// </summary>
        /// <param name="source">Image data to convert.</param>
        /// <param name="srcRect">Rectangle to modify.</param>
        /// <param name="target">Array of bytes to write an output data to.</param>
        /// <param name="targetOffset">Specifies the element offset of byte array <paramref name="target"/>, from where to start writting of output data.</param>
        /// <param name="targetStride">The row byte length of the target buffer.</param>
        /// <exception cref="Dalledor.VerifyException">When <paramref name="source"> is not of desired format or <paramref name="srcRect"> is invalid, it throws an exception.</paramref></exception>
        public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, Array target, Int32 targetOffset, Int32 targetStride)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, nameof(srcRect));
            using (ImageData data = Lock(source, srcRect))
            {
                GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
                // The target offset is applied in elements of the target array before the packed
                // output is written.
                IntPtr ptr = IntPtr.Add(handle.AddrOfPinnedObject(), Marshal.SizeOf(target.GetType().GetElementType()) * targetOffset);
                // The output holds the region's width and height, starting at the offset position
                // in the pinned array.
                try { this.ConvertCore(data.Slice0.Pointer, data.Slice0.Stride, data.Slice1.Pointer, data.Slice1.Stride, data.Slice2.Pointer, data.Slice2.Stride, ptr, targetStride, data.Width, data.Height); }
                finally { if (handle.IsAllocated) { handle.Free(); } }
            }
        }
        #endregion
    }
}
