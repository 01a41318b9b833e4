/*
 * Decodes a single image from a URL, stream or in-memory buffer into a caller-supplied ImageData
 * reference. Each ReadImage overload checks its arguments, has SingleVideoFrameReader fill the one
 * VideoFrame this instance owns, then passes that frame to ConvertVideoFrame. ConvertVideoFrame
 * converts the frame with the VideoFrameToImageDataConverter and unreferences it afterwards.
 * Because every call reuses that frame, calls on one instance should not run at the same time.
 * Disposing the reader disposes the frame reader, the converter and the frame together.
 */
using Dalledor.FFmpeg;
using Dalledor.FFmpeg.Common;
using Dalledor.Framework;
using Dalledor.Verify;
using System;
using System.IO;
using System.Runtime.CompilerServices;

#nullable enable

namespace Dalledor.Imaging.FFmpeg
{
    public class FFmpegImageReader : DisposableBase
    {
        /// <summary>
        /// The allocator goes to the converter, which uses it to create output image data. The
        /// optional picker is handed to the converter as its default picker.
        /// </summary>
        public FFmpegImageReader(IImageDataAllocator imageDataAllocator, IImageDataFormatPicker? defaultImageDataFormatPicker = default)
        {
            Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));

            VideoFrameReader = new SingleVideoFrameReader();
            ImageConverter = new VideoFrameToImageDataConverter(imageDataAllocator, defaultImageDataFormatPicker);
            VideoFrame = new VideoFrame();
        }

        public SingleVideoFrameReader VideoFrameReader { get; }

        protected VideoFrameToImageDataConverter ImageConverter { get; }

        /// <summary>
        /// The single decode target reused by every ReadImage call. The frame reader fills it and
        /// ConvertVideoFrame unreferences it again, so it carries no image between successful
        /// calls.
        /// </summary>
        private VideoFrame VideoFrame { get; }

        /// <summary>
        /// Converts the frame just read into the referenced ImageData. A false result from
        /// TryConvert becomes an FFmpegException. The finally block unreferences the frame whether
        /// conversion succeeded, returned false or threw, so the next read starts from an
        /// unreferenced frame.
        /// </summary>
        private void ConvertVideoFrame(Reference<ImageData> imageDataReference, IImageDataFormatPicker? imageDataFormatPicker = default)
        {
            try
            {
                if (!ImageConverter.TryConvert(VideoFrame, imageDataReference, imageDataFormatPicker))
                    throw new FFmpegException($"Failed to convert {nameof(Dalledor.FFmpeg.VideoFrame)} to {nameof(ImageData)}.");
            }
            finally
            {
                VideoFrame.Unreference();
            }
        }

        public void ReadImage(string url, Reference<ImageData> imageDataReference, IImageDataFormatPicker? imageDataFormatPicker = default)
        {
            // All checks run before any decoding. A null, empty or whitespace url, a null or
            // already disposed reference, or a disposed reader each throw without touching the
            // frame.
            Argument.IsNeitherNullNorWhitespace(url, nameof(url));
            Argument.IsNotNull(imageDataReference, nameof(imageDataReference));
            Argument.IsFalse(imageDataReference.IsDisposed, nameof(imageDataReference), "Specified reference is disposed.");
            State.IsNotDisposed(this, IsDisposed);

            // Reading must come before conversion, because ConvertVideoFrame works on whatever the
            // reader left in VideoFrame.
            VideoFrameReader.ReadFrame(VideoFrame, url);
            ConvertVideoFrame(imageDataReference, imageDataFormatPicker);
        }

        public void ReadImage(Stream stream, Reference<ImageData> imageDataReference, IImageDataFormatPicker? imageDataFormatPicker = default)
        {
            Argument.IsNotNull(stream, nameof(stream));
            Argument.IsNotNull(imageDataReference, nameof(imageDataReference));
            Argument.IsFalse(imageDataReference.IsDisposed, nameof(imageDataReference), "Specified reference is disposed.");
            State.IsNotDisposed(this, IsDisposed);

            VideoFrameReader.ReadFrame(VideoFrame, stream);
            ConvertVideoFrame(imageDataReference, imageDataFormatPicker);
        }

        public void ReadImage(byte[] data, Reference<ImageData> imageDataReference, IImageDataFormatPicker? imageDataFormatPicker = default)
        {
            Argument.IsNotNull(data, nameof(data));
            Argument.IsNotNull(imageDataReference, nameof(imageDataReference));
            Argument.IsFalse(imageDataReference.IsDisposed, nameof(imageDataReference), "Specified reference is disposed.");
            // An empty array is rejected here, so the frame reader is never asked to decode zero
            // bytes.
            Argument.IsTrue(data.Length != 0, nameof(data), "Non-empty sequence is required.");
            State.IsNotDisposed(this, IsDisposed);

            VideoFrameReader.ReadFrame(VideoFrame, data);
            ConvertVideoFrame(imageDataReference, imageDataFormatPicker);
        }

        public void ReadImage(ArraySegment<byte> data, Reference<ImageData> imageDataReference, IImageDataFormatPicker? imageDataFormatPicker = default)
        {
            Argument.IsNotNull(imageDataReference, nameof(imageDataReference));
            Argument.IsFalse(imageDataReference.IsDisposed, nameof(imageDataReference), "Specified reference is disposed.");
            // ArraySegment is a struct, so there is no null check. A default segment has Count 0
            // and is rejected here, as is any empty slice of a real array.
            Argument.IsTrue(data.Count > 0, nameof(data), "Non-empty sequence is required.");
            State.IsNotDisposed(this, IsDisposed);

            VideoFrameReader.ReadFrame(VideoFrame, data);
            ConvertVideoFrame(imageDataReference, imageDataFormatPicker);
        }

        public void ReadImage(IntPtr data, int length, Reference<ImageData> imageDataReference, IImageDataFormatPicker? imageDataFormatPicker = default)
        {
            Argument.IsNotNull(imageDataReference, nameof(imageDataReference));
            Argument.IsFalse(imageDataReference.IsDisposed, nameof(imageDataReference), "Specified reference is disposed.");
            // Only the length is validated. The pointer must address at least length readable
            // bytes for the whole call.
            Argument.IsTrue(length > 0, nameof(data), "Non-empty sequence is required.");
            State.IsNotDisposed(this, IsDisposed);

            VideoFrameReader.ReadFrame(VideoFrame, data, length);
            ConvertVideoFrame(imageDataReference, imageDataFormatPicker);
        }

        public unsafe void ReadImage(byte* data, int length, Reference<ImageData> imageDataReference, IImageDataFormatPicker? imageDataFormatPicker = default)
        {
            Argument.IsNotNull(imageDataReference, nameof(imageDataReference));
            Argument.IsFalse(imageDataReference.IsDisposed, nameof(imageDataReference), "Specified reference is disposed.");
            // Same rule as the IntPtr overload: length must be positive, and the pointer must
            // cover that many bytes.
            Argument.IsTrue(length > 0, nameof(data), "Non-empty sequence is required.");
            State.IsNotDisposed(this, IsDisposed);

            VideoFrameReader.ReadFrame(VideoFrame, data, length);
            ConvertVideoFrame(imageDataReference, imageDataFormatPicker);
        }

        public void ReadImage(ReadOnlySpan<byte> data, Reference<ImageData> imageDataReference, IImageDataFormatPicker? imageDataFormatPicker = default)
        {
            Argument.IsNotNull(imageDataReference, nameof(imageDataReference));
            Argument.IsFalse(imageDataReference.IsDisposed, nameof(imageDataReference), "Specified reference is disposed.");
            // A default or empty span has Length 0 and is rejected here.
            Argument.IsTrue(data.Length > 0, nameof(data), "Non-empty sequence is required.");
            State.IsNotDisposed(this, IsDisposed);

            VideoFrameReader.ReadFrame(VideoFrame, data);
            ConvertVideoFrame(imageDataReference, imageDataFormatPicker);
        }

        /// <summary>
        /// Members are disposed only when disposing is true, in the order reader, converter, frame.
        /// When disposing is false, nothing is released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                VideoFrameReader.Dispose();
                ImageConverter.Dispose();
                VideoFrame.Dispose();
            }
        }
    }
}
