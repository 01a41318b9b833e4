using System;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;
using Recar2.Algorithms;
using Xunit;

namespace Recar2.Tests.Recar2Algorithms
{
	public class MotionDetectionTests
	{
		private const int Width = 40;
		private const int Height = 30;

		private static Matrix Frame(byte background, int objectX = 0, int objectWidth = 0, byte objectValue = 0)
		{
			var matrix = new Matrix(Width, Height);
			for (var y = 0; y < Height; y++)
			{
				for (var x = 0; x < Width; x++)
				{
					var inObject = x >= objectX && x < objectX + objectWidth && y >= 10 && y < 20;
					matrix.Data[y * Width + x] = inObject ? objectValue : background;
				}
			}
			return matrix;
		}

		private static IMotionDetectionPhase CreatePhase()
		{
			// As the channel's phases factory does it: the factory over the channel's motion
			// detection configuration (default parameters).
			var factory = new MotionDetectionPhaseFactory(new MotionDetectionPhaseConfiguration());
			return factory.CreatePhase("test");
		}

		private static IMotionDetectionPhase LearnStillScene(int frames)
		{
			var phase = CreatePhase();
			for (var i = 0; i < frames; i++)
			{
				Assert.False(phase.Process(Frame(100)).IsPresent);
			}
			return phase;
		}

		[Fact]
		public void ChangedRegionIsMotionAfterInertiaStillSceneIsNot()
		{
			var phase = LearnStillScene(30);

			// A bright object over 150 of 1200 pixels: one frame is not enough (inertia: half of
			// the last 3 frames), the second one starts the motion.
			var first = phase.Process(Frame(100, 10, 15, 250));
			var second = phase.Process(Frame(100, 12, 15, 250));

			Assert.False(first.IsPresent);
			Assert.True(second.IsPresent);
			Assert.True(second.IsStart);
			Assert.Equal(1, second.DetectionFrameCount);
		}

		[Fact]
		public void WholeFrameChangeIsNotMotion()
		{
			// Every pixel changes (a lighting change): the count is above CoefMaxThreshold.
			var phase = LearnStillScene(30);

			Assert.False(phase.Process(Frame(250)).IsPresent);
			Assert.False(phase.Process(Frame(250)).IsPresent);
		}

		[Fact]
		public void MotionOutsideTheMaskIsIgnored()
		{
			var phase = LearnStillScene(30);
			var mask = new BinaryMatrix(Width, Height);
			for (var i = 0; i < Width * 5; i++)
			{
				mask.Data[i] = true; // top 5 rows only
			}

			Assert.False(phase.Process(Frame(100, 10, 15, 250), mask).IsPresent);
			Assert.False(phase.Process(Frame(100, 10, 15, 250), mask).IsPresent);
			Assert.Throws<ArgumentException>(() => phase.Process(Frame(100), new BinaryMatrix(Width, Height - 1)));
		}

		[Fact]
		public void MotionEndIsReported()
		{
			var phase = LearnStillScene(30);
			phase.Process(Frame(100, 10, 15, 250));
			Assert.True(phase.Process(Frame(100, 12, 15, 250)).IsPresent);

			// The object leaves: once the inertia window holds no motion any more, the end is
			// reported once.
			DetectionResult result;
			var frames = 0;
			do
			{
				result = phase.Process(Frame(100));
				frames++;
			}
			while (result.IsPresent && frames < 10);

			Assert.False(result.IsPresent);
			Assert.True(result.IsEnd);
			Assert.False(phase.Process(Frame(100)).IsEnd);
		}
	}
}
