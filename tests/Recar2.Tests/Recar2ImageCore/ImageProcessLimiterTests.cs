using System;
using Xunit;

namespace Recar2.Tests.Recar2ImageCore
{
	// The licence's image limit as ImageCore.ProcessImage applies it per channel (ImageCountLimit
	// images per TimeInterval, from the protection service).
	public class ImageProcessLimiterTests
	{
		[Fact]
		public void ImagesOverTheLicenceLimitAreRefusedUntilTheIntervalEnds()
		{
			var limiter = new ImageProcessLimiter(TimeSpan.FromMinutes(1), 3);
			var start = new DateTime(2026, 1, 1, 12, 0, 0);

			Assert.True(limiter.CanProcessed(start));
			Assert.True(limiter.CanProcessed(start.AddSeconds(10)));
			Assert.True(limiter.CanProcessed(start.AddSeconds(20)));
			Assert.False(limiter.CanProcessed(start.AddSeconds(59)));
			Assert.True(limiter.CanProcessed(start.AddMinutes(1)));
		}
	}
}
