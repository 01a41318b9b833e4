using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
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

        private string MakeVideo(string name, int frames, int width, int height) => MakeVideo(_folder, name, frames, width, height);

        internal static string MakeVideo(string folder, string name, int frames, int width, int height)
        {
            string path = Path.Combine(folder, name);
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
        public void ResetStartsTheFramesOverAfterTheEnd()
        {
            using (var frames = new VideoFrameSequence(MakeVideo("clip.mp4", 7, 32, 32)).GetEnumerator())
            {
                for (int pass = 0; pass < 2; pass++)
                {
                    int count = 0;
                    while (frames.MoveNext())
                        count++;

                    Assert.Equal(7, count);
                    frames.Reset();
                }
            }
        }

        /// <summary>
        /// An mp4 keeps its index at the end, so FFmpeg asks the custom IO for the total size before
        /// it reads a frame (AVSEEK_SIZE): from a .NET stream and from a byte array.
        /// </summary>
        [Fact]
        public void DecodesAnMp4ThroughCustomIO()
        {
            byte[] data = File.ReadAllBytes(MakeVideo("clip.mp4", 4, 32, 32));

            int count = 0;
            using (var stream = new MemoryStream(data))
            {
                foreach (var frame in new VideoFrameSequence(stream))
                    count++;
            }

            Assert.Equal(4, count);
            using (var reader = new SingleVideoFrameReader())
                Assert.Equal(32, reader.ReadFrame(data).Width);
        }

        private sealed class FailingStream : MemoryStream
        {
            public FailingStream(byte[] data) : base(data) { }

            // Reads come in pieces of at most 1000 bytes, as from a device, until the device is
            // removed half way.
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (Position >= Length / 2)
                    throw new IOException("The device was removed.");
                return base.Read(buffer, offset, Math.Min(count, 1000));
            }
        }

        /// <summary>
        /// A read error of the stream under the custom IO reaches FFmpeg as an error result, so the
        /// frames end there; the exception does not unwind through FFmpeg's native frames.
        /// </summary>
        [Fact]
        public void AStreamThatFailsMidwayEndsTheFrames()
        {
            byte[] data = File.ReadAllBytes(MakeVideo("clip.ts", 20, 32, 32));

            int count = 0;
            foreach (var frame in new VideoFrameSequence(new FailingStream(data)))
                count++;

            Assert.InRange(count, 0, 19);
        }

        /// <summary>
        /// A camera's HTTP stream, stood in for by the ffmpeg tool serving MPEG-TS on a local port.
        /// </summary>
        [Fact]
        public void DecodesAStreamServedOverHttp()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string url = $"http://127.0.0.1:{port}/camera.ts";
            var start = new ProcessStartInfo("ffmpeg",
                $"-nostdin -loglevel error -f lavfi -i testsrc=size=64x48:rate=10 -frames:v 20 -c:v mpeg4 -f mpegts -listen 1 {url}")
            {
                UseShellExecute = false,
            };
            using var server = Process.Start(start);

            // The server listens a moment after it starts; until then the connection is refused.
            VideoFrameEnumerator frames = null;
            for (int attempt = 0; attempt < 50 && frames == null; attempt++)
            {
                try
                {
                    frames = new VideoFrameSequence(url).GetEnumerator();
                }
                catch (FFmpegException)
                {
                    Thread.Sleep(100);
                }
            }

            Assert.NotNull(frames);
            int count = 0;
            using (frames)
            {
                while (frames.MoveNext())
                {
                    Assert.Equal(64, frames.Current.Width);
                    count++;
                }
            }

            server.WaitForExit(5000);
            Assert.Equal(20, count);
        }

        /// <summary>
        /// A decoder that runs ahead of the demuxer finds its packet queue empty; it waits for
        /// packets and ends only when the queue is closed.
        /// </summary>
        [Fact]
        public void DecodingAnEmptyPacketQueueWaitsForPackets()
        {
            using (var packets = new PacketQueue())
            using (var frames = new FrameQueue(4))
            using (var decoder = new Decoder(new DecoderCodecContextFactory(), PacketInfoProvider.Default, packets, frames))
            {
                var decoding = Task.Run(() => decoder.DecodeNext());
                Assert.False(decoding.Wait(200));

                packets.Dispose();
                Assert.Equal(DecodeResult.Aborted, decoding.Result);
            }
        }

        [Fact]
        public void OpeningAMissingFileThrows()
        {
            Assert.Throws<FFmpegException>(() => InputContext.Open(Path.Combine(_folder, "missing.mp4")));
        }
    }
}
