/*
 * Copies an ImageData's planes into a VideoFrame, reusing the frame's current buffer when its
 * pixel format and size already match and otherwise dropping it and allocating a new one. Both
 * TryConvert overloads throw for null or disposed arguments. They return false instead of throwing
 * when this converter is disposed, when the image format has no pixel-format counterpart, or when
 * allocation fails. The first overload keeps the image's own pixel format. The second sizes the
 * frame for a target format and calls the shared ImageConverter only when that target differs from
 * the image's format.
 */
using Dalledor.FFmpeg;
using Dalledor.FFmpeg.Common;
using Dalledor.Verify;

namespace Dalledor.Imaging.FFmpeg
{
    public class ImageDataToVideoFrameConverter : DisposableBase
    {
        public ImageDataToVideoFrameConverter()
        {
            ImageConverter = new ImageConverter();
        }

        /// <summary>
        /// SkipLocalsInit leaves stackalloc'd memory unzeroed, so all four pointer and stride
        /// entries are assigned below, including the unused fourth slot.
        /// </summary>
        [System.Runtime.CompilerServices.SkipLocalsInit]
        private static unsafe void CopyWithoutConversion(ImageData imageData, VideoFrame videoFrame)
        {
            byte** data = stackalloc byte*[4];

            data[0] = (byte*)imageData.Slice0.Pointer;
            data[1] = (byte*)imageData.Slice1.Pointer;
            data[2] = (byte*)imageData.Slice2.Pointer;
            data[3] = null;

            int* srcStrides = stackalloc int[4];

            srcStrides[0] = imageData.Slice0.Stride;
            srcStrides[1] = imageData.Slice1.Stride;
            srcStrides[2] = imageData.Slice2.Stride;
            srcStrides[3] = 0;

            Image.Copy(data,
                       srcStrides,
                       videoFrame);
        }

        public bool TryConvert(ImageData imageData,
                               VideoFrame videoFrame)
        {
            Argument.IsNotNull(imageData,
                               nameof(imageData));
            Argument.IsFalse(imageData.IsDisposed,
                             nameof(imageData),
                             "Specified image data is disposed.");

            Argument.IsNotNull(videoFrame,
                               nameof(videoFrame));
            Argument.IsFalse(videoFrame.IsDisposed,
                             nameof(videoFrame),
                             "Specified video frame is disposed.");

            if (IsDisposed)
            {
                return false;
            }

            // Unknown signals that the image format has no pixel-format mapping, so there is
            // nothing to copy into.
            PixelFormat pixelFormat = imageData.Format.TryConvertToPixelFormat();

            if (pixelFormat == PixelFormat.Unknown)
            {
                return false;
            }

            // A frame already matching format, width and height keeps its buffer after
            // MakeWritable; any mismatch, such as a 640x480 frame receiving 1280x720 data,
            // unreferences the old buffer and allocates one at the image's size.
            if (videoFrame.PixelFormat == pixelFormat &&
                videoFrame.Width == imageData.Width &&
                videoFrame.Height == imageData.Height)
            {
                videoFrame.MakeWritable();
            }
            else
            {
                videoFrame.Unreference();

                if (!videoFrame.TryAllocateBuffer(pixelFormat, imageData.Width, imageData.Height))
                {
                    return false;
                }
            }

            CopyWithoutConversion(imageData, videoFrame);

            return true;
        }

        /// <summary>
        /// Returns false if the image format is unmapped, even when the target format is valid.
        /// </summary>
        public bool TryConvert(ImageData imageData,
                               VideoFrame videoFrame,
                               PixelFormat targetPixelFormat)
        {
            Argument.IsNotNull(imageData,
                               nameof(imageData));
            Argument.IsFalse(imageData.IsDisposed,
                             nameof(imageData),
                             "Specified image data is disposed.");

            Argument.IsNotNull(videoFrame,
                               nameof(videoFrame));
            Argument.IsFalse(videoFrame.IsDisposed,
                             nameof(videoFrame),
                             "Specified video frame is disposed.");

            if (IsDisposed)
            {
                return false;
            }

            PixelFormat pixelFormat = imageData.Format.TryConvertToPixelFormat();

            if (pixelFormat == PixelFormat.Unknown)
            {
                return false;
            }

            // The frame is shaped for the target format, not the image's format, because
            // conversion writes target-format data into it.
            if (videoFrame.PixelFormat == targetPixelFormat &&
                videoFrame.Width == imageData.Width &&
                videoFrame.Height == imageData.Height)
            {
                videoFrame.MakeWritable();
            }
            else
            {
                videoFrame.Unreference();

                if (!videoFrame.TryAllocateBuffer(targetPixelFormat, imageData.Width, imageData.Height))
                {
                    return false;
                }
            }

            // Matching formats take the plain plane copy; any other pair goes through
            // ImageConverter, whose result is returned as is.
            if (pixelFormat == targetPixelFormat)
            {
                CopyWithoutConversion(imageData, videoFrame);

                return true;
            }

            return ImageConverter.TryConvert(imageData, videoFrame);
        }

        protected ImageConverter ImageConverter { get; }

        /// <summary>
        /// Only the owned ImageConverter is released, and only on the disposing path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ImageConverter.Dispose();
            }
        }
    }
}
