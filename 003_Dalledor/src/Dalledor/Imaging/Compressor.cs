using System;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Rectangle = Dalledor.Primitives.Rectangle;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Implements the classic <see cref="IPackedCompressor"/> that does the compression and color conversion at ones.
    /// </summary>
    internal sealed class Compressor : BaseFromPackedColorConverter, IPackedCompressor
    {
        /// <summary>
        /// The underlying image compression method delegate.
        /// </summary>
        private readonly UnsafeCompressDelegate _compressDelegate;

        /// <summary>
        /// Creates a new compressor instance.
        /// </summary>
        /// <param name="sourceFormat">The source image data format of this compressor.</param>
        /// <param name="targetFormat">The target image data format of this compressor.</param>
        /// <param name="compressDelegate">The underlying image compression method delegate.</param>
        public Compressor(ImageDataFormat sourceFormat, ImageDataFormat targetFormat, UnsafeCompressDelegate compressDelegate)
            : base(sourceFormat, targetFormat)
        {
            // The delegate is checked once here, so the ConvertCore methods can call it without a
            // null check.
            if(compressDelegate == null) throw new ArgumentNullException("compressDelegate");

            _compressDelegate = compressDelegate;
        }

        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the <paramref name="source"/> image data to <paramref name="target"/> image data.
        /// </summary>
        /// <param name="source">The source image data.</param>
        /// <param name="target">The target compressed image data.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.-or- <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong <paramref name="source"/> or <paramref name="target"/> data format.</exception>
        unsafe protected void ConvertCore(ImageData source, ImageData target, CompressionParameters cparams)
        {
            // These asserts run only in debug builds. The public Convert and ConvertMatrix methods
            // check for null before they get here.
            Debug.Assert(source != null);
            Debug.Assert(target != null);
            
            // The delegate gets a raw pointer to the first scan line and reads rows stride bytes
            // apart. The source must stay locked until this call returns, which the ConvertMatrix
            // overloads ensure by unlocking only in their finally blocks.
            _compressDelegate((byte*)source.Scan0.ToPointer(), source.Stride, target, cparams);
        }
        /// <summary>
        /// Performs a compression and conversion from the <paramref name="source"/> image data to <paramref name="target"/> image data.
        /// </summary>
        /// <param name="source">The source image data.</param>
        /// <param name="target">The target compressed image data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.-or- <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong <paramref name="source"/> or <paramref name="target"/> data format.</exception>
        unsafe protected override void ConvertCore(ImageData source, ImageData target)
        {
            // As above, the null checks happen in the public callers, and these asserts only catch
            // internal misuse in debug builds.
            Debug.Assert(source != null);
            Debug.Assert(target != null);

            // The overloads without parameters pass null compression parameters, so the delegate
            // must accept null as a valid value here.
            _compressDelegate((byte*)source.Scan0.ToPointer(), source.Stride, target, null);
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the source memory to target image data
        /// <paramref name="sourceStride"/>.
        /// </summary>
        /// <param name="source">The pointer to the source image data.</param>
        /// <param name="sourceStride">The stride of the source image data.</param>
        /// <param name="target">The target image data.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
        unsafe protected void ConvertCore(IntPtr source, int sourceStride, ImageData target, CompressionParameters cparams)
        {
            // The source pointer is not checked here or in the public caller. Only the target
            // reference is asserted.
            Debug.Assert(target != null);
            
            _compressDelegate((byte*)source.ToPointer(), sourceStride, target, cparams);
        }
        /// <summary>
        /// Performs a compression and conversion from the source memory to target image data
        /// <paramref name="sourceStride"/>.
        /// </summary>
        /// <param name="source">The pointer to the source image data.</param>
        /// <param name="sourceStride">The stride of the source image data.</param>
        /// <param name="target">The target image data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
        unsafe protected override void ConvertCore(IntPtr source, int sourceStride, ImageData target)
        {
            Debug.Assert(target != null);

            _compressDelegate((byte*)source.ToPointer(), sourceStride, target, null);
        }

        /// <summary>
        /// Performs a compression and conversion from the source memory to target image data.
        /// </summary>
        /// <param name="source">The pointer to the source image data.</param>
        /// <param name="sourceStride">The stride of the source image data.</param>
        /// <param name="target">The target image data.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong <paramref name="target"/> data format.</exception>
        public void Convert(IntPtr source, int sourceStride, ImageData target, CompressionParameters cparams)
        {
            if(target == null) throw new ArgumentNullException("target");
            // Only the target format can be checked because a raw pointer carries no format. The
            // caller must make sure the memory at source, read with sourceStride, matches
            // SourceFormat.
            if(target.Format != TargetFormat) throw new ArgumentException(string.Format("Invalid target data format ({0}, expected {1}).", target.Format, TargetFormat), "target");

            ConvertCore(source, sourceStride, target, cparams);
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from <paramref name="source"/> image data to <paramref name="target"/> image data.
        /// </summary>
        /// <param name="source">The source image data.</param>
        /// <param name="target">The target image data.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.-or- <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong <paramref name="source"/> or <paramref name="target"/> data format.</exception>
        public void Convert(ImageData source, ImageData target, CompressionParameters cparams)
        {
            // Null checks come before the format checks because the format checks read properties
            // of both arguments.
            if(source == null) throw new ArgumentNullException("source");
            if(target == null) throw new ArgumentNullException("target");
            if(source.Format != SourceFormat) throw new ArgumentException(string.Format("Wrong source data format ({0}, expected {1}).", source.Format, SourceFormat));
            if(target.Format != TargetFormat) throw new ArgumentException(string.Format("Wrong target data format ({0}, expected {1}).", target.Format, TargetFormat));

            ConvertCore(source, target, cparams);
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the <paramref name="source"/> image matrix to <paramref name="target"/> image matrix
        /// with conversion from <paramref name="srcRect"/> starting from <paramref name="targetX"/> and <paramref name="targetY"/>.
        /// </summary>
        /// <param name="source">The source image matrix.</param>
        /// <param name="srcRect">The source image rect.</param>
        /// <param name="target">The target image matrix.</param>
        /// <param name="targetX">The X-coordinate of the output image left pixel position.</param>
        /// <param name="targetY">The Y-coordinate of the output image upper pixel position.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.-or- <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong <paramref name="source"/> or <paramref name="target"/> data format.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="srcRect"/> is out of the source image bounds.-or- The target image bounds is too small for the current image
        /// with conversion applied.</exception>
        public void ConvertMatrix(IImageMatrix source, Rectangle srcRect, IImageMatrix target, int targetX, int targetY, CompressionParameters cparams)
        {
            // The argument checks leave both matrices untouched when any of them fails, because
            // nothing is locked before they all pass.
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (source.DataFormat != SourceFormat) throw new ArgumentException(string.Format("Invalid source matrix data format ({0}, expected {1}).", source.DataFormat, SourceFormat), "source");
            if (target.DataFormat != TargetFormat) throw new ArgumentException(string.Format("Invalid target matrix data format ({0}, expected {1}).", target.DataFormat, TargetFormat), "target");
            // Right is X + Width and Bottom is Y + Height. For example, a 100x50 rectangle at (20,
            // 10) needs a source of at least 120x60.
            if (!(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height)) throw new ArgumentOutOfRangeException("srcRect");
            // The rectangle is copied 1:1, so the target needs room for its width past targetX. A
            // 100-wide rectangle at targetX 30 needs a target at least 130 pixels wide.
            if (!(targetX >= 0 && (srcRect.Width + targetX) <= target.Width)) throw new ArgumentOutOfRangeException("targetX");
            // This is the vertical counterpart of the check above. A 50-high rectangle at targetY
            // 10 needs a target at least 60 rows high.
            if (!(targetY >= 0 && (srcRect.Height + targetY) <= target.Height)) throw new ArgumentOutOfRangeException("targetY");

            // When the rectangle has the source's full size, the bounds check above has already
            // forced X and Y to zero, so the whole matrix is locked without a rectangle. For
            // example, with a 640x480 source and a 640-wide rectangle, Right <= 640 leaves X = 0
            // as the only option.
            ImageData srcScan = srcRect.Width == source.Width && srcRect.Height == source.Height ? source.LockData() : source.LockData(srcRect);
            try
            {
                // The target is locked whole only when the offset is zero and the sizes match
                // exactly. Any other case locks just the sub-rectangle at (targetX, targetY) the
                // size of srcRect, so the compressor never sees target pixels outside that area.
                ImageData targetScan = targetX == 0 && targetY == 0 && srcRect.Width == target.Width && srcRect.Height == target.Height ?
                    target.LockData() : target.LockData(new Rectangle(targetX, targetY, srcRect.Width, srcRect.Height));
                try
                {
                    ConvertCore(srcScan, targetScan, cparams);
                }
                finally
                {
                    // The target is locked inside the source's try block, so the source is
                    // unlocked even when locking the target throws. Unlocking runs in the reverse
                    // order of locking.
                    target.UnlockData(targetScan);
                }
            }
            finally
            {
                // Every path out of the method, including exceptions from the delegate, returns
                // the source lock taken above.
                source.UnlockData(srcScan);
            }
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the whole <paramref name="source"/> image matrix to
        /// <paramref name="target"/> image matrix starting from <paramref name="targetX"/> and <paramref name="targetY"/>.
        /// </summary>
        /// <param name="source">The source image matrix.</param>
        /// <param name="target">The target image matrix.</param>
        /// <param name="targetX">The X-coordinate of the output image left pixel position.</param>
        /// <param name="targetY">The Y-coordinate of the output image upper pixel position.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.-or- <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong <paramref name="source"/> or <paramref name="target"/> data format.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The target image bounds is too small for the current image with conversion applied.</exception>
        public void ConvertMatrix(IImageMatrix source, IImageMatrix target, int targetX, int targetY, CompressionParameters cparams)
        {
            // The argument checks come before any locking, so a failed check leaves both matrices
            // unlocked.
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (source.DataFormat != SourceFormat) throw new ArgumentException(string.Format("Invalid source matrix data format ({0}, expected {1}).", source.DataFormat, SourceFormat), "source");
            if (target.DataFormat != TargetFormat) throw new ArgumentException(string.Format("Invalid target matrix data format ({0}, expected {1}).", target.DataFormat, TargetFormat), "target");
            // The whole source is placed at (targetX, targetY). A 320x240 source at (10, 20) needs
            // a target of at least 330x260.
            if (!(targetX >= 0 && (targetX + source.Width) <= target.Width)) throw new ArgumentOutOfRangeException("targetX");
            if (!(targetY >= 0 && (targetY + source.Height) <= target.Height)) throw new ArgumentOutOfRangeException("targetY");

            ImageData srcScan = source.LockData();
            try
            {
                // The target region always has the source's full size at the given offset, since
                // the whole source is compressed.
                ImageData targetScan = target.LockData(new Rectangle(targetX, targetY, source.Width, source.Height));
                try
                {
                    ConvertCore(srcScan, targetScan, cparams);
                }
                finally
                {
                    target.UnlockData(targetScan);
                }
            }
            finally
            {
                source.UnlockData(srcScan);
            }
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the <paramref name="source"/> image matrix
        /// with conversion from <paramref name="srcRect"/> to <paramref name="target"/> image matrix. Target matrix will be resized to
        /// fit the source rectangle.
        /// </summary>
        /// <param name="source">The source image matrix.</param>
        /// <param name="srcRect">The source image rect.</param>
        /// <param name="target">The target image matrix.</param>
        /// <param name="cparams">The compression parameters.</param>
        public void ConvertMatrix(IImageMatrix source, Rectangle srcRect, IImageMatrix target, CompressionParameters cparams)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (source.DataFormat != SourceFormat) throw new ArgumentException(string.Format("Invalid source matrix data format ({0}, expected {1}).", source.DataFormat, SourceFormat), "source");
            if (target.DataFormat != TargetFormat) throw new ArgumentException(string.Format("Invalid target matrix data format ({0}, expected {1}).", target.DataFormat, TargetFormat), "target");
            if (!(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height)) throw new ArgumentOutOfRangeException("srcRect");

            // Bounds are checked before resizing, so an out-of-range rectangle leaves the target
            // untouched.
            target.Resize(srcRect.Width, srcRect.Height);
            // Resize runs before this return so the target always ends up with the rectangle's
            // size, even when nothing is compressed. Rectangle.IsEmpty is true only when X, Y,
            // Width and Height are all zero, so only that case skips the lock and the compression.
            if (srcRect.IsEmpty) return;

            // This mirrors the full-size shortcut above. After the bounds check, equal size
            // implies the rectangle starts at (0, 0).
            ImageData srcScan = srcRect.Width == source.Width && srcRect.Height == source.Height ? source.LockData() : source.LockData(srcRect);
            try
            {
                // The target was just resized to the rectangle's size, so locking it whole gives
                // an area of exactly srcRect's width and height.
                ImageData targetScan = target.LockData();
                try
                {
                    ConvertCore(srcScan, targetScan, cparams);
                }
                finally
                {
                    target.UnlockData(targetScan);
                }
            }
            finally
            {
                source.UnlockData(srcScan);
            }
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the whole <paramref name="source"/> image matrix to
        /// <paramref name="target"/> matrix. Target matrix will be resized to
        /// fit the source one.
        /// </summary>
        /// <param name="source">The source image matrix.</param>
        /// <param name="target">The target image matrix.</param>
        /// <param name="cparams">The compression parameters.</param>
        public void ConvertMatrix(IImageMatrix source, IImageMatrix target, CompressionParameters cparams)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (source.DataFormat != SourceFormat) throw new ArgumentException(string.Format("Invalid source matrix data format ({0}, expected {1}).", source.DataFormat, SourceFormat), "source");
            if (target.DataFormat != TargetFormat) throw new ArgumentException(string.Format("Invalid target matrix data format ({0}, expected {1}).", target.DataFormat, TargetFormat), "target");

            target.Resize(source.Width, source.Height);
            // The target is resized to the source size before this check, so an empty source still
            // leaves the target at the matching size.
            if (source.IsEmpty) return;

            // At this point source and target have the same size, so both are locked whole.
            ImageData srcScan = source.LockData();
            try
            {
                ImageData targetScan = target.LockData();
                try
                {
                    ConvertCore(srcScan, targetScan, cparams);
                }
                finally
                {
                    target.UnlockData(targetScan);
                }
            }
            finally
            {
                source.UnlockData(srcScan);
            }
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the <paramref name="source"/> memory with <paramref name="sourceStride"/> and
        /// <paramref name="width"/> and <paramref name="height"/> to the <paramref name="target"/> image matrix from the left and upper corner defined by
        /// <paramref name="targetX"/> and <paramref name="targetY"/>.
        /// </summary>
        /// <param name="source">Pointer to the source image matrix.</param>
        /// <param name="sourceStride">The source image stride.</param>
        /// <param name="width">The source image width.</param>
        /// <param name="height">The source image height.</param>
        /// <param name="target">The target image matrix.</param>
        /// <param name="targetX">The X-coordinate of the output image left pixel position.</param>
        /// <param name="targetY">The Y-coordinate of the output image upper pixel position.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is less than zero.-or- <paramref name="height"/> is less than zero.-or- The target image bounds is too small for the current image
        /// with conversion applied.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong  <paramref name="target"/> data format.</exception>
        public void ConvertToMatrix(IntPtr source, int sourceStride, int width, int height, IImageMatrix target, int targetX, int targetY, CompressionParameters cparams)
        {
            // Negative sizes are rejected before target is touched, so a bad size never reaches
            // Resize or LockData.
            if (width < 0) throw new ArgumentOutOfRangeException("width");
            if (height < 0) throw new ArgumentOutOfRangeException("height");
            // The target is checked after the sizes, and the raw source pointer is never checked.
            if (target == null) throw new ArgumentNullException("target");
            if (target.DataFormat != TargetFormat) throw new ArgumentException(string.Format("Invalid target matrix data format ({0}, expected {1}).", target.DataFormat, TargetFormat), "target");
            // The width and height arguments stand in for the source size, which a raw pointer
            // cannot give. They were checked to be non-negative above, so these sums only grow
            // from targetX and targetY.
            if (!(targetX >= 0 && (width + targetX) <= target.Width)) throw new ArgumentOutOfRangeException("targetX");
            if (!(targetY >= 0 && (height + targetY ) <= target.Height)) throw new ArgumentOutOfRangeException("targetY");

            // Only the width-by-height area at (targetX, targetY) is exposed to the compressor.
            // Source rows are read from the pointer with sourceStride.
            ImageData targetScan = target.LockData(new Rectangle(targetX, targetY, width, height));
            try
            {
                ConvertCore(source, sourceStride, targetScan, cparams);
            }
            finally
            {
                target.UnlockData(targetScan);
            }
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the <paramref name="source"/> memory with <paramref name="sourceStride"/> and
        /// <paramref name="width"/> and <paramref name="height"/> to the <paramref name="target"/> image matrix by resizing one to fit the source pointer and
        /// <paramref name="width"/> and <paramref name="height"/> arguments.
        /// </summary>
        /// <param name="source">Pointer to the source image matrix.</param>
        /// <param name="sourceStride">The source image stride.</param>
        /// <param name="width">The source image width.</param>
        /// <param name="height">The source image height.</param>
        /// <param name="target">The target image matrix.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is less than zero.-or- <paramref name="height"/> is less than zero.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong  <paramref name="target"/> data format.</exception>
        public void ConvertToMatrix(IntPtr source, int sourceStride, int width, int height, IImageMatrix target, CompressionParameters cparams)
        {
            // These checks run before Resize, so a negative size leaves the target unchanged.
            if (width < 0) throw new ArgumentOutOfRangeException("width");
            if (height < 0) throw new ArgumentOutOfRangeException("height");
            if (target == null) throw new ArgumentNullException("target");
            if (target.DataFormat != TargetFormat) throw new ArgumentException(string.Format("Invalid target matrix data format ({0}, expected {1}).", target.DataFormat, TargetFormat), "target");

            // The target takes the size given by width and height. Its previous contents and size
            // are not kept.
            target.Resize(width, height);
            // The check runs after Resize, so it reflects the requested width and height rather
            // than the target's earlier size. An empty result skips locking and compression.
            if (target.IsEmpty) return;
            
            ImageData targetScan = target.LockData();
            try
            {
                ConvertCore(source, sourceStride, targetScan, cparams);
            }
            finally
            {
                target.UnlockData(targetScan);
            }
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the whole <paramref name="source"/> image data to the <paramref name="target"/> image matrix
        /// starting from <paramref name="targetX"/> and <paramref name="targetY"/>.
        /// </summary>
        /// <param name="source">The source image data.</param>
        /// <param name="target">The target image matrix.</param>
        /// <param name="targetX">The X-coordinate of the output image left pixel position.</param>
        /// <param name="targetY">The Y-coordinate of the output image upper pixel position.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.-or- <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The target image bounds is too small for the current image
        /// with conversion applied.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong  <paramref name="source"/> or <paramref name="target"/> data format.</exception>
        public void ConvertToMatrix(ImageData source, IImageMatrix target, int targetX, int targetY, CompressionParameters cparams)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (source.Format != SourceFormat) throw new ArgumentException(string.Format("Invalid source data format ({0}, expected {1}).", source.Format, SourceFormat), "source");
            if (target.DataFormat != TargetFormat) throw new ArgumentException(string.Format("Invalid target matrix data format ({0}, expected {1}).", target.DataFormat, TargetFormat), "target");
            // The check uses the source ImageData's own size, since it is compressed whole into
            // the target at the offset.
            if (!(targetX >= 0 && (source.Width + targetX) <= target.Width)) throw new ArgumentOutOfRangeException("targetX");
            if (!(targetY >= 0 && (source.Height + targetY) <= target.Height)) throw new ArgumentOutOfRangeException("targetY");
            
            // The source ImageData is passed as it is, with no locking. Only the target region the
            // size of the source is locked.
            ImageData targetScan = target.LockData(new Rectangle(targetX, targetY, source.Width, source.Height));
            try
            {
                ConvertCore(source, targetScan, cparams);
            }
            finally
            {
                target.UnlockData(targetScan);
            }
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the whole <paramref name="source"/> image data to the <paramref name="target"/> image matrix
        /// resizing the matrix to fit the source image size.
        /// </summary>
        /// <param name="source">The source image data.</param>
        /// <param name="target">The target image matrix.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.-or- <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong  <paramref name="source"/> or <paramref name="target"/> data format.</exception>
        public void ConvertToMatrix(ImageData source, IImageMatrix target, CompressionParameters cparams)
        {
            // A null or wrong-format argument throws before the target is resized.
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (source.Format != SourceFormat) throw new ArgumentException(string.Format("Invalid source data format ({0}, expected {1}).", source.Format, SourceFormat), "source");
            if (target.DataFormat != TargetFormat) throw new ArgumentException(string.Format("Invalid target matrix data format ({0}, expected {1}).", target.DataFormat, TargetFormat), "target");
            
            // The target is resized before it is locked, so the lock covers the new size and
            // matches the source's width and height.
            target.Resize(source.Width, source.Height);
            ImageData targetScan = target.LockData();
            try
            {
                ConvertCore(source, targetScan, cparams);
            }
            finally
            {
                target.UnlockData(targetScan);
            }
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the <paramref name="srcRect"/> of the 
        /// <paramref name="source"/> image matrix to the whole <paramref name="target"/> image data.
        /// </summary>
        /// <param name="source">The source image matrix.</param>
        /// <param name="srcRect">The source image rect.</param>
        /// <param name="target">The target image data.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.-or- <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong <paramref name="source"/> or <paramref name="target"/> data format.-or- Invalid <paramref name="target"/> data size.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="srcRect"/> is out of range of the source image.</exception>
        public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, ImageData target, CompressionParameters cparams)
        {
            // All argument checks finish before the source is locked.
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (source.DataFormat != SourceFormat) throw new ArgumentException(string.Format("Invalid source matrix data format ({0}, expected {1}).", source.DataFormat, SourceFormat), "source");
            if (target.Format != TargetFormat) throw new ArgumentException(string.Format("Invalid target data format ({0}, expected {1}).", target.Format, TargetFormat), "target");
            // The rectangle must lie inside the source. The next check then ties its size to the
            // target.
            if (!(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height)) throw new ArgumentOutOfRangeException("srcRect");
            // The target is ImageData of fixed size with no offset, so it must match the rectangle
            // exactly. It is never resized here.
            if (!(srcRect.Width == target.Width && srcRect.Height == target.Height)) throw new ArgumentException("Wrong target image size.", "target");

            // Unlike the matrix-to-matrix overloads, this always locks with srcRect, even when the
            // rectangle covers the whole source.
            ImageData srcScan = source.LockData(srcRect);
            try
            {
                ConvertCore(srcScan, target, cparams);
            }
            finally
            {
                source.UnlockData(srcScan);
            }
        }
        /// <summary>
        /// Performs a <paramref name="cparams"/> compression and conversion from the whole <paramref name="source"/> image matrix to the whole <paramref name="target"/> image data.
        /// </summary>
        /// <param name="source">The source image matrix.</param>
        /// <param name="target">The target image data.</param>
        /// <param name="cparams">The compression parameters.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.-or- <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Invalid or wrong <paramref name="source"/> or <paramref name="target"/> data format.-or- Invalid <paramref name="target"/> data size.</exception>
        public void ConvertFromMatrix(IImageMatrix source, ImageData target, CompressionParameters cparams)
        {
            // All argument checks finish before the source is locked.
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (source.DataFormat != SourceFormat) throw new ArgumentException(string.Format("Invalid source matrix data format ({0}, expected {1}).", source.DataFormat, SourceFormat), "source");
            if (target.Format != TargetFormat) throw new ArgumentException(string.Format("Invalid target data format ({0}, expected {1}).", target.Format, TargetFormat), "target");
            // The target must already have the source's exact size, because ImageData is not
            // resized here.
            if (source.Width != target.Width || source.Height != target.Height) throw new ArgumentException("Wrong target image size.", "target");
            
            // The whole source matrix is locked with no rectangle, since its size was just checked
            // against the target.
            ImageData srcScan = source.LockData();
            try
            {
                ConvertCore(srcScan, target, cparams);
            }
            finally
            {
                source.UnlockData(srcScan);
            }
        }
    

        /// <summary>
        /// Compresses packed pixels held in a managed array, pinned for the time of the call.
        /// </summary>
        public void ConvertToMatrix(Array source, int sourceStride, int width, int height, IImageMatrix target, CompressionParameters cparams)
        {
            ConvertToMatrix(source, 0, sourceStride, width, height, target, cparams);
        }

        /// <summary>
        /// As above, starting sourceOffset elements into the array.
        /// </summary>
        public void ConvertToMatrix(Array source, int sourceOffset, int sourceStride, int width, int height, IImageMatrix target, CompressionParameters cparams)
        {
            if (source == null) throw new ArgumentNullException("source");

            var handle = GCHandle.Alloc(source, GCHandleType.Pinned);
            try
            {
                var pointer = handle.AddrOfPinnedObject() + Marshal.SizeOf(source.GetType().GetElementType()) * sourceOffset;
                ConvertToMatrix(pointer, sourceStride, width, height, target, cparams);
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
