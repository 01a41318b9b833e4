/*
 * Builds a view of a rectangle inside an existing image by moving each plane's pointer, without
 * copying pixels. TryCreate clips the rectangle to the image and returns null for a null image, an
 * empty result or an unsupported format type. It then picks packed, NV or planar handling. For
 * planar formats the rectangle written back through the ref argument can grow so that it starts on
 * a chroma sample.
 */
using System;
using System.Runtime.CompilerServices;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    public static class SubImage
    {
        /// <summary>
        /// Moves the pointer x elements right and y rows down, keeping stride and role, so the view
        /// still walks the parent's rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static ImageDataSlice OffsetSlice(ImageDataSlice slice, Int32 x, Int32 y, Int32 bytesPerPixel)
        {
            return new ImageDataSlice(slice.Pointer + x * bytesPerPixel + y * slice.Stride, slice.Stride, slice.Role);
        }

        private static ImageData GetSubImagePackedDefault(ImageData imageData, ref Rectangle bounds)
        {
            // Bytes per pixel come from Bpp / 8 through integer division.
            return new ImageData(OffsetSlice(imageData.Slice0, bounds.X, bounds.Y, imageData.Format.Bpp / 8), bounds.Width, bounds.Height, imageData.Format);
        }

        /// <summary>
        /// Moves X and Y down to even values and widens the rectangle by the same amount, which
        /// keeps its right and bottom edges. The chroma offset is halved, and each interleaved UV
        /// pair takes 2 bytes. Example: X = 5 becomes X = 4 with Width + 1, so cx = 2.
        /// </summary>
        private static ImageData GetSubImagePlanarNV(ImageData imageData, ref Rectangle bounds)
        {
            var rx = bounds.X % 2;
            var ry = bounds.Y % 2;
            if(rx != 0 || ry != 0)
                bounds = new Rectangle(bounds.X - rx, bounds.Y - ry, bounds.Width + rx, bounds.Height + ry);
            var cx = bounds.X / 2;
            var cy = bounds.Y / 2;
            return new ImageData(OffsetSlice(imageData.Slice0, bounds.X, bounds.Y, 1),
                                 OffsetSlice(imageData.Slice1, cx,       cy,       2), ImageDataSlice.Unused,
                                 bounds.Width, bounds.Height, imageData.Format);
        }

        /// <summary>
        /// Same snapping, but to multiples of the format's own subsampling factors; the U and V
        /// planes each use 1 byte per sample. Example: a factor of 2 with Y = 3 gives Y = 2, Height
        /// + 1 and cy = 1.
        /// </summary>
        private static ImageData GetSubImagePlanarDefault(ImageData imageData, ref Rectangle bounds)
        {
            var hChromaSubsampling = imageData.Format.HChromaSubSamplingFactor;
            var vChromaSubsampling = imageData.Format.VChromaSubSamplingFactor;

            var rx = bounds.X % hChromaSubsampling;
            var ry = bounds.Y % vChromaSubsampling;
            if(rx != 0 || ry != 0)
                bounds = new Rectangle(bounds.X - rx, bounds.Y - ry, bounds.Width + rx, bounds.Height + ry);
            var cx = bounds.X / hChromaSubsampling;
            var cy = bounds.Y / vChromaSubsampling;
            return new ImageData(OffsetSlice(imageData.Slice0, bounds.X, bounds.Y, 1),
                                 OffsetSlice(imageData.Slice1, cx,       cy,       1),
                                 OffsetSlice(imageData.Slice2, cx,       cy,       1),
                                 bounds.Width, bounds.Height, imageData.Format);
        }



        public static ImageData TryCreate(ImageData imageData, ref Rectangle bounds)
        {
            if(imageData == null) return null;
            // The caller's rectangle is overwritten with the clipped one, and then perhaps again
            // with the snapped one. Snapping only moves the start up or left, so the result stays
            // inside the image.
            bounds = Rectangle.Intersect(bounds, new Rectangle(0, 0, imageData.Width, imageData.Height));
            if(bounds.Width <= 0 || bounds.Height <= 0) return null;

            switch(imageData.Format.FormatType)
            {
                case ImageDataFormatType.Packed: return GetSubImagePackedDefault(imageData, ref bounds);
                case ImageDataFormatType.Planar:
                {
                    if(imageData.Format != ImageDataFormat.NV12 && imageData.Format != ImageDataFormat.NV21)
                        return GetSubImagePlanarDefault(imageData, ref bounds);
                    else
                        return GetSubImagePlanarNV(imageData, ref bounds);
                }
                default: return null;
            }
        }
    }
}
