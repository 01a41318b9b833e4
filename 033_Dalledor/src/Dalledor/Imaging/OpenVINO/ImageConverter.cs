/*
 * Writes a region of a source image into one batch slot of an NCHW FP32 inference blob, and reads
 * width, height and channel count out of blob dimensions for several layouts. Convert checks its
 * arguments and reads the target's layout, precision and dimensions. It then picks a conversion
 * routine from the channel count and the source format. That routine gets a PackedInputSpec
 * pointing at the ROI's first pixel in the first slice, and an OutputSpec pointing at the batch
 * slot in the blob buffer. An unsupported layout, precision, channel count or format throws
 * NotSupportedException before any conversion routine is called.
 */
using System;
using System.Runtime.CompilerServices;

using Dalledor.OpenVINO;
using Dalledor.Primitives;


namespace Dalledor.Imaging.OpenVINO
{
    using Layout = Dalledor.OpenVINO.Layout;

    public static partial class ImageConverter
    {
        /// <summary>
        /// Byte address of pixel (x, y) in a packed slice: rows advance by Stride and pixels by
        /// channels bytes. For a BGR24 slice with Stride 1920, ROI origin (10, 2) lands at 1920 × 2
        /// + 10 × 3 = 3870 bytes past the slice start.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe byte* ApplyROIOffset(ImageDataSlice slice, int channels, int x, int y)
        {
            // This magic returns pixel pointer for the start of ROI in this slice.
            return (byte*)slice.Pointer + slice.Stride * y + x * channels;
        }

        /// <summary>
        /// Input always comes from Slice0 with that slice's stride. For luma-first formats the
        /// pixel step is 1 byte; otherwise it is Bpp / 8, which is 24 / 8 = 3 for BGR24. The spec's
        /// size is the ROI size, not the image size.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe PackedInputSpec GetPackedInputSpec(ImageData source, Rectangle roi)
        {
            ImageDataSlice slice = source.Slice0;
            return new PackedInputSpec(
                (IntPtr)ApplyROIOffset(slice, FormatHasY8AsFirstSlice(source.Format) ? 1 : source.Format.Bpp / 8, roi.X, roi.Y),
                slice.Stride,
                new Size(roi.Width, roi.Height));
        }

        /// <summary>
        /// The offset counts T elements, not bytes, because it is added to a T pointer. With index
        /// 2, 3 channels and a 300×300 image, the slot begins 2 × 3 × 90000 = 540000 floats into
        /// the buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe OutputSpec<T> MakeOutputSpec<T>(IntPtr pointer, int index, int channels, Size size, float scale)
            where T : unmanaged
        {
            return new OutputSpec<T>(
                (T*)pointer + index * channels * size.Width * size.Height,
                size,
                scale);
        }

        /// <summary>
        /// For these formats only the first slice is read, at one byte per pixel, both on the
        /// one-channel path and on the three-channel path that ignores colour.
        /// </summary>
        private static bool FormatHasY8AsFirstSlice(ImageDataFormat format)
        {
            return format == ImageDataFormat.Y8
                || format == ImageDataFormat.YUV420P
                || format == ImageDataFormat.YUV410P
                || format == ImageDataFormat.YUV411P
                || format == ImageDataFormat.YUV422P
                || format == ImageDataFormat.YUV444P
                || format == ImageDataFormat.NV12
                || format == ImageDataFormat.NV21;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Rectangle FullImageROI(ImageData source)
        {
            return new Rectangle(0, 0, source.Width, source.Height);
        }

        /// <summary>
        /// index selects the batch entry along Dimension0. flags choose the output scale and
        /// whether a planar YUV source may fill a three-channel target from its first slice.
        /// </summary>
        public static void Convert(ImageData source, ref Rectangle roi, Blob target, int index = 0, ImageConversionFlags flags = ImageConversionFlags.None)
        {
            // Null or disposed arguments are rejected before any blob property is read.
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsFalse(source.IsDisposed, nameof(source), "Specified image data is disposed.");
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsFalse(target.IsDisposed, nameof(target), "Specified blob is disposed.");

            Layout layout = target.Layout;
            Precision precision = target.Precision;
            Dimensions dimensions = target.GetDimensions();

            // Only NCHW is handled, because the dimension reads below assume N, C, H, W order.
            if (layout != Layout.NCHW)
            {
                throw new NotSupportedException(string.Format("Layout '{0}' is not supported.", layout));
            }
            else
            {
                // Checked after the layout test, so a wrong layout is reported instead of a bad
                // index.
                Verify.Argument.IsInRange(index >= 0 && index < dimensions.Dimension0, "index", "Index is out of range.");
                // Width is Dimension3 and height is Dimension2, the same mapping GetSize uses for
                // NCHW.
                var imageSize = new Size(dimensions.Dimension3, dimensions.Dimension2);
                int channels = dimensions.Dimension1;

                if (precision == Precision.FP32)
                {
                    // With ZeroOneRange the scale is about 1/255 (255 × 0.003921569 ≈ 1.0);
                    // without it the scale is 1.
                    var outputSpec = MakeOutputSpec<float>(
                        target.GetBuffer(),
                        index,
                        channels,
                        imageSize,
                        (flags & ImageConversionFlags.ZeroOneRange) == ImageConversionFlags.ZeroOneRange
                            ? 0.003921569f
                            : 1f);

                    if (channels == 1)
                    {
                        if (FormatHasY8AsFirstSlice(source.Format))
                        {
                            Y8_to_HW_Y8(GetPackedInputSpec(source, roi), outputSpec);
                        }
                        else if (source.Format == ImageDataFormat.BGR24)
                        {
                            BGR24_to_HW_Y8(GetPackedInputSpec(source, roi), outputSpec);
                        }
                        else
                        {
                            throw new NotSupportedException($"Image format '{source.Format.Name}' is not supported.");
                        }
                    }
                    else if (channels == 3)
                    {
                        // Plain Y8 always converts to three channels. Other luma-first formats do
                        // so only when IgnoreColorForYUVPlanarFormats is set, and then only their
                        // first slice is read, so colour planes are skipped.
                        if (source.Format == ImageDataFormat.BGR24)
                        {
                            BGR24_to_CHW_BGR(GetPackedInputSpec(source, roi), outputSpec);
                        }
                        else if (source.Format == ImageDataFormat.Y8)
                        {
                            Y8_to_CHW_BGR(GetPackedInputSpec(source, roi), outputSpec);
                        }
                        else if (FormatHasY8AsFirstSlice(source.Format) && (flags & ImageConversionFlags.IgnoreColorForYUVPlanarFormats) == ImageConversionFlags.IgnoreColorForYUVPlanarFormats)
                        {
                            Y8_to_CHW_BGR(GetPackedInputSpec(source, roi), outputSpec);
                        }
                        else
                        {
                            throw new NotSupportedException($"Image format '{source.Format.Name}' is not supported.");
                        }
                    }
                    else
                    {
                        throw new NotSupportedException(string.Format("Unsupported channel count: {0}", channels));
                    }
                }
                else
                {
                    throw new NotSupportedException(string.Format("Precision '{0}' is not supported.", precision));
                }
            }
        }

        /// <summary>
        /// Returns (width, height) by taking the two spatial entries for each layout. For example,
        /// NHWC reads width from Dimension2 and height from Dimension1, and HW reads Dimension1 and
        /// Dimension0.
        /// </summary>
        public static Size GetSize(Layout layout, Dimensions dimensions)
        {
            switch (layout)
            {
                case Layout.NCHW:
                    return new Size(dimensions.Dimension3, dimensions.Dimension2);

                case Layout.NHWC:
                    return new Size(dimensions.Dimension2, dimensions.Dimension1);

                case Layout.NCDHW:
                    return new Size(dimensions.Dimension4, dimensions.Dimension3);

                case Layout.NDHWC:
                    return new Size(dimensions.Dimension3, dimensions.Dimension2);

                case Layout.CHW:
                    return new Size(dimensions.Dimension2, dimensions.Dimension1);

                case Layout.HW:
                    return new Size(dimensions.Dimension1, dimensions.Dimension0);

                case Layout.OIHW:
                    return new Size(dimensions.Dimension3, dimensions.Dimension2);

                default:
                    throw new NotSupportedException($"Layout '{layout}' does not specify any size.");
            }
        }

        /// <summary>
        /// HW and OIHW have a case in GetSize but none here, so they reach the throw.
        /// </summary>
        public static int GetChannels(Layout layout, Dimensions dimensions)
        {
            switch (layout)
            {
                case Layout.NCHW:
                    return dimensions.Dimension1;

                case Layout.NHWC:
                    return dimensions.Dimension3;

                case Layout.NCDHW:
                    return dimensions.Dimension1;

                case Layout.NDHWC:
                    return dimensions.Dimension4;

                case Layout.CHW:
                    return dimensions.Dimension0;

                default:
                    throw new NotSupportedException($"Layout '{layout}' does not specify any channel count.");
            }
        }
    }

    /// <summary>
    /// Destination of a conversion: a typed pointer to the first channel plane of one batch entry,
    /// the plane size, and the scale factor.
    /// </summary>
    internal readonly struct OutputSpec<T>
        where T : unmanaged
    {
        public readonly unsafe T* Pointer;
        public readonly Size Size;
        public readonly float Scale;

        public unsafe OutputSpec(T* pointer, Size size, float scale)
        {
            Pointer = pointer;
            Size = size;
            Scale = scale;
        }
    }

    /// <summary>
    /// Source of a conversion: the address of the ROI's first pixel, the row stride in bytes and
    /// the ROI size.
    /// </summary>
    internal readonly struct PackedInputSpec
    {
        public readonly IntPtr Pointer;
        public readonly int Stride;
        public readonly Size Size;

        public PackedInputSpec(IntPtr pointer, int stride, Size size)
        {
            Pointer = pointer;
            Stride = stride;
            Size = size;
        }
    }
}
