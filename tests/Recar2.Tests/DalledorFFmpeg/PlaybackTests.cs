/*
 * Tests a Clock after a reset, and checks that a playback context whose input cannot open still
 * finishes its close task. It also checks that seeking a paused player shows a frame near the
 * target. Renderer records the presentation time of each rendered frame and pulses waiters under a
 * lock on its list, which the seek test waits on. SerialProvider only supplies a settable serial
 * to the clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Dalledor.FFmpeg;
using Xunit;

namespace Recar2.Tests.DalledorFFmpeg
{
    /// <summary>
    /// Playing a file through Dalledor.FFmpeg's player and playback context, and the clocks that
    /// pace it. The file is made by the ffmpeg tool in the test's temp folder.
    /// </summary>
    public sealed class PlaybackTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "recar2-playback-" + Guid.NewGuid().ToString("N"));

        public PlaybackTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        private sealed class SerialProvider : ISerialProvider
        {
            public int Serial { get; set; }
        }

        /// <summary>
        /// Acts as its own factory, so every Create returns this one instance and all frames land
        /// in a single list.
        /// </summary>
        private sealed class Renderer : IVideoRenderer, IFactory<IVideoRenderer>
        {
            public readonly List<TimeSpan> Frames = new List<TimeSpan>();

            public IVideoRenderer Create() => this;

            public void RenderFrame(IPacketInfo packetInfo, VideoFrame frame)
            {
                lock (Frames)
                {
                    var timeBase = packetInfo.Stream.TimeBase;
                    // Converts the timestamp from time-base units to 100 ns ticks, multiplying
                    // before dividing: with a time base of 1/10, timestamp 30 gives
                    // 30·10,000,000/10 = 30,000,000 ticks, or 3 s.
                    Frames.Add(new TimeSpan(frame.BestEffortTimestamp * 10_000_000L * timeBase.Numerator / timeBase.Denominator));
                    // Wakes the test thread blocked in Monitor.Wait on this same list.
                    Monitor.PulseAll(Frames);
                }
            }
        }

        [Fact]
        public void ChangingTheSpeedOfAResetClockKeepsItWithoutTime()
        {
            var clock = new Clock(new SerialProvider { Serial = 1 });
            clock.Set(TimeSpan.FromSeconds(5));
            clock.Reset();

            clock.Speed = 2;

            // After Reset the clock holds no time, and changing Speed must not bring one back.
            Assert.Equal(Library.NoPresentationTimeSpanValue, clock.Get());
        }

        [Fact]
        public async Task AFailedOpenStillCompletesTheClose()
        {
            var factory = new PlaybackComponentsFactoryBuilder().AddVideo(new Renderer()).Build();
            var context = new PlaybackContext(new[] { new UrlInputContextFactory(Path.Combine(_folder, "missing.mp4")) }, factory);
            context.Start();

            await Assert.ThrowsAsync<FFmpegException>(() => context.OpenTask);
            // Racing CloseTask against a 5 s delay turns a hung close into a failed assertion
            // rather than a stuck test.
            Assert.Same(context.CloseTask, await Task.WhenAny(context.CloseTask, Task.Delay(5000)));
        }

        [Fact]
        public async Task SeekShowsTheFrameAtTheTarget()
        {
            var renderer = new Renderer();
            var player = new Player(new PlaybackComponentsFactoryBuilder().AddVideo(renderer).Build());
            try
            {
                var components = await player.OpenAsync(VideoDecodingTests.MakeVideo(_folder, "clip.mp4", 50, 32, 32), new OpenOptions { StartMode = StartMode.Paused });
                // Seeks only once the paused presenter holds the first frame and the queue behind it is full.
                var queue = ((VideoPlaybackComponent)components[0]).FrameQueue;
                // SpinUntil returns false once 5 s pass, which fails the test instead of seeking
                // too early.
                Assert.True(SpinWait.SpinUntil(() => queue.Count == queue.Capacity, 5000));
                await player.SeekAsync(TimeSpan.FromSeconds(3));
                lock (renderer.Frames)
                {
                    // Frames shown before the seek can still arrive, so the loop waits until the
                    // latest frame is at least 2 s in, each wait bounded at 5 s.
                    while (renderer.Frames.Count == 0 || renderer.Frames[renderer.Frames.Count - 1] < TimeSpan.FromSeconds(2))
                        Assert.True(Monitor.Wait(renderer.Frames, 5000), "No frame near the seek target was shown.");

                    // The clip is 50 frames at 10 fps, 5 s long, so the frame shown must lie
                    // between 2.8 s and the 3.0 s target.
                    Assert.InRange(renderer.Frames[renderer.Frames.Count - 1].TotalSeconds, 2.8, 3.0);
                }
            }
            finally
            {
                await player.CloseAsync();
            }
        }
    }
}
