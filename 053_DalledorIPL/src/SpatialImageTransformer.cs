/*
 * Resamples images through a per-pixel coordinate map using bilinear interpolation with
 * fixed-point weights. Configure must run first. It picks the format's options from a static table
 * and builds a primary plan at full source resolution. For subsampled YUV formats it also builds a
 * secondary plan on the chroma grid from block averages of the same map. Each Transform overload
 * checks that the configured format and source size match, then hands pinned buffers or image
 * slices to the plans, either directly or through the format's conversion delegate. Reset drops
 * the plans and the format, so Transform fails its state check until Configure runs again.
 */
using System.Runtime.CompilerServices;
using Dalledor.Imaging;
using Dalledor.Primitives;
using static System.Runtime.CompilerServices.MethodImplOptions;

namespace Dalledor.IPL;

using static ImageDataFormat;

public class SpatialImageTransformer {

    /// <summary>
    /// If the slot already holds a plan, that plan is reset to the new source size; otherwise a new
    /// plan is created. Through the ref, the plan is written straight into the _plans array
    /// element.
    /// </summary>
    [MethodImpl(AggressiveInlining)]
    private static ImageConversionPlan ResetPlan (ref ImageConversionPlan? plan, Size srcImageSize) {
        if (plan == null) {
            plan = new ImageConversionPlan(srcImageSize);
        }
        else {
            plan.Reset(srcImageSize);
        }
        return plan;
    }

    /// <summary>
    /// Slot 0 holds the full-resolution plan. Slot 1 holds the chroma-grid plan for subsampled
    /// formats and is null otherwise. The conversion delegates receive the array whole.
    /// </summary>
    private readonly ImageConversionPlan[] _plans = new ImageConversionPlan[2];

    /// <summary>
    /// The per-format routine that the IImageMatrix and ImageData overloads invoke with both plans.
    /// </summary>
    private ConversionDelegate? _convert;
    private ImageDataFormat? _format;
    /// <summary>
    /// The source size comes from the map and the target size from the map bounds; both are fixed
    /// at Configure.
    /// </summary>
    private Size _srcImageSize;
    private Size _dstImageSize;

    [CanBeNull]
    public ImageDataFormat DataFormat => _format;

    public Size SourceImageSize => _srcImageSize;

    public Size TargetImageSize => _dstImageSize;

    /// <summary>
    /// Ceiling division for positive arguments: Rescale(1080, 2) = 1081 / 2 = 540 and Rescale(7, 2)
    /// = 8 / 2 = 4, so a partial block still gets its own chroma sample.
    /// </summary>
    [MethodImpl(AggressiveInlining)]
    private static int Rescale (int num, int den) => (num + den - 1) / den;

    [MethodImpl(AggressiveInlining)]
    private static Size RescaleSize (Size size, int hScale, int vScale)
        => new Size(Rescale(size.Width, hScale), Rescale(size.Height, vScale));

    /// <summary>
    /// An unknown format throws before any field changes, so a failed call leaves the previous
    /// configuration in place. For example, NV12 with a 1920x1080 source gets a 960x540 secondary
    /// plan with two bytes per sample.
    /// </summary>
    public void Configure (TransformedImageMap map, ImageDataFormat format) {
        Verify.Argument.IsNotNull(map, nameof(map));
        Verify.Argument.IsNotNull(format, nameof(format));

        if (!_formatOptions.TryGetValue(format, out var opts)) {
            throw new NotSupportedException("Specified format is not supported.");
        }

        _format = format;
        _convert = opts.ConversionDelegate;
        _srcImageSize = map.SourceImageSize;
        _dstImageSize = map.Bounds.Size;

        // ResetPlan reuses the stored plan objects across calls instead of allocating new ones.
        var primaryPlan = ResetPlan(ref _plans[0], _srcImageSize);
        BuildPrimaryPlan(primaryPlan, map, opts.BytesPerPixel0);

        if (opts.RequiresSecondaryPlan) {
            var secondaryPlan = ResetPlan(ref _plans[1], RescaleSize(map.SourceImageSize, opts.HScale, opts.VScale));
            BuildSecondaryPlan(secondaryPlan, map, opts.HScale, opts.VScale, opts.BytesPerPixel1);
        }
        else {
            // Clearing slot 1 keeps a plan from an earlier subsampled configuration from staying
            // behind.
            _plans[1] = null;
        }

    }

    public void Reset () {
        _format = null;
        _srcImageSize = Size.Empty;
        _dstImageSize = Size.Empty;
        _plans[0] = null;
        _plans[1] = null;
    }

    /// <summary>
    /// Fast path for 8-bit grayscale matrices. Both buffers are pinned and the primary plan reads
    /// and writes raw bytes using each matrix's own stride.
    /// </summary>
    public unsafe void Transform (Matrix src, Matrix dst) {
        Verify.Argument.IsNotNull(src, nameof(src));
        Verify.Argument.IsNotNull(dst, nameof(dst));
        Verify.State.IsTrue(_format != null, "Must configure first.");
        Verify.State.IsTrue(_format == ImageDataFormat.Y8, "Must be configured for Y8 format.");
        Verify.Argument.IsTrue(src.Size == _srcImageSize, nameof(src), "Invalid source image size.");

        // dst is resized before its data is pinned, so the pointer refers to a buffer of the
        // target size.
        dst.Resize(_dstImageSize);

        fixed (byte* src_ = src.Data, dst_ = dst.Data) {
            _plans[0]!.Transform8bpp(src_, src.Stride, dst_, dst.Stride);
        }
    }

    /// <summary>
    /// The BGR24 counterpart of the 8-bit path. Color24 buffers are pinned and passed as bytes,
    /// matching the BytesPerPixel0 of 3 used when the plan was built.
    /// </summary>
    public unsafe void Transform (ColorMatrix src, ColorMatrix dst) {
        Verify.Argument.IsNotNull(src, nameof(src));
        Verify.Argument.IsNotNull(dst, nameof(dst));
        Verify.State.IsTrue(_format != null, "Must configure first.");
        Verify.State.IsTrue(_format == ImageDataFormat.BGR24, "Must be configured for BGR24 format.");
        Verify.Argument.IsTrue(src.Size == _srcImageSize, nameof(src), "Invalid source image size.");

        dst.Resize(_dstImageSize);

        fixed (Color24* src_ = src.Data, dst_ = dst.Data) {
            _plans[0]!.Transform24bppRGB((byte*)src_, src.Stride, (byte*)dst_, dst.Stride);
        }
    }

    /// <summary>
    /// Handles any format in the table. src and dst must share the configured format, and both stay
    /// locked while the format's delegate runs.
    /// </summary>
    public void Transform (IImageMatrix src, IImageMatrix dst) {
        Verify.Argument.IsNotNull(src, nameof(src));
        Verify.Argument.IsNotNull(dst, nameof(dst));
        Verify.Argument.IsTrue(src.DataFormat == dst.DataFormat, nameof(dst), "Data format does not match source format.");
        Verify.State.IsTrue(_format != null, "Must configure first.");
        Verify.State.IsTrue(_format == src.DataFormat, "Must be configured for " + src.DataFormat.Name + " format.");
        Verify.Argument.IsTrue(src.Size == _srcImageSize, nameof(src), "Invalid source image size.");

        dst.Resize(_dstImageSize);

        using (var s = src.LockData()) {
            using (var d = dst.LockData()) {
                _convert!.Invoke(_plans, s, d);
            }
        }
    }

    /// <summary>
    /// Unlike the other overloads, this one does not resize dst. Its format and size must already
    /// equal the configured format and target size, or the call throws.
    /// </summary>
    public void Transform (ImageData src, ImageData dst) {
        Verify.Argument.IsNotNull(src, nameof(src));
        Verify.Argument.IsNotNull(dst, nameof(dst));
        Verify.State.IsTrue(_format != null, "Must configure first.");
        Verify.Argument.IsTrue(src.Format == _format, nameof(src), "Invalid source image format.");
        Verify.Argument.IsTrue(src.Width == _srcImageSize.Width && src.Height == _srcImageSize.Height, nameof(src), "Invalid source image size.");
        Verify.Argument.IsTrue(dst.Format == _format, nameof(dst), "Invalid destination image format.");
        Verify.Argument.IsTrue(dst.Width == _dstImageSize.Width && dst.Height == _dstImageSize.Height, nameof(dst), "Invalid destination image size.");
        _convert!.Invoke(_plans, src, dst);
    }

    /// <summary>
    /// The map holds one source coordinate per target pixel in row-major order. The first pass only
    /// counts points per source line, and CommitPixelCounts closes the counting. The second pass
    /// then adds each point, and Seal finishes the plan. Both passes apply the same bounds test, so
    /// the counts match the points that are added.
    /// </summary>
    private unsafe void BuildPrimaryPlan (ImageConversionPlan plan, TransformedImageMap map, int bytesPerPixel) {
        var srcWidth = _srcImageSize.Width;
        var srcHeight = _srcImageSize.Height;
        var dstWidth = _dstImageSize.Width;
        var dstHeight = _dstImageSize.Height;
        fixed (PointF* src = map.Data) {
            var dstEnd = src + dstWidth * dstHeight;

            var dstPtr = src;
            while (dstPtr != dstEnd) {
                // A coordinate is valid when it lies strictly between -1 and the source size,
                // because a point in (-1, 0) still overlaps row or column 0 with its bilinear
                // neighbour. With width 100, X = -0.5 and X = 99.5 are kept, while X = -1 and X =
                // 100 are dropped.
                if (dstPtr->X <= -1.0f || dstPtr->X >= srcWidth || dstPtr->Y <= -1.0f || dstPtr->Y >= srcHeight) {
                    // Skip points that are out of source image bounds.
                }
                else if (dstPtr->Y < 0.0f) {
                    // A Y in (-1, 0) has no source line of its own, so such points are counted in
                    // a separate top line.
                    plan.IncreasePixelCountInTopLine();
                }
                else {
                    plan.IncreasePixelCountInLine((int)dstPtr->Y);
                }
                ++dstPtr;
            }

            // All counting must be finished before any point is added below.
            plan.CommitPixelCounts();

            dstPtr = src;
            var dstX = 0;
            var dstY = 0;
            while (dstPtr != dstEnd) {
                // A target pixel with no source coverage is recorded by its target coordinates
                // alone.
                if (dstPtr->X <= -1.0f || dstPtr->X >= srcWidth || dstPtr->Y <= -1.0f || dstPtr->Y >= srcHeight) {
                    // Handle points that are out of source image bounds.
                    plan.AddOutsidePoint(dstX, dstY);
                }
                else {
                    HorizontalDisposition horizDisp;
                    int srcX, srcY;
                    float srcX_RightWeight, srcY_BottomWeight;
                    // Left of column 0, the left neighbour is column -1 and only the right weight
                    // falls inside the image. For example, X = -0.25 gives srcX = -1 and a right
                    // weight of 0.75.
                    if (dstPtr->X < 0.0f) {
                        srcX = -1;
                        srcX_RightWeight = dstPtr->X + 1.0f;
                        horizDisp = HorizontalDisposition.Left;
                    }
                    else {
                        // The cast equals floor here because X >= 0. With width 100, X = 99.4
                        // gives srcX = 99, a right weight of 0.4 and Right, since its right
                        // neighbour would be column 100.
                        srcX = (int)dstPtr->X;
                        srcX_RightWeight = dstPtr->X - srcX;
                        horizDisp = srcX < srcWidth - 1 ? HorizontalDisposition.Inside : HorizontalDisposition.Right;
                    }
                    // Rows use the same rule: Y in (-1, 0) takes row -1 as its upper neighbour.
                    if (dstPtr->Y < 0.0f) {
                        srcY = -1;
                        srcY_BottomWeight = dstPtr->Y + 1.0f;
                    }
                    else {
                        srcY = (int)dstPtr->Y;
                        srcY_BottomWeight = dstPtr->Y - srcY;
                    }
                    // The weights are scaled by FixedPointK, where 32768 stands for 1.0. A right
                    // weight of 0.25 and a bottom weight of 0.5 give 12288, 4096, 12288 and 4096,
                    // which sum to 32768. The casts truncate, so the sum can fall slightly short.
                    // The offset and TargetX are in bytes, so a Left point has offset
                    // -bytesPerPixel.
                    var position = new Position(srcX * bytesPerPixel, dstX * bytesPerPixel, dstY,
                        (ushort)((1.0f - srcX_RightWeight) * (1.0f - srcY_BottomWeight) * FixedPointK),
                        (ushort)((srcX_RightWeight) * (1.0f - srcY_BottomWeight) * FixedPointK),
                        (ushort)((1.0f - srcX_RightWeight) * srcY_BottomWeight * FixedPointK),
                        (ushort)((srcX_RightWeight) * srcY_BottomWeight * FixedPointK));
                    // Each point is filed under its source line, or under the top line when srcY
                    // is -1. Within that line, it is filed by which horizontal neighbours exist.
                    if (srcY >= 0) {
                        switch (horizDisp) {
                            case HorizontalDisposition.Inside:
                                plan.AddPoint(srcY, ref position);
                                break;
                            case HorizontalDisposition.Left:
                                plan.AddLeftPoint(srcY, ref position);
                                break;
                            case HorizontalDisposition.Right:
                                plan.AddRightPoint(srcY, ref position);
                                break;
                        }
                    }
                    else {
                        switch (horizDisp) {
                            case HorizontalDisposition.Inside:
                                plan.AddTopPoint(ref position);
                                break;
                            case HorizontalDisposition.Left:
                                plan.AddTopLeftPoint(ref position);
                                break;
                            case HorizontalDisposition.Right:
                                plan.AddTopRightPoint(ref position);
                                break;
                        }
                    }
                }
                ++dstPtr;
                ++dstX;
                // dstX and dstY follow the pointer through the map, wrapping to the next row at
                // dstWidth.
                if (dstX >= dstWidth) {
                    dstX = 0;
                    ++dstY;
                }
            }

            plan.Seal();

        }
    }

    /// <summary>
    /// Each hScale by vScale block of map points is averaged into one coordinate and scaled down to
    /// the plan's source grid. That coordinate is then counted and added by the same rules as in
    /// the primary plan. The map is walked twice, once for counts and once for points, with the
    /// same block layout both times. Edge blocks that are cut short are averaged over the points
    /// they actually contain.
    /// </summary>
    private unsafe void BuildSecondaryPlan (ImageConversionPlan plan, TransformedImageMap map, int hScale, int vScale, int bytesPerPixel) {
        // xDivisor is the block's point count times hScale, so one division both averages and
        // converts to chroma columns. For NV12 (2 by 2), four summed X values divided by 8 give
        // half their mean. Y uses vScale in the same way.
        var hScaleSqr = hScale * vScale;
        float xDivisor = hScaleSqr * hScale;
        float yDivisor = hScaleSqr * vScale;
        var dstWidth = _dstImageSize.Width;
        var dstHeight = _dstImageSize.Height;
        // Target sizes are rounded down to whole blocks. For example, dstWidth 7 with hScale 2
        // gives 6, which leaves one column for an edge block.
        var dstWidth_ = dstWidth / hScale * hScale;
        var dstHeight_ = dstHeight / vScale * vScale;
        // Bounds are checked against the plan's own rescaled source size, not the full image size.
        var srcWidth = plan.SourceSize.Width;
        var srcHeight = plan.SourceSize.Height;
        // Counting step for one averaged coordinate, mirroring the first pass of BuildPrimaryPlan.
        void processPointFirstPass (float srcX, float srcY) {
            if (srcX <= -1.0f || srcX >= srcWidth || srcY <= -1.0f || srcY >= srcHeight) {
                // Skip points that are out of source image bounds.
            }
            else if (srcY < 0.0f) {
                plan.IncreasePixelCountInTopLine();
            }
            else {
                plan.IncreasePixelCountInLine((int)srcY);
            }
        }
        // Add step for one averaged coordinate. dstX and dstY are block indices, so with two bytes
        // per sample block 3 starts at byte 6 of its chroma row.
        void processPointSecondPass (float srcX, float srcY, int dstX, int dstY) {
            if (srcX <= -1.0f || srcY <= -1.0f || srcX >= srcWidth || srcY >= srcHeight) {
                // Handle points that are out of source image bounds.
                plan.AddOutsidePoint(dstX, dstY);
            }
            else {
                HorizontalDisposition horizDisp;
                int srcX_, srcY_;
                float srcX_RightWeight, srcY_BottomWeight;
                if (srcX < 0.0f) {
                    srcX_ = -1;
                    srcX_RightWeight = srcX + 1.0f;
                    horizDisp = HorizontalDisposition.Left;
                }
                else {
                    srcX_ = (int)srcX;
                    srcX_RightWeight = srcX - srcX_;
                    horizDisp = srcX_ < srcWidth - 1 ? HorizontalDisposition.Inside : HorizontalDisposition.Right;
                }
                if (srcY < 0.0f) {
                    srcY_ = -1;
                    srcY_BottomWeight = srcY + 1.0f;
                }
                else {
                    srcY_ = (int)srcY;
                    srcY_BottomWeight = srcY - srcY_;
                }
                var srcPixelOffset = srcX_ * bytesPerPixel;
                var position = new Position(srcPixelOffset, new Point(dstX * bytesPerPixel, dstY),
                    (ushort)((1.0f - srcX_RightWeight) * (1.0f - srcY_BottomWeight) * FixedPointK),
                    (ushort)((srcX_RightWeight) * (1.0f - srcY_BottomWeight) * FixedPointK),
                    (ushort)((1.0f - srcX_RightWeight) * srcY_BottomWeight * FixedPointK),
                    (ushort)((srcX_RightWeight) * srcY_BottomWeight * FixedPointK));
                if (srcY_ >= 0) {
                    switch (horizDisp) {
                        case HorizontalDisposition.Inside:
                            plan.AddPoint(srcY_, ref position);
                            break;
                        case HorizontalDisposition.Left:
                            plan.AddLeftPoint(srcY_, ref position);
                            break;
                        case HorizontalDisposition.Right:
                            plan.AddRightPoint(srcY_, ref position);
                            break;
                    }
                }
                else {
                    switch (horizDisp) {
                        case HorizontalDisposition.Inside:
                            plan.AddTopPoint(ref position);
                            break;
                        case HorizontalDisposition.Left:
                            plan.AddTopLeftPoint(ref position);
                            break;
                        case HorizontalDisposition.Right:
                            plan.AddTopRightPoint(ref position);
                            break;
                    }
                }
            }
        }
        fixed (PointF* src = map.Data) {
            // End of the last full block row. The partial bottom row is handled after the loop.
            var ptr = src + dstHeight_ * dstWidth;
            var ptr0 = src;
            while (ptr0 != ptr) {
                // Each step sums one block: hScale points from each of vScale rows, moving down by
                // the row stride dstWidth.
                for (var ptr_ = ptr0 + dstWidth_; ptr0 != ptr_; ptr0 += hScale) {
                    var srcX = 0.0f;
                    var srcY = 0.0f;
                    {
                        var block = ptr0;
                        for (var y = 0; y < vScale; ++y) {
                            for (var x = 0; x < hScale; ++x) {
                                srcX += block[x].X;
                                srcY += block[x].Y;
                            }
                            block += dstWidth;
                        }
                    }
                    srcX /= xDivisor;
                    srcY /= yDivisor;
                    processPointFirstPass(srcX, srcY);
                }
                // In the right edge block only dstWidth - dstWidth_ columns remain, and the
                // divisors use that count. With one leftover column and 2 by 2 scaling, X and Y
                // are each divided by 2 * 1 * 2 = 4.
                if (dstWidth > dstWidth_) {
                    var dstWidth__ = dstWidth - dstWidth_;
                    var srcX = 0.0f;
                    var srcY = 0.0f;
                    {
                        var block = ptr0;
                        for (var y = 0; y < vScale; ++y) {
                            for (var x = 0; x < dstWidth__; ++x) {
                                srcX += block[x].X;
                                srcY += block[x].Y;
                            }
                            block += dstWidth;
                        }
                    }
                    srcX /= vScale * dstWidth__ * hScale;
                    srcY /= vScale * dstWidth__ * vScale;
                    processPointFirstPass(srcX, srcY);
                    ptr0 += dstWidth__;
                }
                // The loops above moved ptr0 across one full row, so the remaining vScale - 1 rows
                // of the block row are skipped here.
                ptr0 += dstWidth * (vScale - 1);
            }
            // The final dstHeight - dstHeight_ rows form shorter blocks, averaged over that many
            // rows.
            if (dstHeight > dstHeight_) {
                var ptr_ = ptr0 + dstWidth_;
                var dstHeight__ = dstHeight - dstHeight_;
                while (ptr0 != ptr_) {
                    var srcX = 0.0f;
                    var srcY = 0.0f;
                    {
                        var block = ptr0;
                        for (var y = 0; y < dstHeight__; ++y) {
                            for (var x = 0; x < hScale; ++x) {
                                srcX += block[x].X;
                                srcY += block[x].Y;
                            }
                            block += dstWidth;
                        }
                    }
                    // Each block here holds hScale * dstHeight__ points; the extra factor converts
                    // to chroma units as before.
                    srcX /= hScale * dstHeight__ * hScale;
                    srcY /= hScale * dstHeight__ * vScale;
                    processPointFirstPass(srcX, srcY);
                    ptr0 += hScale;
                }
                // Bottom-right corner block, short in both directions.
                if (dstWidth > dstWidth_) {
                    var dstWidth__ = dstWidth - dstWidth_;
                    var srcX = 0.0f;
                    var srcY = 0.0f;
                    {
                        var block = ptr0;
                        for (var y = 0; y < dstHeight__; ++y) {
                            for (var x = 0; x < dstWidth__; ++x) {
                                srcX += block[x].X;
                                srcY += block[x].Y;
                            }
                            block += dstWidth;
                        }
                    }
                    srcX /= dstWidth__ * dstHeight__ * hScale;
                    srcY /= dstWidth__ * dstHeight__ * vScale;
                    processPointFirstPass(srcX, srcY);
                    ptr0 += dstWidth__;
                }
            }

            // Counting must end before the second walk adds points.
            plan.CommitPixelCounts();

            // The second walk repeats the first exactly, now tracking the block coordinates of
            // each averaged point.
            ptr0 = src;
            int dstX = 0, dstY = 0;
            while (ptr0 != ptr) {
                for (var ptr_ = ptr0 + dstWidth_; ptr0 != ptr_; ptr0 += hScale) {
                    var srcX = 0.0f;
                    var srcY = 0.0f;
                    {
                        var block = ptr0;
                        for (var y = 0; y < vScale; ++y) {
                            for (var x = 0; x < hScale; ++x) {
                                srcX += block[x].X;
                                srcY += block[x].Y;
                            }
                            block += dstWidth;
                        }
                    }
                    srcX /= xDivisor;
                    srcY /= yDivisor;
                    processPointSecondPass(srcX, srcY, dstX, dstY);
                    ++dstX;
                }
                if (dstWidth > dstWidth_) {
                    var dstWidth__ = dstWidth - dstWidth_;
                    var srcX = 0.0f;
                    var srcY = 0.0f;
                    {
                        var block = ptr0;
                        for (var y = 0; y < vScale; ++y) {
                            for (var x = 0; x < dstWidth__; ++x) {
                                srcX += block[x].X;
                                srcY += block[x].Y;
                            }
                            block += dstWidth;
                        }
                    }
                    srcX /= vScale * dstWidth__ * hScale;
                    srcY /= vScale * dstWidth__ * vScale;
                    processPointSecondPass(srcX, srcY, dstX, dstY);
                    ptr0 += dstWidth__;
                }
                ptr0 += dstWidth * (vScale - 1);
                // Next block row in the chroma target grid.
                ++dstY;
                dstX = 0;
            }
            if (dstHeight > dstHeight_) {
                var ptr_ = ptr0 + dstWidth_;
                var dstHeight__ = dstHeight - dstHeight_;
                while (ptr0 != ptr_) {
                    var srcX = 0.0f;
                    var srcY = 0.0f;
                    {
                        var block = ptr0;
                        for (var y = 0; y < dstHeight__; ++y) {
                            for (var x = 0; x < hScale; ++x) {
                                srcX += block[x].X;
                                srcY += block[x].Y;
                            }
                            block += dstWidth;
                        }
                    }
                    srcX /= hScale * dstHeight__ * hScale;
                    srcY /= hScale * dstHeight__ * vScale;
                    processPointSecondPass(srcX, srcY, dstX, dstY);
                    ptr0 += hScale;
                    ++dstX;
                }
                // The corner block takes the last column index of the bottom block row.
                if (dstWidth > dstWidth_) {
                    var dstWidth__ = dstWidth - dstWidth_;
                    var srcX = 0.0f;
                    var srcY = 0.0f;
                    {
                        var block = ptr0;
                        for (var y = 0; y < dstHeight__; ++y) {
                            for (var x = 0; x < dstWidth__; ++x) {
                                srcX += block[x].X;
                                srcY += block[x].Y;
                            }
                            block += dstWidth;
                        }
                    }
                    srcX /= dstWidth__ * dstHeight__ * hScale;
                    srcY /= dstWidth__ * dstHeight__ * vScale;
                    processPointSecondPass(srcX, srcY, dstX, dstY);
                    ptr0 += dstWidth__;
                }
            }

            plan.Seal();

        }
    }

    /// <summary>
    /// Planar YUV with subsampled chroma: the primary plan moves the luma slice, and the secondary
    /// plan moves both chroma slices on the smaller grid.
    /// </summary>
    [NotNull]
    private static readonly ConversionDelegate GenericYUVPlanarConversion = new((plans, src, dst) => {
        plans[0]!.Transform8bpp(src.Slice0, dst.Slice0);
        plans[1]!.Transform8bppUV(src.Slice1, src.Slice2, dst.Slice1, dst.Slice2);
    });

    /// <summary>
    /// Semi-planar YUV: the secondary plan, built with two bytes per sample, moves the single slice
    /// that holds both chroma components.
    /// </summary>
    [NotNull]
    private static readonly ConversionDelegate YUVNVPlanarConversion = new((plans, src, dst) => {
        plans[0]!.Transform8bpp(src.Slice0, dst.Slice0);
        plans[1]!.Transform8bppNV(src.Slice1, dst.Slice1);
    });


    #region Conversion

    /// <summary>
    /// Gives each supported format its luma bytes per pixel and, for subsampled ones, chroma bytes
    /// per sample, horizontal and vertical subsampling, and the routine to run. NV12 and NV21 share
    /// identical entries. YUV422P halves only the width, while YUV410P divides both axes by 4.
    /// </summary>
    [NotNull]
    private static readonly Dictionary<ImageDataFormat, FormatOptions> _formatOptions = new() {
        { Y8, new FormatOptions(1, (plans, src, dst) => {
            plans[0]!.Transform8bpp(src.Slice0, dst.Slice0);
        }) },
        { BGR24, new FormatOptions(3, (plans, src, dst) => {
            plans[0]!.Transform24bppRGB(src.Slice0, dst.Slice0);
        }) },
        { NV12, new FormatOptions(1, 2, 2, 2, YUVNVPlanarConversion) },
        { NV21, new FormatOptions(1, 2, 2, 2, YUVNVPlanarConversion) },
        { YUV410P, new FormatOptions(1, 1, 4, 4, GenericYUVPlanarConversion) },
        { YUV411P, new FormatOptions(1, 1, 4, 1, GenericYUVPlanarConversion) },
        { YUV420P, new FormatOptions(1, 1, 2, 2, GenericYUVPlanarConversion) },
        { YUV422P, new FormatOptions(1, 1, 2, 1, GenericYUVPlanarConversion) },
        { YUV444P, new FormatOptions(1, (plans, src, dst) => {
            plans[0]!.Transform8bpp(src.Slice0, dst.Slice0);
            // Chroma is at full resolution here, so the primary plan also serves the chroma slices
            // and no secondary plan is built.
            plans[0]!.Transform8bppUV(src.Slice1, src.Slice2, dst.Slice1, dst.Slice2);
        }) },
    };

    private readonly struct FormatOptions {

        public readonly int BytesPerPixel0;
        public readonly int BytesPerPixel1;
        public readonly bool RequiresSecondaryPlan;
        public readonly int HScale;
        public readonly int VScale;
        public readonly ConversionDelegate ConversionDelegate;

        /// <summary>
        /// Single-plan formats: RequiresSecondaryPlan is false, so Configure never reads HScale,
        /// VScale or BytesPerPixel1.
        /// </summary>
        public FormatOptions (int bytesPerPixel, ConversionDelegate conversionDelegate) {
            BytesPerPixel0 = bytesPerPixel;
            BytesPerPixel1 = 0;
            ConversionDelegate = conversionDelegate;
            RequiresSecondaryPlan = false;
            HScale = 0;
            VScale = 0;
        }

        /// <summary>
        /// Subsampled formats: Configure builds the secondary plan from these scales and
        /// BytesPerPixel1.
        /// </summary>
        public FormatOptions (int bytesPerPixel0, int bytesPerPixel1, int hScale, int vScale, ConversionDelegate conversionDelegate) {
            BytesPerPixel0 = bytesPerPixel0;
            BytesPerPixel1 = bytesPerPixel1;
            HScale = hScale;
            VScale = vScale;
            RequiresSecondaryPlan = true;
            ConversionDelegate = conversionDelegate;
        }

    }


    /// <summary>
    /// Receives the whole _plans array, in which slot 1 is null for formats without a secondary
    /// plan.
    /// </summary>
    private delegate void ConversionDelegate (ImageConversionPlan[] plans, ImageData src, ImageData dst);

    #endregion Conversion

    #region Utility

    /// <summary>
    /// Fixed-point scale of the bilinear weights: a weight of 1.0 becomes 32768, which still fits
    /// in a ushort.
    /// </summary>
    private const int FixedPointK = 0x8000;

    /// <summary>
    /// Picks the plan's Add method for a point: Left when X is in (-1, 0), Right when the point's
    /// left column is the last one, and Inside otherwise.
    /// </summary>
    private enum HorizontalDisposition : byte {
        Left = 0x02,
        Inside = 0,
        Right = 0x04,
    }

    #endregion Utility

}
