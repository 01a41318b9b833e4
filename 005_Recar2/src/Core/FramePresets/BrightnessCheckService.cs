/*
 * Computes an average luma brightness over a requested number of frames from an image stream.
 * GetAverageValueOfBrightness stores the frame count, creates a fresh TaskCompletionSource and
 * subscribes OnFrameReceived if no subscription exists. Each incoming frame adds its mean Y-plane
 * value to Values until the count is reached. The next frame then unsubscribes, averages the
 * collected values, completes the task and clears the list. Frames whose format has no leading
 * 8-bit luma plane count as 0.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Storage;
using Dalledor.Video;

namespace Recar2.Core.FramePresets
{
    public sealed class BrightnessCheckService : IDisposable
    {
        #region Private properties
        private IImageSourceImages ImagesStream { get; set; }

        private TaskCompletionSource<byte> AverageValueOfBrightnessTCS { get; set; }

        private UInt16 NumberOfCheckFrames { get; set; }

        private List<Byte> Values { get; set; }

        private IDisposable Subscription { get; set; }
        #endregion

        #region Constructors
        public BrightnessCheckService(IImageSourceImages imagesStream)
        {
            Verify.Argument.IsNotNull(imagesStream, nameof(imagesStream));
            ImagesStream = imagesStream;
            Values = new List<Byte>();
        }
        #endregion

        #region Private methods
        private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageData, IMetadataProvider frameMetadataProvider)
        {
            // The frame that arrives after Values is full is not measured; it only triggers
            // completion. With 3 check frames, the fourth frame finishes the task.
            if (Values.Count < NumberOfCheckFrames)
            {
                Byte brightness = GetAverageBrightness(frameImageData.Value);
                Values.Add(brightness);
            }
            else
            {
                // Subscription is set to null so that the next GetAverageValueOfBrightness call
                // subscribes again.
                Subscription?.Dispose();
                Subscription = null;

                Byte average = GetAverage(Values);
                // TrySetResult does not throw if the task was already completed.
                AverageValueOfBrightnessTCS.TrySetResult(average);
                Values.Clear();
            }
        }

        private static Byte GetAverage(List<Byte> values)
        {
            Int32 sum = 0;
            for (Int32 i = 0; i < values.Count; i++)
            {
                sum += values[i];
            }
            // The integer division truncates. For example, values 100 and 101 give 201 / 2 = 100.
            return (Byte)(sum / values.Count);
        }

        /// <summary>
        /// These are the formats whose Slice0 is a plane of one luma byte per pixel.
        /// </summary>
        private static Boolean FirstSliceIsY8(ImageDataFormat format)
        {
            if (format == ImageDataFormat.Y8 ||
                format == ImageDataFormat.YUV420P ||
                format == ImageDataFormat.YUV422P ||
                format == ImageDataFormat.YUV410P ||
                format == ImageDataFormat.YUV411P ||
                format == ImageDataFormat.YUV444P)
                return true;
            else return false; 
        }

        private static Byte GetAverageBrightness(ImageData imageData)
        {
            if (FirstSliceIsY8(imageData.Format))
            {
                ImageDataSlice firstSlice = imageData.Slice0;
                return GetAverageBrightnessY8(firstSlice.Pointer, firstSlice.Stride, imageData.Width, imageData.Height);
            }
            return 0x0;
        }

        /// <summary>
        /// block is the address just past the last row. Each row sums width bytes and then advances
        /// by stride, which skips row padding. For example, with width 4, stride 8 and height 2, it
        /// reads bytes 0–3 and 8–11 and divides the sum by 8.
        /// </summary>
        private static unsafe Byte GetAverageBrightnessY8(IntPtr scan0, Int32 stride, Int32 width, Int32 height)
        {
            Int32 result = 0x0;

            Byte* ptr = (Byte*) scan0.ToPointer();
            Byte* block = ptr + (height * stride);

            while (ptr != block)
            {
                Byte* p = ptr;
                Byte* r = ptr + width;
                while (p != r)
                {
                    result += (*p);
                    ++p;
                }
                ptr += (stride);
            }

            return (Byte)(result / (height * width));
        }
        #endregion

        /// <summary>
        /// Each call replaces the frame count and completion source. An existing subscription is
        /// kept, so values already in Values count toward the new request.
        /// </summary>
        public Task<byte> GetAverageValueOfBrightness(UInt16 numberOfCheckFrames)
        {
            NumberOfCheckFrames = numberOfCheckFrames;
            AverageValueOfBrightnessTCS = new TaskCompletionSource<byte>();
            if (Subscription == null)
                Subscription = ImagesStream.Subscribe(OnFrameReceived, null);

            return AverageValueOfBrightnessTCS.Task;
        }

        /// <summary>
        /// This only ends frame delivery; a task that is still pending is left incomplete.
        /// </summary>
        public void Dispose()
        {
            Subscription?.Dispose();
        }
    }
}
