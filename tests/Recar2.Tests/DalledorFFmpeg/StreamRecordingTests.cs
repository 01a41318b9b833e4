/*
 * Makes a 6-frame mpeg4 clip with a keyframe every 3 frames, once without and once with two
 * B-frames. It records the clip's video stream through a recorder session while the input is read
 * to the end. It then decodes the recording to check that it holds 6 frames of the same width.
 */
using System;
using System.Diagnostics;
using System.IO;
using Dalledor.FFmpeg;
using Dalledor.Video.FFmpeg;
using Xunit;

namespace Recar2.Tests.DalledorFFmpeg
{
    /// <summary>
    /// Writing a recording: the image source's stream recorder copies the packets of a video
    /// stream, as they are read, into a new file, which then decodes to the same frames.
    /// </summary>
    public sealed class StreamRecordingTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "recar2-ffmpeg-" + Guid.NewGuid().ToString("N"));

        public StreamRecordingTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        [Theory]
        [InlineData("")]
        [InlineData(" -bf 2")]
        public void RecordsTheStreamIntoAFileThatDecodes(string bFrames)
        {
            string source = Path.Combine(_folder, "camera.mp4");
            // The bFrames text is appended after -g 3, so the second case makes packets whose
            // decode order differs from their display order.
            var start = new ProcessStartInfo("ffmpeg",
                $"-nostdin -loglevel error -f lavfi -i testsrc=size=64x48:rate=10 -frames:v 6 -g 3{bFrames} -c:v mpeg4 \"{source}\"")
            {
                UseShellExecute = false,
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }

            string recording = Path.Combine(_folder, "recording.mkv");
            using (var input = InputContext.Open(source))
            {
                var stream = input.Streams.TryFind(MediaType.Video);
                Assert.NotNull(stream);

                using var recorder = new FFmpegImageSourceStreamRecorder(stream);
                var session = recorder.CreateSession(recording);
                session.Start();

                using var packet = new Packet();
                // publish: true lets the recorder see each packet as it is read; Unreference
                // releases the packet's data before the next read reuses the same Packet.
                while (input.ReadPacket(packet, publish: true) != ReadPacketStatus.ReachedEOF)
                    packet.Unreference();

                // All 6 frames must be counted by the session before Dispose ends it.
                Assert.Equal(6, session.Stats.RecordedFrames);
                session.Dispose();
            }

            int frames = 0;
            foreach (var frame in new VideoFrameSequence(recording))
            {
                Assert.Equal(64, frame.Width);
                frames++;
            }

            // The recording decodes to exactly the 6 frames of the source.
            Assert.Equal(6, frames);
        }
    }
}
