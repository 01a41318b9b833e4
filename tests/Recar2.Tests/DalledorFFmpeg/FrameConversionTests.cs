/*
 * Generates a one-frame 32x16 solid blue clip with the ffmpeg tool and decodes its first frame. It
 * converts the frame to BGR24 image data, then checks the size and the colour of one pixel. The
 * temp folder is created in the constructor and deleted with its contents in Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using Dalledor.FFmpeg;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.FFmpeg;
using Xunit;

namespace Recar2.Tests.DalledorFFmpeg
{
    /// <summary>
    /// A decoded frame (YUV 4:2:0) turned into the program's ImageData in BGR by the frame
    /// converter over libswscale.
    /// </summary>
    public sealed class FrameConversionTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "recar2-ffmpeg-" + Guid.NewGuid().ToString("N"));

        public FrameConversionTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public unsafe void ConvertsADecodedFrameToBgrImageData()
        {
            string path = Path.Combine(_folder, "blue.mkv");
            var start = new ProcessStartInfo("ffmpeg",
                $"-nostdin -loglevel error -f lavfi -i color=c=blue:s=32x16 -frames:v 1 -c:v mpeg4 -q:v 1 \"{path}\"")
            {
                UseShellExecute = false,
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                // A non-zero exit code means the ffmpeg tool did not write the clip, so the test
                // stops before decoding.
                Assert.Equal(0, process.ExitCode);
            }

            using var converter = new VideoFrameToImageDataConverter(new ImageDataAllocator());
            using var image = new Reference<ImageData>();
            using (var frames = new VideoFrameSequence(path).GetEnumerator())
            {
                Assert.True(frames.MoveNext());
                // The picker offers Bgr24 as the only target format.
                Assert.True(converter.TryConvert(frames.Current, image, ImageDataFormatPicker.Single(PixelFormat.Bgr24)));
            }

            Assert.Equal(32, image.Value.Width);
            Assert.Equal(16, image.Value.Height);
            // Pixel at row 8, column 16: BGR24 has three bytes per pixel, so the byte offset is
            // 8·stride + 48.
            byte* pixel = (byte*)image.Value.Slice0.Pointer + 8 * image.Value.Slice0.Stride + 3 * 16;
            // In BGR order blue comes first, so byte 0 is near 255 and green and red near 0; the
            // ranges allow for lossy mpeg4 coding and YUV rounding.
            Assert.InRange(pixel[0], 230, 255);
            Assert.InRange(pixel[1], 0, 25);
            Assert.InRange(pixel[2], 0, 25);
        }
    }
}
