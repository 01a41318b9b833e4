/*
 * Turns a VideoFrame into ImageData held by a Reference<ImageData>. TryConvert picks the
 * destination format from the caller's picker, then the default picker, then Utility's BGR24
 * fallback, and any of these may rewrite the pixel format. If the format is unchanged and
 * AllowNoCopy is set, the zero-copy representer is tried first. Otherwise image data is obtained
 * from the allocator and filled by a plain plane copy or by ImageConverter. Flags decide whether a
 * format change is allowed, and the reference is released on a failed conversion or an exception.
 */
using System;
using System.Runtime.CompilerServices;
using Dalledor.FFmpeg;
using Dalledor.FFmpeg.Common;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Dalledor.Imaging.FFmpeg
{
    public class VideoFrameToImageDataConverter : DisposableBase
    {
        /// <summary>
        /// Three image slices plus an unused fourth slot.
        /// </summary>
        private const int NUM_IMAGE_DATA_POINTERS = 4;

        /// <summary>
        /// By default conversion is allowed but the zero-copy path is not.
        /// </summary>
        public VideoFrameToImageDataFlags Flags { get; set; } = VideoFrameToImageDataFlags.AllowFormatConversion;

        public VideoFrameToImageDataConverter(IImageDataAllocator imageDataAllocator,
                                              IImageDataFormatPicker? defaultImageDataFormatPicker = null)
        {
            Argument.IsNotNull(imageDataAllocator,
                               nameof(imageDataAllocator));

            ImageDataAllocator = imageDataAllocator;

            DefaultImageDataFormatPicker = defaultImageDataFormatPicker;

            ImageConverter = new ImageConverter();

            VideoFrameRepresenter = new VideoFrameAsImageDataRepresenter();
        }
        
        protected IImageDataAllocator ImageDataAllocator { get; }

        protected IImageDataFormatPicker? DefaultImageDataFormatPicker { get; }

        protected VideoFrameAsImageDataRepresenter VideoFrameRepresenter { get; }

        protected ImageConverter ImageConverter { get; }

        [System.Runtime.CompilerServices.SkipLocalsInit]
        private static unsafe void CopyWithoutConversion(VideoFrame videoFrame,
                                                         ImageData imageData)
        {
            // Because of SkipLocalsInit, every slot is assigned explicitly, including the fourth.
            byte** data = stackalloc byte*[NUM_IMAGE_DATA_POINTERS];

            data[0] = (byte*)imageData.Slice0.Pointer;
            data[1] = (byte*)imageData.Slice1.Pointer;
            data[2] = (byte*)imageData.Slice2.Pointer;
            data[3] = null;

            int* linesizes = stackalloc int[NUM_IMAGE_DATA_POINTERS];

            linesizes[0] = imageData.Slice0.Stride;
            linesizes[1] = imageData.Slice1.Stride;
            linesizes[2] = imageData.Slice2.Stride;
            linesizes[3] = 0;

            Image.Copy(videoFrame,
                       data,
                       linesizes);
        }

        [System.Runtime.CompilerServices.SkipLocalsInit]
        private unsafe bool TryCopyWithConversion(VideoFrame videoFrame,
                                                  PixelFormat pixelFormat,
                                                  ImageData imageData)
        {
            byte** dstData = stackalloc byte*[NUM_IMAGE_DATA_POINTERS];

            dstData[0] = (byte*)imageData.Slice0.Pointer;
            dstData[1] = (byte*)imageData.Slice1.Pointer;
            dstData[2] = (byte*)imageData.Slice2.Pointer;
            dstData[3] = null;

            int* dstLinesizes = stackalloc int[NUM_IMAGE_DATA_POINTERS];

            dstLinesizes[0] = imageData.Slice0.Stride;
            dstLinesizes[1] = imageData.Slice1.Stride;
            dstLinesizes[2] = imageData.Slice2.Stride;
            dstLinesizes[3] = 0;

            // The width and height come from the image data, which was allocated at the frame's
            // size.
            return ImageConverter.TryConvert(videoFrame,
                                             pixelFormat,
                                             imageData.Width,
                                             imageData.Height,
                                             dstData,
                                             dstLinesizes);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool HasFlag(VideoFrameToImageDataFlags flag) => (Flags & flag) == flag;

        public bool TryConvert(VideoFrame videoFrame,
                               Reference<ImageData> imageDataReference,
                               IImageDataFormatPicker? imageDataFormatPicker = null)
        {
            Argument.IsNotNull(videoFrame,
                               nameof(videoFrame));
            Argument.IsFalse(videoFrame.IsDisposed,
                             nameof(videoFrame),
                             "Specified video frame is disposed.");

            Argument.IsNotNull(imageDataReference,
                               nameof(imageDataReference));
            Argument.IsFalse(imageDataReference.IsDisposed,
                             nameof(imageDataReference),
                             "Specified reference is disposed.");

            if (IsDisposed)
            {
                return false;
            }

            // A per-call picker overrides the default picker.
            if (imageDataFormatPicker is null)
            {
                imageDataFormatPicker = DefaultImageDataFormatPicker;
            }

            PixelFormat srcPixelFormat = videoFrame.PixelFormat;
            // dstPixelFormat starts equal to the source and may be rewritten through ref. For
            // example, a format outside the mapping table, with no picker, becomes Bgr24 with
            // BGR24 data, which marks a conversion.
            PixelFormat dstPixelFormat = srcPixelFormat;

            ImageDataFormat dstFormat = imageDataFormatPicker is not null ?
                                        imageDataFormatPicker.PickImageDataFormat(ref dstPixelFormat) :
                                        Utility.PickImageDataFormat(ref dstPixelFormat);

            if (srcPixelFormat != dstPixelFormat)
            {
                // Returns false before anything is allocated when conversion is needed but not
                // permitted.
                if (!HasFlag(VideoFrameToImageDataFlags.AllowFormatConversion))
                {
                    return false;
                }
            }
            else if (HasFlag(VideoFrameToImageDataFlags.AllowNoCopy) &&
                     VideoFrameRepresenter.TryRepresentAsImageData(videoFrame,
                                                                   imageDataReference))
            {
                return true;
            }

            // Reached when conversion is allowed, or when formats match but no-copy is off or the
            // representer declined.
            if (!ImageDataAllocator.TryAllocate(imageDataReference,
                                                dstFormat,
                                                videoFrame.Width,
                                                videoFrame.Height))
            {
                return false;
            }

            try
            {
                ImageData? imageData = imageDataReference.Value;

                // The allocator reported success but left the reference empty.
                if (imageData is null)
                {
                    return false;
                }

                // With no format change, the frame's planes are copied straight into the slices.
                if (dstPixelFormat == srcPixelFormat)
                {
                    CopyWithoutConversion(videoFrame,
                                          imageData);

                    return true;
                }

                if (TryCopyWithConversion(videoFrame,
                                          dstPixelFormat,
                                          imageData))
                {
                    return true;
                }

                // A failed conversion releases the allocated image, so the caller's reference is
                // not left holding unfilled data.
                imageDataReference.UnreferenceValue();

                return false;
            }
            catch
            {
                // The same release happens on an exception before it is rethrown.
                imageDataReference.UnreferenceValue();

                throw;
            }
        }

        /// <summary>
        /// The caller-supplied ImageDataAllocator is not disposed here; only the owned converter
        /// and representer are.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ImageConverter.Dispose();

                VideoFrameRepresenter.Dispose();
            }
        }
    }
}
