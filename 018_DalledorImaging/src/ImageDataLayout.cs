/*
 * Computes how a raw image buffer splits into up to three planes for a given format, size and row
 * alignment. GetRequiredCapacity gives the byte count a buffer needs. Create builds slices
 * pointing into an existing buffer, with plane strides rounded through PixelColorUtils.Align.
 * Packed formats use one slice; NV12 and NV21 use a luma slice and one interleaved chroma slice;
 * other planar formats use Y, U and V slices. Indexed and compressed formats are rejected.
 */
using System;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging
{
    public readonly struct ImageDataLayout
    {
        /// <summary>
        /// Default row alignment in bytes, used by every method here that takes an align argument.
        /// </summary>
        public const int DefaultAlign = 32;


        /// <summary>
        /// Only NV12 and NV21 count as NV formats; every other planar format is treated as having
        /// separate U and V planes.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static Boolean IsNVFormat(ImageDataFormat format) => format == ImageDataFormat.NV12 || format == ImageDataFormat.NV21;



        /// <summary>
        /// Width and height may be zero, but align must be positive. Packed, NV and other planar
        /// formats each go to their own capacity helper; every other format type throws
        /// NotSupportedException.
        /// </summary>
        public static Int32 GetRequiredCapacity(ImageDataFormat format, Int32 width, Int32 height, Int32 align = DefaultAlign)
        {
            Verify.Argument.IsNotNull(format, nameof(format));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsPositive(align, nameof(align));

            switch(format.FormatType)
            {
                case ImageDataFormatType.Packed:     return ImageDataFormatUtils.GetRequiredCapacityForPackedImage(width, height, format.Bpp, align);
                case ImageDataFormatType.Planar:
                {
                    if(IsNVFormat(format))
                        return ImageDataFormatUtils.GetRequiredCapacityForNVPlanarImage(width, height, format.HChromaSubSamplingFactor, format.VChromaSubSamplingFactor, align);
                    else 
                        return ImageDataFormatUtils.GetRequiredCapacityForPlanarImage(width, height, format.HChromaSubSamplingFactor, format.VChromaSubSamplingFactor, align);
                }

                case ImageDataFormatType.Indexed:    throw new NotSupportedException();
                case ImageDataFormatType.Compressed: throw new NotSupportedException();
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Only computes pointers and strides: it neither allocates nor checks the size of the
        /// buffer, so the caller supplies memory large enough for the layout.
        /// </summary>
        public static ImageDataLayout Create(IntPtr buffer, ImageDataFormat format, Int32 width, Int32 height, Int32 align = DefaultAlign)
        {
            Verify.Argument.IsNotNull(format, nameof(format));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsPositive(align, nameof(align));

            switch(format.FormatType)
            {
                case ImageDataFormatType.Packed:
                {
                    // The stride comes from Bpp × width passed through Reduce with 8, then through
                    // Align with the requested alignment.
                    var stride = PixelColorUtils.Align(PixelColorUtils.Reduce(format.Bpp * width, 8), align);
                    return new ImageDataLayout(new ImageDataSlice(buffer, stride));
                }

                case ImageDataFormatType.Planar:
                {
                    if(!IsNVFormat(format))
                        return CreatePlanarLayout(buffer, format, width, height, align);
                    else
                        return CreateNVPlanarLayout(buffer, format, width, height, align);
                }

                case ImageDataFormatType.Indexed:    throw new NotSupportedException();
                case ImageDataFormatType.Compressed: throw new NotSupportedException();
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Planes follow one another in the buffer: U starts strideY × height bytes after Y, and V
        /// starts after strideC × Reduce(height, vertical factor) bytes of U. U and V share one
        /// stride.
        /// </summary>
        private static ImageDataLayout CreatePlanarLayout(IntPtr scan0, ImageDataFormat format, Int32 width, Int32 height, Int32 align = DefaultAlign)
        {
            var strideY = PixelColorUtils.Align(width, align);
            var strideC = PixelColorUtils.Align(PixelColorUtils.Reduce(width, format.HChromaSubSamplingFactor), align);
            var scan1 = scan0 + strideY * height;
            var scan2 = scan1 + strideC * PixelColorUtils.Reduce(height, format.VChromaSubSamplingFactor);
            return new ImageDataLayout(new ImageDataSlice(scan0, strideY, ImageDataSliceRole.Y),
                                       new ImageDataSlice(scan1, strideC, ImageDataSliceRole.U),
                                       new ImageDataSlice(scan2, strideC, ImageDataSliceRole.V));
        }

        private static ImageDataLayout CreateNVPlanarLayout(IntPtr scan0, ImageDataFormat format, Int32 width, Int32 height, Int32 align = DefaultAlign)
        {
            var strideY = PixelColorUtils.Align(width, align);
            // The chroma plane interleaves U and V, so its row is based on width × 2 before
            // subsampling. No third plane exists, and Slice2 is Unused.
            var strideC = PixelColorUtils.Align(PixelColorUtils.Reduce(width * 2, format.HChromaSubSamplingFactor), align);
            var scan1 = scan0 + strideY * height;
            return new ImageDataLayout(new ImageDataSlice(scan0, strideY, ImageDataSliceRole.Y),
                                       new ImageDataSlice(scan1, strideC, ImageDataSliceRole.UV),
                                       ImageDataSlice.Unused);
        }



        public ImageDataLayout(ImageDataSlice slice0, ImageDataSlice slice1, ImageDataSlice slice2)
        {
            Slice0 = slice0;
            Slice1 = slice1;
            Slice2 = slice2;
        }

        /// <summary>
        /// For single-plane formats; the other two slots get Unused.
        /// </summary>
        public ImageDataLayout(ImageDataSlice slice0)
        {
            Slice0 = slice0;
            Slice1 = ImageDataSlice.Unused;
            Slice2 = ImageDataSlice.Unused;
        }

        public ImageDataSlice Slice0 { get; }
        public ImageDataSlice Slice1 { get; }
        public ImageDataSlice Slice2 { get; }
    }
}
