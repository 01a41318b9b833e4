using System;
using System.Diagnostics;
using System.IO;
using Dalledor.FFmpeg;
using Xunit;

namespace Recar2.Tests.DalledorFFmpeg
{
    /// <summary>
    /// Opening a video file and decoding its frames through Dalledor.FFmpeg over FFmpeg 5.1's
    /// libraries. The file is made by the ffmpeg tool in the test's temp folder.
    /// </summary>
    public sealed class VideoDecodingTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "recar2-ffmpeg-" + Guid.NewGuid().ToString("N"));

        public VideoDecodingTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        private string MakeVideo(string name, int frames, int width, int height)
        {
            string path = Path.Combine(_folder, name);
            var start = new ProcessStartInfo("ffmpeg",
                $"-nostdin -loglevel error -f lavfi -i testsrc=size={width}x{height}:rate=10 -frames:v {frames} -c:v mpeg4 -pix_fmt yuv420p \"{path}\"")
            {
                UseShellExecute = false,
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }

            return path;
        }

        [Fact]
        public void DecodesEveryFrameOfAFile()
        {
            string path = MakeVideo("clip.mp4", 7, 64, 48);

            int count = 0;
            foreach (var frame in new VideoFrameSequence(path))
            {
                Assert.Equal(64, frame.Width);
                Assert.Equal(48, frame.Height);
                Assert.Equal(PixelFormat.YUV420P, frame.PixelFormat);
                count++;
            }

            Assert.Equal(7, count);
        }

        [Fact]
        public void OpeningAMissingFileThrows()
        {
            Assert.Throws<FFmpegException>(() => InputContext.Open(Path.Combine(_folder, "missing.mp4")));
        }
    }
}
