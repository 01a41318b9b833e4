/*
 * Checks arguments and locks image buffers for color converters, then hands the work to a
 * subclass. Each public entry point rejects nulls and requires the formats to match the
 * converter's SourceFormat and TargetFormat. It then resizes or positions the target, takes
 * ImageData views from any IImageMatrix involved, and passes both views to the subclass's
 * ConvertCore. Sub-rectangles are locked through Lock. Locks are held in nested using blocks, so
 * the target view is disposed before the source view, including when ConvertCore throws.
 */
#region Using Directives

using System;

using Dalledor.Primitives;

#endregion

namespace Dalledor.Imaging {

    /// <summary>
    /// Subclasses supply only ConvertCore. The public overloads differ only in where the two
    /// ImageData views come from: raw ImageData, a whole matrix, or a rectangle of a matrix.
    /// </summary>
    public abstract class BaseColorConverter : IColorConverter {

        /// <summary>
        /// Each public method reaches this only after its null and format checks, and sizes the two
        /// views to match. The one exception is Convert, when either format is compressed.
        /// </summary>
        protected abstract void ConvertCore(ImageData source, ImageData target); 

        #region Constructor

        /// <summary>
        /// Both formats are required and fixed for the converter's lifetime, since the properties
        /// are get-only.
        /// </summary>
        protected BaseColorConverter(ImageDataFormat sourceFormat, ImageDataFormat targetFormat) {

            Verify.Argument.IsNotNull(sourceFormat, nameof(sourceFormat));
            Verify.Argument.IsNotNull(targetFormat, nameof(targetFormat));

            SourceFormat = sourceFormat;
            TargetFormat = targetFormat;
        }

        #endregion Constructor

        #region Public Properties

        public ImageDataFormat SourceFormat { get; }

        public ImageDataFormat TargetFormat { get; }

        #endregion Public Properties

        #region Protected Static Methods

        /// <summary>
        /// A rectangle that exactly covers the matrix, such as (0, 0, Width, Height), goes to the
        /// parameterless LockData; any other goes to LockData(rect). Bounds are not checked here,
        /// so every caller validates the rectangle first.
        /// </summary>
        protected static ImageData Lock(IImageMatrix matrix, Rectangle rect) {
            return rect.X == 0 && rect.Y == 0 && rect.Width == matrix.Width && rect.Height == matrix.Height ? matrix.LockData() : matrix.LockData(rect);
        }

        #endregion Protected Static Methods

        #region Public Methods

        /// <summary>
        /// Works on ready-made ImageData, so nothing is locked or resized. The caller must size the
        /// target unless a compressed format is involved.
        /// </summary>
        public void Convert(ImageData source, ImageData target) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.Format, nameof(source));
            Verify.Argument.IsEqualTo(TargetFormat, target.Format, nameof(target));
            // Compressed data has its own size (the compressor or decoder sizes the target), so
            // only pixel-to-pixel conversions need equal sizes.
            Verify.Argument.IsTrue(SourceFormat.FormatType == ImageDataFormatType.Compressed || TargetFormat.FormatType == ImageDataFormatType.Compressed
                || source.Width == target.Width && source.Height == target.Height, nameof(target), "Incompatible target image size.");

            ConvertCore(source, target);
        }

        public void ConvertMatrix(IImageMatrix source, IImageMatrix target) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));

            // The target takes the source's size before it is locked, so the locked target view
            // matches the source view.
            target.Resize(source.Width, source.Height);

            // With an empty source, nothing is locked and ConvertCore is not called. The target is
            // still resized.
            if (!source.IsEmpty) {

                using (ImageData srcData = source.LockData()) {

                    using (ImageData dstData = target.LockData()) {
                        ConvertCore(srcData, dstData);
                    }
                }
            }
        }

        public void ConvertMatrix(IImageMatrix source, Rectangle srcRect, IImageMatrix target) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            // The rectangle must lie inside the source. For example, X 10 with Width 20 needs
            // Right 30 to be no more than source.Width.
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, nameof(srcRect));

            // The target becomes exactly the rectangle's size. An empty rectangle resizes it and
            // then skips the conversion.
            target.Resize(srcRect.Width , srcRect.Height);

            if (!srcRect.IsEmpty) {

                using (ImageData sourceData = Lock(source, srcRect)) {

                    using (ImageData targetData = target.LockData()) {
                        ConvertCore(sourceData, targetData);
                    }
                }
            }
        }

        public void ConvertMatrix(IImageMatrix source, IImageMatrix target, int targetX, int targetY) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            // These bounds keep the placed block inside the target. A 30-wide source on a 100-wide
            // target allows targetX from 0 to 70, the last offset at which it still fits.
            Verify.Argument.IsInRange(0, targetX, target.Width - source.Width, nameof(targetX));
            Verify.Argument.IsInRange(0, targetY, target.Height - source.Height, nameof(targetY));

            using (ImageData sourceData = source.LockData()) {

                // The target is not resized. Only the block at (targetX, targetY) with the
                // source's size is locked and written; the rest of the target is left alone.
                using (ImageData targetData = Lock(target, new Rectangle(targetX, targetY, source.Width, source.Height))) {
                    ConvertCore(sourceData, targetData);
                }
            }
        }

        public void ConvertMatrix(IImageMatrix source, Rectangle srcRect, IImageMatrix target, int targetX, int targetY) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, nameof(srcRect));
            Verify.Argument.IsInRange(0, targetX, target.Width - srcRect.Width, nameof(targetX));
            Verify.Argument.IsInRange(0, targetY, target.Height - srcRect.Height, nameof(targetY));

            // Both sides use the same width and height, taken from srcRect, so the two views match
            // pixel for pixel.
            Rectangle rect = new Rectangle(targetX, targetY, srcRect.Width, srcRect.Height);
            using (ImageData sourceData = Lock(source, srcRect)) {

                using (ImageData targetData = Lock(target, rect)) {
                    ConvertCore(sourceData, targetData);
                }
            }
        }

        public void ConvertToMatrix(ImageData source, IImageMatrix target) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.Format, nameof(source));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));

            // The matrix target is resized to the raw source's size, unlike the overload below,
            // which writes into an existing region.
            target.Resize(source.Width, source.Height);

            using (ImageData targetData = target.LockData())
                ConvertCore(source, targetData);
        }

        public void ConvertToMatrix(ImageData source, IImageMatrix target, int targetX, int targetY) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.Format, nameof(source));
            Verify.Argument.IsEqualTo(TargetFormat, target.DataFormat, nameof(target));
            Verify.Argument.IsInRange(0, targetX, target.Width - source.Width, nameof(targetX));
            Verify.Argument.IsInRange(0, targetY, target.Height - source.Height, nameof(targetY));

            // This calls LockData(rect) directly, not Lock, so it takes the rectangle overload
            // even when the rectangle covers the whole target.
            using (ImageData targetData = target.LockData(new Rectangle(targetX, targetY, source.Width, source.Height)))
                ConvertCore(source, targetData);
        }

        public void ConvertFromMatrix(IImageMatrix source, ImageData target) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            Verify.Argument.IsEqualTo(TargetFormat, target.Format, nameof(target));
            // The ImageData target cannot be resized here, so its size must already equal the
            // matrix size.
            Verify.Argument.IsTrue(source.Width == target.Width && source.Height == target.Height, nameof(target), "Incompatible target image size.");

            using (ImageData sourceData = source.LockData())
                ConvertCore(sourceData, target);
        }

        public void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, ImageData target) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsEqualTo(SourceFormat, source.DataFormat, nameof(source));
            Verify.Argument.IsEqualTo(TargetFormat, target.Format, nameof(target));
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Right <= source.Width && srcRect.Bottom <= source.Height, nameof(srcRect));
            // The rectangle's size must equal the target's size, because the target is used as
            // given.
            Verify.Argument.IsTrue(srcRect.Width == target.Width && srcRect.Height == target.Height, nameof(target), "Incompatible target image size.");

            using (ImageData sourceData = source.LockData(srcRect))
                ConvertCore(sourceData, target);
        }

        #endregion Public Methods
    }
}
